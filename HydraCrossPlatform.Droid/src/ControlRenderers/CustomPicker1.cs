/*
 * Picker renderer that gives the native picker a transparent background with a corner radius of 3.
 * For NoBorderPicker and NoBorderPickerNoDefault elements it also applies the element's font size,
 * a fixed gray text color and a font loaded from assets. It adds optional right alignment and
 * padding parsed from a string. After base handling, TextColor changes are copied to the hint
 * color.
 */
using System;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Xamarin.Forms;
using Android.Graphics.Drawables;
using HydraCrossPlatform.Controls;
using Android.Graphics;
using Acr.UserDialogs;

namespace HydraCrossPlatform.Droid.ControlRenderers
{
    public class CustomPicker1 : PickerRenderer
    {
        public CustomPicker1(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {

                var gd = new GradientDrawable();
                gd.SetColor((int)Android.Graphics.Color.Transparent);
                // Corner radius is in pixels.
                gd.SetCornerRadius(3);
                Control.SetBackground(gd);

                // Each of the two types gets the same setup, read from its own RightAligned and
                // Padding.
                if (Element is NoBorderPicker noBorderPicker)
                {
                    Control.TextSize = (float)Element.FontSize;
                    Control.SetTextColor(global::Android.Graphics.Color.ParseColor("#606060"));
                    var typeface = Typeface.CreateFromAsset(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Assets, "HoneywellSans-Medium.otf");
                    Control.SetTypeface(typeface, TypefaceStyle.Normal);
                    if (noBorderPicker.RightAligned)
                    {
                        Control.Gravity = GravityFlags.Right;
                        Control.SetBackground(gd);
                    }
                    if (noBorderPicker.Padding != null)
                    {
                        // "(10, 5, 10, 5)" is trimmed to "10, 5, 10, 5" and split into four parts;
                        // int.Parse allows the leading spaces. This gives left 10, top 5, right
                        // 10, bottom 5. Fewer than four parts or a non-number throws.
                        var sp = noBorderPicker.Padding.Trim(' ', '(', ')').Split(',');
                        Control.SetPadding(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]), int.Parse(sp[3]));
                    }
                }
                else if (Element is NoBorderPickerNoDefault noBorderPickerNoDefault)
                {
                    Control.TextSize = (float)Element.FontSize;
                    Control.SetTextColor(global::Android.Graphics.Color.ParseColor("#606060"));
                    var typeface = Typeface.CreateFromAsset(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Assets, "HoneywellSans-Medium.otf");
                    Control.SetTypeface(typeface, TypefaceStyle.Normal);
                    if (noBorderPickerNoDefault.RightAligned)
                    {
                        Control.Gravity = GravityFlags.Right;
                        Control.SetBackground(gd);
                    }
                    if (noBorderPickerNoDefault.Padding != null)
                    {
                        // Same left, top, right, bottom parsing as the branch above.
                        var sp = noBorderPickerNoDefault.Padding.Trim(' ', '(', ')').Split(',');
                        Control.SetPadding(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]), int.Parse(sp[3]));
                    }
                    
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Copies the element's text color to the hint color. Other property changes are
            // handled by the base renderer.
            if (e.PropertyName == "TextColor")
                Control.SetHintTextColor(Element.TextColor.ToAndroid());
        }
    }

}
