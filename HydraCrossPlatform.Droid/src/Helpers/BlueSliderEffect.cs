/*
 * Adds a Xamarin.Forms platform effect, registered as "Ximply.BlueSliderEffect", that tints a
 * Slider's native SeekBar blue. When attached, it sets a color filter on both the progress track
 * and the thumb. Detaching leaves the tint in place.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using HydraCrossPlatform.Droid.Helpers;
using Android.Widget;
using Android.Graphics;
using Android.Views;

[assembly: ResolutionGroupName("Ximply")]
[assembly: ExportEffect(typeof(BlueSliderEffect), "BlueSliderEffect")]
namespace HydraCrossPlatform.Droid.Helpers
{
    public class BlueSliderEffect : PlatformEffect
    {
        public BlueSliderEffect()
        {

        }

        protected override void OnAttached()
        {
            // The cast assumes the effect sits on a Slider rendered as a SeekBar; on any other
            // control it throws InvalidCastException.
            var nativeSlider = (SeekBar)Control;
            // SrcIn keeps the drawable's shape and alpha but replaces its color with the given
            // blue.
            nativeSlider.ProgressDrawable.SetColorFilter(new PorterDuffColorFilter(Android.Graphics.Color.ParseColor("#1792E5"), PorterDuff.Mode.SrcIn));
            //has to be running this specifically otherwise thumb colour does not change
            ((Android.Widget.SeekBar)Control).Thumb.SetColorFilter(new PorterDuffColorFilter(Android.Graphics.Color.ParseColor("#1792E5"), PorterDuff.Mode.SrcIn));

        }

        protected override void OnDetached()
        {

        }
    }
}
