/*
 * Holds one user bitmap byte together with the bitmap part it belongs to, and moves it between a
 * two-byte message, JSON and a SQLite row. The byte value is kept as decimal text: the constructor
 * turns byte 42 into "42", and GetBytes parses that text back to 42.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class UserDefinedBitmap
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Indexed makes SQLite create an index on this column.
        /// </summary>
        [Indexed]
        public string strBitmapByt { get; set; }
        /// <summary>
        /// Private, marked with JsonProperty so Newtonsoft.Json reads and writes it.
        /// </summary>
        [JsonProperty]
        private BitmapPart enumBitPart;

        public UserDefinedBitmap(byte[] dataByte)
        {
            int i = 0;
            enumBitPart = (BitmapPart)Convert.ToInt32(dataByte[i++]);
            strBitmapByt = Convert.ToString(dataByte[i++]);
        }

        public byte[] GetBytes()
        {
            int i = 0;
            byte[] data = new byte[100];
            data[i++] = Convert.ToByte(enumBitPart);
            // Convert.ToByte parses decimal text: a null string gives 0, non-numeric text throws
            // FormatException, and numbers above 255 throw OverflowException.
            data[i++] = Convert.ToByte(strBitmapByt);
            Array.Resize(ref data, i);
            return data;
        }

        public UserDefinedBitmap(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }
    }
           
}
