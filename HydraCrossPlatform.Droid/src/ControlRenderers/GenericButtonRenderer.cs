/*
 * Button renderer that adds nothing to the standard Xamarin.Forms Android ButtonRenderer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Java.Util;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace HydraCrossPlatform.Droid.ControlRenderers
{
    public class GenericButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        /// <summary>
        /// Calls the base renderer's parameterless constructor.
        /// </summary>
        public GenericButtonRenderer()
        {
        }
    }
}
