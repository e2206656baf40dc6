/*
 * Carries one loop's number and nMaxLoopRes as a SQLite row, a two-byte binary payload or JSON.
 * The byte constructor and GetBytes use the same order, loop number first. The string constructor
 * and GetJsonString round-trip through Json.NET, and getBinaryPayload and getJsonPayload delegate
 * to them.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class LoopParameter : IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int nLoopNo { get; set; }
        [Indexed]
        public int nMaxLoopRes { get; set; }

        /// <summary>
        /// Needs at least two bytes: byte 0 becomes nLoopNo and byte 1 nMaxLoopRes, and any further
        /// bytes are ignored.
        /// </summary>
        public LoopParameter(Byte[] dataByte)
        {
            int nCount = 0;

            nLoopNo = Convert.ToInt32(dataByte[nCount++]);
            nMaxLoopRes = Convert.ToInt32(dataByte[nCount++]);
        }
        /// <summary>
        /// Writes the same two bytes in the order the byte constructor reads them, so [3, 7]
        /// round-trips; Convert.ToByte throws OverflowException for a value outside 0 to 255.
        /// </summary>
        public byte[] GetBytes()
        {
            Byte[] bOutputPointDetails = new byte[100];
            int nCount = 0;

            bOutputPointDetails[nCount++] = Convert.ToByte(nLoopNo);
            bOutputPointDetails[nCount++] = Convert.ToByte(nMaxLoopRes);

            Array.Resize(ref bOutputPointDetails, nCount);
            return bOutputPointDetails;
        }
        /// <summary>
        /// Need this constructor to convert JSON to object
        /// </summary>
        /// <param name="jsonString"></param>
        public LoopParameter(string jsonString)
        {
            // Json.NET sets the properties present in the JSON and leaves the others at their
            // defaults.
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Convert Object to json string
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strJson = String.Empty;

            strJson = JsonConvert.SerializeObject(this);
            return strJson;
        }

        /// <summary>
        /// Convert Object to byte array
        /// </summary>
        /// <returns></returns>
        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }


        public string getJsonPayload()
        {
            return GetJsonString();
        }

        /// <summary>
        /// Only the binary and JSON payloads are supported; the dictionary form always throws.
        /// </summary>
        public Dictionary<string, object> getPayload()
        {
            throw new NotSupportedException();
        }
    }
}
