/*
 * Byte-level helpers for protocol buffers: splitting a 16-bit value into two bytes and joining
 * them back, writing length-prefixed UTF-8 strings, extracting and inserting bit fields, and
 * classifying base types as sensors.
 */
using System;
using System.Text;

namespace DeviceCommunicator.Utils
{
    public class Utilities
    {
        public static byte GetMSB(int value)
        {
            // Shifts down 8 bits and masks, so 0x1234 gives 0x12. Bits above 15 are dropped.
            byte msb = (byte)((value >> 8) & 0xFF);
            return msb;
        }

        public static byte GetLSB(int value)
        {
            byte lsb = (byte)(value & 0xFF);
            return lsb;
        }

        public static void SetStringtobyte(ref byte[] Req1, ref int i, string strValue)
        {
            if (strValue == null)
                strValue = String.Empty;

            // Writes a length prefix of one byte, then the UTF-8 bytes; the prefix counts UTF-8
            // bytes, and Convert.ToByte throws beyond 255. The caller must size the buffer; i
            // is left just past the last byte.
            byte[] byteValue = Encoding.UTF8.GetBytes(strValue);
            Req1[i++] = Convert.ToByte(byteValue.Length);

            foreach (byte value in byteValue)
            {
                Req1[i++] = value;
            }
        }

        public static int CombineLSBandMSB(byte msb, byte lsb)
        {
            // Reverses GetMSB and GetLSB for 0 to 65535: 0x12 and 0x34 give 0x1234.
            int i = lsb + (msb << 8);
            return i;
        }
  
        public static short extract<T>(T extractValue, int begin, int end)
        {
            short value = Convert.ToInt16(extractValue);
            // end is exclusive. For extract(44, 2, 5), 0b101100 shifted right by 2 is 0b1011, and
            // masking with 0b111 gives 3. Convert.ToInt16 throws for values outside the range of
            // short.
            int mask = (short)(1 << (end - begin)) - 1;
            return (short)((value >> begin) & mask);
        }

        public static bool IsSensor(BaseType item)
        {
            bool isSensor = false;
            // Only these eight types count as sensors. Any other value, including UNASSIGNED,
            // gives false.
            switch (item)
            {
                case BaseType.TMP:
                case BaseType.OPT:
                case BaseType.ION:
                case BaseType.MLT:
                case BaseType.LSR:
                case BaseType.CO:
                case BaseType.FLM:
                case BaseType.MMH:
                    isSensor = true;
                    break;
            }
            return isSensor;
        }

        public static ushort Insert<T>(short Value, T insertValue, int begin, int end)
        {
            short value = Convert.ToInt16(insertValue);
            // Shifts insertValue left by begin and ORs it in, so Insert(1, 3, 2) gives 1 | 12 =
            // 13. Bits already set in Value stay set.
            short temp = (short)(value << (begin));
            return (ushort)(Value | (temp));
        }
    }

    public static class StringExtend
    {
        public static byte[] GetBytes(this string str)
        {
            if (str == null)
                str = String.Empty;
            // Null gives an empty array. Unlike SetStringtobyte, no length prefix is added.
            return Encoding.UTF8.GetBytes(str);
        }
    }
}
