/*
 * Stores a zone number and description as its own database row with an auto-increment key. It
 * decodes the same zone frame layout as ZoneDetailsModel, encodes to the same payload, and
 * converts to and from JSON.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace WelnoTec.Model
{
    public class ZoneText
    {
        [SQLite.PrimaryKey,SQLite.AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// The index is not unique, so several rows may share a zone number.
        /// </summary>
        [SQLite.Indexed]
        public int ZoneNumber { get; set; }

        public string ZoneDescription { get; set; }

        public ZoneText() { }

        public ZoneText(byte[] dataByte)
        {
            int index = 4;

            ZoneNumber = Convert.ToInt32(dataByte[index++]);
            int indexFrameEnd = Array.IndexOf<byte>(dataByte, 253);
            // With the first 253 at offset 12, the description is the five bytes at offsets 5 to
            // 9; a missing 253 gives a negative length and an empty string.
            int iZoneDesLength = indexFrameEnd - 2 - index;
            if (iZoneDesLength > 0)
                ZoneDescription = Encoding.UTF8.GetString(dataByte, index, iZoneDesLength);
            else
                ZoneDescription = String.Empty;
        }

        /// <summary>
        /// Writes the zone number byte, then the UTF-8 text, trimmed to the bytes used; a
        /// description over 99 bytes overflows the 100-byte buffer and throws.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[100];
            int j = 0;
            bytes[j++] = Convert.ToByte(ZoneNumber);
            byte[] strDesc = Encoding.UTF8.GetBytes(ZoneDescription);
            strDesc.CopyTo(bytes, j);
            j += strDesc.Length;

            Array.Resize<byte>(ref bytes, j);
            return bytes;
        }

        //Newtonsoft Json converter methods
        public ZoneText(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            string jsonString = string.Empty;
            jsonString = JsonConvert.SerializeObject(this);
            return jsonString;
        }

        public byte[] getBinaryPayload()
        {
            return this.GetBytes();
        }

        public string getJsonPayload()
        {
            return this.GetJsonString();
        }
    }
}
