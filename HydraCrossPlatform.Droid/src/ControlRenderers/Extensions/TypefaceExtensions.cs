using Android.Graphics;
using Android.Widget;

namespace HydraCrossPlatform.Droid.ControlRenderers.Extensions
{
    /// <summary>
    /// Gives native views the app's font.
    /// </summary>
    public static class TypefaceExtensions
    {
        /// <summary>
        /// Sets the view's typeface to the app font in the assets, as the popup menus use.
        /// </summary>
        public static void SetTypeFace(this TextView view)
        {
            view.Typeface = Typeface.CreateFromAsset(view.Context.Assets, "HoneywellSans-Medium.otf");
        }
    }
}
