/*
 * Replaces the Android picker's background with a transparent drawable, so no native border or
 * underline shows, and copies font size, font family, alignment and padding from the shared
 * NoBorderPicker element onto the native control. OnElementChanged does this setup once the native
 * control exists. OnElementPropertyChanged then keeps the hint text colour in step with later
 * TextColor changes.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Droid.ControlRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Picker = Xamarin.Forms.Picker;

[assembly: ExportRenderer(typeof(NoBorderPicker), typeof(HydraCrossPlatform.Droid.ControlRenderers.CustomPicker))]
namespace HydraCrossPlatform.Droid.ControlRenderers
{
    /// <summary>
    /// Custom Picker Renderer
    /// </summary>
    public class CustomPicker : PickerRenderer
    {
        #region Protected methods

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // The native control can be null while the element is being attached or torn down, so
            // all styling is skipped until it exists.
            if (Control != null)
            {
                var gd = new GradientDrawable();
                gd.SetColor(global::Android.Graphics.Color.Transparent.ToArgb());
                gd.SetCornerRadius(3f);
                Control.SetBackground(gd);
                // The cast is valid because the assembly attribute registers this renderer only
                // for NoBorderPicker.
                NoBorderPicker view = (NoBorderPicker)Element;
                Control.TextSize = (float)view.FontSize;
                Typeface tf = Typeface.Create(view.FontFamily, TypefaceStyle.Normal);
                Control.SetTypeface(tf, TypefaceStyle.Normal);

                // set right alignment
                if (view.RightAligned)
                {
                    this.Control.Gravity = Android.Views.GravityFlags.Right;
                }

                if (view.Padding != null)
                {
                    // Padding is a text such as "(10, 5, 10, 5)". Trimming strips the outer spaces
                    // and parentheses, and splitting gives "10", " 5", " 10", " 5". int.Parse
                    // accepts the leading spaces. The four parts become left, top, right and
                    // bottom in pixels. The text must have at least four numeric parts, or parsing
                    // throws.
                    var xPadding = view.Padding.Trim(new char[] { ' ', '(', ')' }).Split(',');
                    this.Control.SetPadding(int.Parse(xPadding[0]), int.Parse(xPadding[1]), int.Parse(xPadding[2]), int.Parse(xPadding[3]));
                }
            }
        }

        /// <summary>
        /// Base is called first, so other property changes are applied by the base renderer.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "TextColor":
                    // The base renderer already applies TextColor to the text. This also gives the
                    // hint (placeholder) text the same colour.
                    this.Control.SetHintTextColor(Element.TextColor.ToAndroid());
                    break;
            }
        }

        #endregion Protected methods
    }
}
