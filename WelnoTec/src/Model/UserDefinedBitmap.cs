/*
 * Converts a bitmap part selector and one bitmap byte between a two-byte payload and JSON, holding
 * the byte as its decimal text.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using System;
using System.Text;

namespace WelnoTec.Model
{
    public class UserDefinedBitmap 
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        [SQLite.Indexed]
        public string strBitmapByt { get; set; }

        /// <summary>
        /// The attribute makes Newtonsoft serialize and populate this private field.
        /// </summary>
        [JsonProperty]
        private BitmapPart enumBitPart;

        public UserDefinedBitmap(byte[] dataByte)
        {
            int i = 0;
            this.enumBitPart = (BitmapPart)Convert.ToInt32(dataByte[i++]);
            // Stores the byte as decimal text; for example, 200 becomes "200".
            this.strBitmapByt = Convert.ToString(dataByte[i++]);
        }

        public byte[] GetBytes()
        {
            byte[] bytes = new byte[100];
            int j = 0;
            bytes[j++] = Convert.ToByte(this.enumBitPart);
            // Parses the decimal text back: "200" gives 200 and null gives 0, while text that is
            // not a number throws FormatException and values above 255 throw OverflowException.
            bytes[j++] = Convert.ToByte(this.strBitmapByt);

            Array.Resize<byte>(ref bytes, j);
            return bytes;
        }

        //Newtonsoft Json converter methods
        public UserDefinedBitmap(string jsonString)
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
