/*
 * Converts a four-byte access-code record to and from its binary and JSON forms. The byte
 * constructor splits the first byte into a seven-bit code number and a user flag, takes the code
 * from the next two bytes and the rights from the fourth. GetBytes rebuilds the same four-byte
 * layout from the properties.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System.Collections;
using System.Collections.Generic;
using System;
namespace WelnoTec.Model
{
    public class AccessCode :IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool bUserCode { get; set; }
        [Indexed]
        public int code { get; set; }
        [Indexed]
        public short codeNumber { get; set; }
        public bool bOperateCntrl;
        public bool bAccessLevel2;
        public bool bFullViewMenu;

        /// <summary>
        /// Reads bytes 0 to 3 in order, so the array needs at least four bytes or an
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        public AccessCode(byte[] dataByte)
        {
            int i = 0; //new data stream index
            GetAccessCodeOperation(dataByte[i++]);
            code = Utilities.CombineLSBandMSB(dataByte[i++], dataByte[i++]);
            GetUserRight(dataByte[i++]);
        }

        private void GetUserRight(byte dataByte)
        {
            // BitArray index 0 is the byte's least significant bit, so bit 0 sets operate control,
            // bit 1 level 2 and bit 2 full menu view; bits 3 to 7 are ignored.
            BitArray bits = new BitArray(new byte[] { dataByte });
            bOperateCntrl = Convert.ToBoolean(bits.Get(0));
            bAccessLevel2 = Convert.ToBoolean(bits.Get(1));
            bFullViewMenu = Convert.ToBoolean(bits.Get(2));
        }

        private void GetAccessCodeOperation(byte data)
        {
            BitArray bits = new BitArray(new byte[] { data });
            // Example: 0x85 gives codeNumber 5 and, since bit 7 is set, bUserCode true.
            codeNumber = (short)(data & 0x7F);
            bUserCode = Convert.ToBoolean(bits.Get(7));
        }
        public byte[] GetBytes()
        {
            // Oversized scratch buffer; the resize below trims it to the four bytes actually
            // written.
            byte[] dataByte = new byte[100];
            int i = 0;
            dataByte[i++] = GetCodeNumber();
            dataByte[i++] = (Utilities.GetMSB(code));
            dataByte[i++] = (Utilities.GetLSB(code));
            dataByte[i++] = GetUserRight();
            System.Array.Resize(ref dataByte, i); //Resize array
            return dataByte;
        }
        private byte GetCodeNumber()
        {
            byte value = 0;
            // The ranges 0 to 7 and 7 to 8 mirror the split read by GetAccessCodeOperation: code
            // number in the low seven bits, user flag in bit 7.
            value = Convert.ToByte(Utilities.Insert(value, codeNumber, 0, 7));
            short insertByte = Convert.ToInt16(bUserCode ? 1 : 0);
            value = Convert.ToByte(Utilities.Insert(value, insertByte, 7, 8));
            return value;
        }
        private byte GetUserRight()
        {
            // Example: with operate control and full view menu set, bits 0 and 2 give 0x05; the
            // upper five bits are always zero.
            BitArray bits = new BitArray(8); bits.Set(0, bOperateCntrl);
            bits.Set(1, bAccessLevel2);
            bits.Set(2, bFullViewMenu);
            bits.Set(3, false);
            bits.Set(4, false);
            bits.Set(5, false);
            bits.Set(6, false);
            bits.Set(7, false);
            byte bytebuff = 0;
            for (int k = 0; k != 8; k++)
            {
                if (bits[k] == true)
                {
                    bytebuff |= (byte)(1 << k);
                }
            }
            return bytebuff;
        }

        public AccessCode(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            string data = string.Empty;
            data = JsonConvert.SerializeObject(this);
            return data;
        }
        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }

        public Dictionary<string, object> getPayload()
        {
            // Only the binary and JSON payloads are built; this form throws for every caller.
            throw new NotSupportedException();
        }
    }
}
