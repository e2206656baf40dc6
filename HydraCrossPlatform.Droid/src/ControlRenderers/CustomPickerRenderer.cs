/*
 * Gives a picker a background of two layers: a transparent stroked border, then a drawable
 * resource named by the element's Image, scaled to 70 by 70 pixels and pinned right.
 * OnElementChanged casts the element, and AddPickerStyles builds the layers with GetDrawable
 * supplying the image.
 */
using HydraCrossPlatform.Controls;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Color = Android.Graphics.Color;
using Paint = Android.Graphics.Paint;

namespace HydraCrossPlatform.Droid.ControlRenderers
{
    public class CustomPickerRenderer :PickerRenderer
    {
       
        private HydraCrossPlatform.Controls.CustomPicker element;
        public CustomPickerRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            // Any Picker that is not a CustomPicker makes this cast throw.
            element = (HydraCrossPlatform.Controls.CustomPicker)Element;

            if (Control != null)
            {
                Control.Background = (Drawable)AddPickerStyles(element.Image);
            }
        }


        public LayerDrawable AddPickerStyles(string imagePath)
        {
            ShapeDrawable border = new ShapeDrawable();
            border.Paint.Color = Color.Transparent;
            border.SetPadding(10, 10, 10, 10);
            border.Paint.SetStyle(Paint.Style.Stroke);

            LayerDrawable layerDrawable = new LayerDrawable(new Drawable[]
            {
                    border,
                    GetDrawable(imagePath)
            });

            // Only the border layer gets insets, all zero, so it fills the full bounds.
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);
            return layerDrawable;
        }


        private BitmapDrawable GetDrawable(string imagePath)
        {
            // The name is looked up among the app package's drawable resources.
            int resourceId = Resources.GetIdentifier(imagePath, "drawable", Context.PackageName);
            var pic = ContextCompat.GetDrawable(Context, resourceId);
            // The resource must be a bitmap, or this cast throws.
            Bitmap bitmap = ((BitmapDrawable)pic).Bitmap;
            // Scaled to exactly 70 by 70 pixels, ignoring the source aspect ratio.
            BitmapDrawable bitmapDrawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, 70, 70, true));
            bitmapDrawable.Gravity = GravityFlags.Right; // to add at the right position
            return bitmapDrawable;
        }
    }
}
