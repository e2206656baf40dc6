/*
 * Holds a date and time as six separate integer fields for SQLite storage, and converts it to and
 * from a compact byte form and JSON. GetBytes writes day, month, two-digit year, hour, minute and
 * second as six bytes. The byte[] constructor reads the same six fields in the same order, but
 * starts at index 4 and skips the four bytes in front of them.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class CurrentDateTime
    {
        /// <summary>
        /// Primart Key
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public int Id { get; set; }
        [global::SQLite.Indexed]
        public int nDay { get; set; }
        [global::SQLite.Indexed]
        public int nMonth { get; set; }
        [global::SQLite.Indexed]
        public int nYear { get; set; }
        [global::SQLite.Indexed]
        public int nHours { get; set; }
        [global::SQLite.Indexed]
        public int nMinutes { get; set; }
        [global::SQLite.Indexed]
        public int nSecond { get; set; }

        public CurrentDateTime(System.DateTime date)
        {
            nDay = date.Day;
            nMonth = date.Month;
            nYear = date.Year;
            nHours = date.Hour;
            nMinutes = date.Minute;
            nSecond = date.Second;
        }

        public CurrentDateTime(byte[] dataByte)
        {
            int iIndex = 4;
            nDay = System.Convert.ToInt32(dataByte[iIndex++]);
            nMonth = System.Convert.ToInt32(dataByte[iIndex++]);
            // Only two year digits travel in the byte form, so 2000 is added back: a byte of 24
            // becomes 2024.
            nYear = System.Convert.ToInt32(dataByte[iIndex++]) + 2000;
            nHours = System.Convert.ToInt32(dataByte[iIndex++]);
            nMinutes = System.Convert.ToInt32(dataByte[iIndex++]);
            nSecond = System.Convert.ToInt32(dataByte[iIndex++]);
        }

        public byte[] GetBytes()
        {
            byte[] buff = new byte[100];
            int intIndex = 0;
            buff[intIndex++] = System.Convert.ToByte(nDay);
            buff[intIndex++] = System.Convert.ToByte(nMonth);
            // Takes the third and fourth characters of the year text, so 2024 gives "24" and then
            // the byte 24. Convert.ToByte throws if any field written here is negative or above
            // 255.
            buff[intIndex++] = System.Convert.ToByte(nYear.ToString().Substring(2, 2));
            buff[intIndex++] = System.Convert.ToByte(nHours);
            buff[intIndex++] = System.Convert.ToByte(nMinutes);
            buff[intIndex++] = System.Convert.ToByte(nSecond);
            // Trims the 100-byte scratch buffer down to the six bytes actually written.
            System.Array.Resize(ref buff, intIndex);
            return buff;
        }

        public CurrentDateTime(string jsonString)
        {
            Newtonsoft.Json.JsonConvert.PopulateObject(jsonString, this);
        }

        public string GetJsonString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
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
