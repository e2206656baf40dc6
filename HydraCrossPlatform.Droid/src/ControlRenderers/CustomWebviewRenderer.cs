/*
 * WebView renderer that turns on multiple-window support when the native view is created. On each
 * element change it hides scrollbars, blocks file access, fits pages to a wide viewport from a 1
 * percent initial scale, and turns zoom support off with zoom controls hidden.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Webkit;

namespace HydraCrossPlatform.Droid.ControlRenderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }

        protected override Android.Webkit.WebView CreateNativeControl()
        {
            var webView = base.CreateNativeControl();
            webView.Settings.SetSupportMultipleWindows(true);
            return webView;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            var webView = Control;
            webView.VerticalScrollBarEnabled = false;
            webView.HorizontalScrollBarEnabled = false;
            // The value is a percentage; with overview mode set below, pages load zoomed out to
            // fit.
            webView.SetInitialScale(1);
            webView.Settings.AllowFileAccess = false;
            webView.Settings.UseWideViewPort = true;
            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.DisplayZoomControls = false;
            webView.Settings.SetSupportZoom(false);
        }
    }
}
