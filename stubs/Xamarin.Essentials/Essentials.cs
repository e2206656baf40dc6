// Stand-in for Xamarin.Essentials on the Android stand-in: the app's package name and the main
// display, the only members the app calls.
using Android.App;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => AndroidHost.PackageName;
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// The phone's screen in pixels: 1080 x 1920 at density 3, a common phone's.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 3);
    }
}
