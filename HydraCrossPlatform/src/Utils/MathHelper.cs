/*
 * Maps a value linearly between ranges: 5 in 0–10 onto 100–200 gives 150.
 */
namespace HydraCrossPlatform.Utils
{
    public static class MathHelper
    {
        public static double ReMap(double oldValue, double oldMin, double oldMax, double newMin, double newMax)
        {
            return (oldValue - oldMin) / (oldMax - oldMin) * (newMax - newMin) + newMin;
        }
    }
}
