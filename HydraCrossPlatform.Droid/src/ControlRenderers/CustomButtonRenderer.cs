/*
 * Renders a Xamarin.Forms Button as an AppCompatButton built on the current activity. It copies
 * text, text color, font, enabled state and visibility, and draws the border as the stroke of a
 * GradientDrawable. OnElementChanged builds the control and sets its background. It adds a click
 * listener that finds this renderer through the view's Tag and raises the element's click, runs
 * UpdateAll, then hands the control to SetNativeControl. Later property changes update only the
 * matching native setting. Background color and border changes both act on the shared _normal
 * drawable.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Support.V7.Widget;

namespace HydraCrossPlatform.Droid.ControlRenderers
{
    public class CustomButtonRenderer : ViewRenderer<Xamarin.Forms.Button, Android.Widget.Button>
    {
        /// <summary>
        /// Native button made in OnElementChanged; every other method expects it to be set.
        /// </summary>
        Android.Widget.Button control;
        GradientDrawable _normal;
        Typeface _defaultTypeface;
        /// <summary>
        /// 0 means the native default typeface and size have not been captured yet.
        /// </summary>
        float _defaultFontSize;

        public CustomButtonRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ButtonRenderer(Context) instead.")]
        public CustomButtonRenderer()
        {
            AutoPackage = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            control = CreateNativeControl();

            // Create ripple color from gradient
            var array = new float[8];
            // A new view is not laid out yet, so Height is 0 and all eight radii (an x and y pair
            // per corner) are 0.
            Arrays.Fill(array, control.Height / 2f);
            var shapedrawable = new ShapeDrawable(new RoundRectShape(array, null, null));
            var rippleColor = Android.Content.Res.ColorStateList.ValueOf(Xamarin.Forms.Color.FromHex("#BDBDBD").ToAndroid());

            // API 21 and up.
            if ((int)Build.VERSION.SdkInt > 20) // Lollipop and onwards support ripples.
            {
                // Lollipop and onwards set the control background like so.
                control.SetBackground(new RippleDrawable(rippleColor, null, shapedrawable));
            }
            else
            {
                // Whilst for older versions, we use the selectable item background.
                int[] attrs = new int[] { Android.Resource.Attribute.SelectableItemBackground };
                // Index 0 of the result matches attrs[0]; GetResourceId returns 0 if it cannot be
                // resolved, and the array is recycled after reading.
                TypedArray typedArray = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.ObtainStyledAttributes(attrs);
                int rippleResId = typedArray.GetResourceId(0, 0);
                control.SetBackgroundResource(rippleResId);
                typedArray.Recycle();
            }

            // The listener is not tied to a renderer, so it reads the renderer back from this Tag.
            control.Tag = this;
            control.SetOnClickListener(new ButtonClickListener());

            _normal = new GradientDrawable();
            _normal.SetStroke((int)Element.BorderWidth, Element.BorderColor.ToAndroid());

            // Create gradient state for the normal state.
            var normalState = new StateListDrawable();
            // An empty state set matches every state, so _normal is drawn whatever state the
            // button is in.
            normalState.AddState(new int[] { }, _normal);
            control.SetBackground(normalState);

            UpdateAll();
            SetNativeControl(control);
        }

        /// <summary>
        /// Any exception is swallowed, so a setter that throws leaves the rest of that change
        /// unapplied.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == Xamarin.Forms.Button.TextProperty.PropertyName)
                    control.Text = Element.Text;

                if (e.PropertyName == Xamarin.Forms.Button.TextColorProperty.PropertyName)
                    control.SetTextColor(Element.TextColor.ToAndroid());

                // The color goes onto _normal, which the state-list background draws.
                if (e.PropertyName == Xamarin.Forms.Button.BackgroundColorProperty.PropertyName)
                    _normal.SetColor(Element.BackgroundColor.ToAndroid());

                if (e.PropertyName == Xamarin.Forms.Button.FontAttributesProperty.PropertyName)
                    UpdateFont();

                if (e.PropertyName == Xamarin.Forms.Button.FontFamilyProperty.PropertyName)
                    UpdateFont();

                if (e.PropertyName == Xamarin.Forms.Button.IsEnabledProperty.PropertyName)
                    control.Enabled = Element.IsEnabled;

                // Hidden maps to Invisible, which keeps the button's layout space.
                if (e.PropertyName == Xamarin.Forms.Button.IsVisibleProperty.PropertyName)
                    control.Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Invisible;

                // The state list is rebuilt so the new stroke width or color is shown.
                if (e.PropertyName == Xamarin.Forms.Button.BorderWidthProperty.PropertyName || e.PropertyName == Xamarin.Forms.Button.BorderColorProperty.PropertyName)
                {
                    _normal.SetStroke((int)Element.BorderWidth, Element.BorderColor.ToAndroid());
                    var normalState = new StateListDrawable();
                    normalState.AddState(new int[] { }, _normal);
                    control.SetBackground(normalState);
                }
            }
            catch (Exception)
            { }

        }

        void UpdateAll()
        {
            control.Text = Element.Text;
            control.SetTextColor(Element.TextColor.ToAndroid());
            control.TextAlignment = global::Android.Views.TextAlignment.Center;
            control.Gravity = GravityFlags.Center;
            // Left/right both use PaddingLeft and top/bottom both use PaddingBottom, e.g. left 24
            // and bottom 16 give (24, 16, 24, 16).
            control.SetPadding(control.PaddingLeft, control.PaddingBottom, control.PaddingLeft, control.PaddingBottom);
            UpdateFont();
            control.Enabled = Element.IsEnabled;
            control.Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Invisible;
        }

        private class ButtonClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
        {
            public static readonly Lazy<ButtonClickListener> Instance = new Lazy<ButtonClickListener>(() =>
            {
                return new ButtonClickListener();
            });

            public void OnClick(Android.Views.View v)
            {
                // Returns quietly if the Tag is not this renderer or it has no element.
                var button = (v.Tag as CustomButtonRenderer)?.Element;
                if (button == null)
                    return;

                ((IButtonController)button).SendClicked();
            }
        }

        void UpdateFont()
        {
            var button = Element;
            // With the default font and nothing captured, the native font is left untouched.
            if (button.Font == Font.Default && _defaultFontSize == 0)
            {
                return;
            }

            // The first non-default font captures the native typeface and size, which TextSize
            // reports in pixels.
            if (_defaultFontSize == 0)
            {
                _defaultTypeface = control.Typeface;
                _defaultFontSize = control.TextSize;
            }

            if (button.Font == Font.Default)
            {
                control.Typeface = _defaultTypeface;
                // Restored in Px because the captured size is in pixels; custom fonts below use Sp
                // from ToScaledPixel.
                control.SetTextSize(ComplexUnitType.Px, _defaultFontSize);
            }
            else
            {
                control.Typeface = button.Font.ToTypeface();
                control.SetTextSize(ComplexUnitType.Sp, button.Font.ToScaledPixel());
            }
        }

        protected override Android.Widget.Button CreateNativeControl()
        {
            // Built on the activity from CrossCurrentActivity, not on the renderer's Context.
            return new AppCompatButton(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
        }

        protected override bool DrawChild(Canvas canvas, Android.Views.View child, long drawingTime)
        {
            // Text is reassigned from the element on every child draw.
            control.Text = Element.Text;
            return base.DrawChild(canvas, child, drawingTime);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }

    }
}
