/*
 * Formats a Xamarin.Forms colour as a lowercase #aarrggbb hex string, alpha first.
 */
using System;

namespace HydraCrossPlatform.Utils
{
    public static class ColorHelper
    {
        public static string ToHexString(this Xamarin.Forms.Color c)
        {
            return String.Format("#{0:x2}{1:x2}{2:x2}{3:x2}",
                ColorAsInt(c.A),
                ColorAsInt(c.R),
                ColorAsInt(c.G),
                ColorAsInt(c.B));
        }

        private static int ColorAsInt(double color)
        {
            // Truncates rather than rounds: a channel of 0.5 gives 127.5, cut to 127, shown as 7f.
            return (int)(color * 255);
        }
    }
}
