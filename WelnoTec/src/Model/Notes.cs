/*
 * Holds a note split into a NotePart selector and its text, convertible to and from a binary frame
 * and JSON. The binary form is one byte for the part followed by the text, with no length or
 * terminator. For that reason the byte constructor reads to the end of the array, and GetBytes
 * writes exactly the part plus the text. Json.NET handles the JSON form, and the three payload
 * methods delegate to GetBytes and GetJsonString or throw.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using DeviceCommunicator.Utils.CommandCodes;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class Notes : IPayloadBuilder
    {
        /// <summary>
        /// Private, but JsonProperty makes Json.NET include it in GetJsonString and fill it in the
        /// JSON constructor, so the note part survives a JSON round trip.
        /// </summary>
        [JsonProperty]
        NotePart enumNotePart;
        /// <summary>
        /// The same value for every instance; no member of this class reads it.
        /// </summary>
        public byte CommandCode
        {
            get
            {
                return 106;
            }
        }
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        public string strNotes { get; set; }
        /// <summary>
        /// Byte 0 picks the note part and every later byte is text; at least two bytes are needed,
        /// because byte 1 is read before any length check.
        /// </summary>
        public Notes(Byte[] dataByte)
        {
            int nCount = 0;

            enumNotePart = (NotePart)Convert.ToInt32(dataByte[nCount++]);
            // Each byte is appended as one character, so bytes 72 and 105 give "Hi".
            string strNote = Convert.ToString((char)dataByte[nCount++]);
            // Nothing marks the end of the text, so the whole rest of the frame becomes the note
            // and the loop stops only at the array's end.
            while (strNote != null)
            {
                strNotes += strNote;
                strNote = nCount < dataByte.Length ? Convert.ToString((char)dataByte[nCount++]) : null;
            }
        }
        /// <summary>
        /// Writes the note part and then one byte per character; Convert.ToByte throws
        /// OverflowException for a character above 255, and the 100-byte buffer has room for 99
        /// characters.
        /// </summary>
        public byte[] GetBytes()
        {
            Byte[] bOutputPointDetails = new byte[100];
            int nCount = 0;

            bOutputPointDetails[nCount++] = Convert.ToByte((int)enumNotePart);
            for (int nNote = 0; nNote < strNotes.Length; nNote++)
            {
                bOutputPointDetails[nCount++] = Convert.ToByte(strNotes[nNote]);
            }
            Array.Resize(ref bOutputPointDetails, nCount);
            return bOutputPointDetails;
        }
        /// <summary>
        /// Need this constructor to convert JSON to object
        /// </summary>
        /// <param name="jsonString"></param>
        public Notes(String jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Convert Object to json string
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strJson = string.Empty;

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

        public String getJsonPayload()
        {
            return GetJsonString();
        }

        public Dictionary<string, object> getPayload()
        {
            throw new NotSupportedException();
        }
    }
}
