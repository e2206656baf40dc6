using System;
using System.Text;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils
{
    public class Utilities
    {
        /// <summary>
        /// Keeps bits 8 to 15 only: GetMSB(0x1234) is 0x12 and GetLSB(0x1234) is 0x34.
        /// CombineLSBandMSB(0x12, 0x34) gives 0x1234 back.
        /// </summary>
        public static byte GetMSB(int value)
        {
            return (byte)((value >> 8) & 0xFF);
        }
        public static byte GetLSB(int value)
        {
            return (byte)(value & 0xFF);
        }
        /// <summary>
        /// Writes a one-byte prefix of the UTF-8 byte count, then the UTF-8 bytes, and leaves i after
        /// the last byte. Convert.ToByte throws OverflowException above 255.
        /// </summary>
        public static void SetStringtobyte(ref byte[] Req1, ref int i, string strValue)
        {
            if (strValue == null)
            {
                strValue = string.Empty;
            }
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(strValue);
            Req1[i++] = Convert.ToByte(temp.Length);
            for (int j = 0; j < temp.Length; j++)
            {
                byte tempByte = temp[j];
                Req1[i++] = tempByte;
            }
        }
        public static int CombineLSBandMSB(byte msb, byte lsb)
        {
            return (lsb + (msb << 8));

        }

        /// <summary>
        /// Takes bits begin to end-1: extract(0xB4, 2, 5) shifts to 0x2D, masks with 0b111, and
        /// gives 5.
        /// </summary>
        public static short extract<T>(T extractValue, int begin, int end)
        {

            short value = Convert.ToInt16(extractValue);
            int bitmask = (1 << (end - begin)) - 1;
            return ((short)((value >> begin) & bitmask));
        }

        /// <summary>
        /// Only the five listed base types count as sensors. Every other value gives false.
        /// </summary>
        public static bool IsSensor(BaseType item)
        {
            bool issensor = false;
            switch (item)
            {
                case BaseType.MLT:
                case BaseType.LSR:
                case BaseType.CO:
                case BaseType.FLM:
                case BaseType.MMH:
                    issensor = true;
                    break;

            }
            return issensor;
        }

        /// <summary>
        /// The shifted value is ORed in, so bits already set in Value stay set.
        /// </summary>
        public static ushort Insert<T>(short Value, T insertValue, int begin, int end)
        {
            short tempvalue = Convert.ToInt16(insertValue);
            tempvalue <<= begin;
            return (ushort)(Value | tempvalue);
        }
    }
}
