/*
 * Decodes and encodes a timer that runs from a start day and time to an end day and time and
 * carries a detection mode. Times travel as minutes since midnight in two bytes and are stored as
 * separate hour and minute properties. The byte constructor and GetBytes handle the binary form,
 * while the JSON constructor and GetJsonString handle text.
 */
using DeviceCommunicator.Request;
using System;
using System.Collections.Generic;
using SQLite;
using Newtonsoft.Json;
using DeviceCommunicator.Utils;

namespace WelnoTec.Model
{
    public class DetectionTimer : IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int TimerNo { get; set; }
        public days StartDay { get; set; }
        [Indexed]
        public int StartHours { get; set; }
        [Indexed]
        public int StartMins { get; set; }
        public days EndDay { get; set; }
        [Indexed]
        public int EndHours { get; set; }
        [Indexed]
        public int EndMins { get; set; }

        public DetectionMode DetectMode;

        public enum DetectionMode
        {
            Unoccupied,
            Occupied,
            Delayed1and2,
            Verification
        }
        /// <summary>
        /// Numbered Sunday 0 to Saturday 6 to match the day bytes read and written below.
        /// </summary>
        public enum days
        {
            Sunday = 0,
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday
        }

        /// <summary>
        /// Fields start at index 4, after four skipped bytes, so the array needs at least twelve
        /// bytes.
        /// </summary>
        public DetectionTimer(byte[] dataByte)
        {
            int i = 4; //new data stream index
            TimerNo = Convert.ToInt32(dataByte[i++]);
            int day = Convert.ToInt32(dataByte[i++]);
            // Any day byte of 7 or more falls back to Sunday.
            StartDay = (day < 7) ? (days)day : days.Sunday;
            int timeField = Utilities.CombineLSBandMSB(dataByte[i++], dataByte[i++]); //time in minutes
            // The minute count is clamped to 0 to 1439 before splitting: 600 gives 10:00, and 2000
            // clamps to 1439, giving 23:59.
            StartHours = (int)Compare(timeField, 0, 1439) / 60; 
            StartMins = (int)Compare(timeField, 0, 1439) % 60;  
            day = Convert.ToInt32(dataByte[i++]);
            EndDay = (day < 7) ? (days)day : days.Sunday;
            timeField = Utilities.CombineLSBandMSB(dataByte[i++], dataByte[i++]);
            EndHours = (int)Compare(timeField, 0, 1439) / 60;
            EndMins = (int)Compare(timeField, 0, 1439) % 60;
            // Cast without a range check; a byte above 3 yields a value with no named member.
            DetectMode = (DetectionMode)Convert.ToInt32(dataByte[i++]);
        }

        /// <summary>
        /// Clamps value into min..max and returns it boxed, which is why callers cast the result
        /// back to int.
        /// </summary>
        private object Compare(int value,int min,int max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }
        public byte[] GetBytes()
        {
            byte[] dataByte = new byte[100];
            int i = 0;
            dataByte[i++] = Convert.ToByte(TimerNo); 
            dataByte[i++] = Convert.ToByte(StartDay);
            // Hours and minutes recombine into minutes since midnight, so 23:59 becomes 1439; the
            // most significant byte is written first.
            dataByte[i++] = Utilities.GetMSB((StartHours * 60) + StartMins);
            dataByte[i++] = Utilities.GetLSB((StartHours * 60) + StartMins);
            dataByte[i++] = Convert.ToByte(EndDay);
            dataByte[i++] = Utilities.GetMSB((EndHours * 60) + EndMins);
            dataByte[i++] = Utilities.GetLSB((EndHours  *60) + EndMins);
            dataByte[i++] = Convert.ToByte(DetectMode);
            System.Array.Resize(ref dataByte, i); //Resize array
            return dataByte;
        }

        public DetectionTimer()
        {

        }
        public DetectionTimer(string jsonString)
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

        public Dictionary<string, object> getPayload()
        {
            throw new NotSupportedException();
        }
    }
}
