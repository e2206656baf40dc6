/*
 * Holds a date and time as six integer parts, filled from a DateTime, a device byte stream or
 * JSON, and turns them back into six bytes or a JSON string.
 */
using System;
using SQLite;
using Newtonsoft.Json;
namespace WelnoTec.Model
{
    public class CurrentDateTime
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int nDay { get; set; }
        [Indexed]
        public int nMonth { get; set; }
        [Indexed]
        public int nYear { get; set; }
        [Indexed]
        public int nHours { get; set; }
        [Indexed]
        public int nMinutes { get; set; }
        [Indexed]
        public int nSecond { get; set; }

        public CurrentDateTime(DateTime date)
        {
            nDay = date.Day;
            nMonth = date.Month;
            nYear = date.Year;
            nHours = date.Hour;
            nMinutes = date.Minute;
            nSecond = date.Second;
        }

        /// <summary>
        /// Parts start at index 4, so the first four bytes are skipped and the array needs at least
        /// ten bytes.
        /// </summary>
        public CurrentDateTime(byte[] dataByte)
        {
            int i = 4; //new data stream index
            nDay = Convert.ToInt32(dataByte[i++]);
            nMonth = Convert.ToInt32(dataByte[i++]);
            // The year byte is an offset from 2000: a byte value of n gives the year 2000 + n.
            nYear = Convert.ToInt32(dataByte[i++]) + 2000;
            nHours = Convert.ToInt32(dataByte[i++]);
            nMinutes = Convert.ToInt32(dataByte[i++]);
            nSecond = Convert.ToInt32(dataByte[i++]);
        }
        /// <summary>
        /// Unlike the byte constructor, the output starts at index 0 with no four-byte prefix,
        /// giving exactly six bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] dataByte = new byte[100];
            int i = 0;
            dataByte[i++] = Convert.ToByte(nDay);
            dataByte[i++] = Convert.ToByte(nMonth);
            // Keeps the last two digits of a four-digit year; the string "07" parses to 7,
            // matching the 2000 offset on read. A year below 1000 makes Substring throw.
            dataByte[i++] = Convert.ToByte(nYear.ToString().Substring(2, 2));
            dataByte[i++] = Convert.ToByte(nHours);
            dataByte[i++] = Convert.ToByte(nMinutes);
            dataByte[i++] = Convert.ToByte(nSecond);
            Array.Resize(ref dataByte, i); //Resize array
            return dataByte;
        }

        public CurrentDateTime(string jsonString)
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
    }
}
