/*
 * Holds a date and time as separate day, month, year, hour, minute and second fields. These can be
 * stored as a SQLite row, read from a panel response, written as a six-byte payload, or
 * round-tripped through JSON.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels
{
    public class PlutoCurrentDateTime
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

        public PlutoCurrentDateTime(DateTime date)
        {
            this.nDay = date.Day;
            this.nMonth = date.Month;
            this.nYear = date.Year;
            this.nHours = date.Hour;
            this.nMinutes = date.Minute;
            this.nSecond = date.Second;
        }

        public PlutoCurrentDateTime(byte[] dataByte)
        {
            // Fields follow the header at offsets 4 to 9 in the order day, month, year, hours,
            // minutes, seconds. The year byte counts from 2000, so 31 gives 2031, and a frame
            // shorter than ten bytes throws.
            int Count = 4;//excluding header
            this.nDay = Convert.ToInt32(dataByte[Count++]);
            this.nMonth = Convert.ToInt32(dataByte[Count++]);
            this.nYear = Convert.ToInt32(dataByte[Count++]) + 2000;
            this.nHours = Convert.ToInt32(dataByte[Count++]);
            this.nMinutes = Convert.ToInt32(dataByte[Count++]);
            this.nSecond = Convert.ToInt32(dataByte[Count++]);
        }

        public byte[] GetBytes()
        {
            // The 100-byte buffer is trimmed to the six bytes written, and unlike the byte
            // constructor's input it has no four-byte header.
            byte[] dataBytes = new byte[100];

            int itr = 0;
            dataBytes[itr++] = Convert.ToByte(this.nDay);
            dataBytes[itr++] = Convert.ToByte(this.nMonth);
            // The year's last two decimal digits are parsed as text, so 2031 becomes "31" and then
            // the byte 31. A year under 1000 makes Substring throw.
            dataBytes[itr++] = Convert.ToByte((this.nYear.ToString()).Substring(2, 2));
            dataBytes[itr++] = Convert.ToByte(this.nHours);
            dataBytes[itr++] = Convert.ToByte(this.nMinutes);
            dataBytes[itr++] = Convert.ToByte(this.nSecond);

            Array.Resize(ref dataBytes, itr);

            return dataBytes;
        }

        public PlutoCurrentDateTime(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Returns the same bytes as GetBytes, just as getJsonPayload returns the same text as
        /// GetJsonString.
        /// </summary>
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
