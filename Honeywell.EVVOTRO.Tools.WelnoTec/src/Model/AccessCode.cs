/*
 * Holds one access code and converts it between a 4-byte device payload, JSON and a SQLite table
 * row. Byte 0 holds codeNumber in bits 0–6 and the user-code flag in bit 7, bytes 1–2 carry code,
 * and byte 3 carries three permission flags in bits 0–2. The byte constructor decodes this layout,
 * and GetBytes writes the same four fields back in the same order.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class AccessCode : IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool bUserCode { get; set; }

        [Indexed]
        public int code { get; set; }

        [Indexed]
        public short codeNumber { get; set; }

        public bool bOperateCntrl { get; set; }

        public bool bAccessLevel2 { get; set; }

        public bool bFullViewMenu { get; set; }

        public AccessCode(byte[] dataByte)
        {
            // The array needs at least four bytes; a shorter one throws IndexOutOfRangeException.
            // C# evaluates arguments left to right, so the two increments read indices 1 and then
            // 2.
            int deData = 0;
            GetAccessCodeOperation(dataByte[deData++]);
            // The code bytes arrive in the MSB-then-LSB order GetBytes writes.
            code = Utilities.CombineLSBandMSB(dataByte[deData++], dataByte[deData++]);
            GetUserRight(dataByte[deData++]);
        }

        #region processing data
        private void GetUserRight(byte dataByte)
        {
            // BitArray index 0 is the least significant bit of the byte; bits 3–7 are ignored
            // here.
            BitArray arr = new BitArray(new byte[] { dataByte });

            bOperateCntrl = Convert.ToBoolean(arr.Get(0));
            bAccessLevel2 = Convert.ToBoolean(arr.Get(1));
            bFullViewMenu = Convert.ToBoolean(arr.Get(2));
        }
        private void GetAccessCodeOperation(byte data)
        {
            BitArray arr = new BitArray(new byte[] { data });
            // Example: 0x85 gives codeNumber 5 (0x85 & 0x7F) and bUserCode true, since BitArray
            // index 7 is the byte's most significant bit.
            codeNumber = (short)(data & 0x7F);
            bUserCode = Convert.ToBoolean(arr.Get(7));
        }
        public byte[] GetBytes()
        {
            byte[] dataByte = new byte[100];
            int doData = 0;
            dataByte[doData++] = GetCodeNumber();
            dataByte[doData++] = Utilities.GetMSB(code);
            dataByte[doData++] = Utilities.GetLSB(code);
            dataByte[doData++] = GetUserRight();


            // The 100-byte buffer is trimmed to the bytes actually written, so the payload is
            // always exactly four bytes long.
            Array.Resize(ref dataByte, doData);

            return dataByte;
        }

        byte GetCodeNumber()
        {
            byte data =(byte) Utilities.Insert<short>(0, codeNumber, 0, 7);
            short value = (short)(bUserCode ? 1 : 0);
            return (byte)Utilities.Insert<short>(data, value, 7, 8);
        }

        byte GetUserRight()
        {

            BitArray arr = new BitArray(8);
            arr.Set(0, bOperateCntrl);
            arr.Set(1, bAccessLevel2);
            arr.Set(2, bFullViewMenu);
            arr.Set(3, false);
            arr.Set(4, false);
            arr.Set(5, false);
            arr.Set(6, false);
            arr.Set(7, false);
            // Example: with bOperateCntrl and bFullViewMenu set, the byte is 1 | 4 = 5; bits 3–7
            // are always zero.
            byte data = 0;
            for (int i = 0; i != 8; ++i)
                if (arr[i])
                    data |= (byte)(1 << (i));
            return data;
        }

        public AccessCode(string jsonString)
        {
            // Properties named in the JSON, including Id, overwrite the object's values;
            // properties absent from the JSON keep their defaults.
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        #endregion

        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }

        public Dictionary<string, Object> getPayload()
        {
            throw new NotImplementedException();
        }
    }
}
