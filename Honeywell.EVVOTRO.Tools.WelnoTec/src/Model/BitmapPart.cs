/*
 * Names the twelve byte positions of a bitmap, part1 through part12, as zero-based indexes 0 to
 * 11.
 */
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Bitmap represented in 12 bytes.
    /// </summary>
    public enum BitmapPart
    {
        part1 = 0,
        part2 = 1,
        part3 = 2,
        part4 = 3,
        part5 = 4,
        part6 = 5,
        part7 = 6,
        part8 = 7,
        part9 = 8,
        part10 = 9,
        part11 = 10,
        part12 = 11
    }
}
