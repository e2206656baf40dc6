using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System;
using System.Collections.Generic;
using SQLite;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Notes payload sent with command 0x6A: one note-part byte followed by the note text, one byte
    /// per character.
    /// </summary>
    public class Notes : IPayloadBuilder
    {
        public byte CommandCode { get { return 0x6A; } }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [JsonProperty]
        private NotePart enumNotePart;
        public string strNotes { get; set; }

        /// <summary>
        /// Creates NotePart by deserializing the message from Panel
        /// </summary>
        /// <param name="dataByte">message from panel</param>
        public Notes(byte[] dataByte)
        {
            int i = 0;
            // Every byte after the first is text up to the end of the array; a one-byte message
            // leaves strNotes null.
            enumNotePart = (NotePart)Convert.ToInt32(dataByte[i++]);
            while (i < dataByte.Length)
            {
                strNotes = strNotes + Convert.ToChar(dataByte[i++]);
            }
        }

        /// <summary>
        /// Serializes the NotePart setting values to message [byte[]] to send to panel
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // The part byte plus the text must fit in 100 bytes; text of 100 or more characters
            // overflows the buffer.
            byte[] dataBytes = new byte[100];
            int index = 0;
            //NotePart
            dataBytes[index++] = Convert.ToByte(enumNotePart);

            //Convert to bytes and copy Notes
            for (int i = 0; i < strNotes.Length; i++)
            {
                // Throws OverflowException for characters above 255, and the loop throws if
                // strNotes is null.
                dataBytes[index++] = Convert.ToByte(strNotes[i]);
            }

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        /// <summary>
        /// enumNotePart is a private field marked with JsonProperty, so JSON sets and writes it.
        /// </summary>
        public Notes(string jsonString)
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

        public Dictionary<string, object> getPayload()
        {
            throw new NotImplementedException();
        }
    }
}
