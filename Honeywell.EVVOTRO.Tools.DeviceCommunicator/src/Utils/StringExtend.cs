/*
 * An extension method that encodes a string as UTF-8 bytes. It treats null as the empty string, so
 * a null input gives an empty array instead of an exception.
 */
using System.Text;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils
{
    public static class StringExtend
    {
        public static byte[] GetBytes(this string str)
        {
            if (str == null)
            {
                str = string.Empty;
            }
            return Encoding.UTF8.GetBytes(str);
        }

    }
}
