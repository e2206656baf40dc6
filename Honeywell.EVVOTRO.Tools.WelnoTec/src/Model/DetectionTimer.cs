/*
 * Describes one detection timer and converts it between a byte record, JSON and SQLite rows; the
 * timer has a number, a start and end day, a start and end time of day, and a detection mode. The
 * byte[] constructor parses a record starting at index 4. Times arrive there as minutes since
 * midnight, which are clamped to one day and split into hours and minutes. GetBytes produces an
 * eight-byte record in the same field order, without the leading offset. getPayload is not
 * supported and throws.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DetectionTimer : IPayloadBuilder
    {
        /// <summary>
        /// Primart Key
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public int Id { get; set; }

        public enum DetectionMode
        {
            Unoccupied = 0x0,
            Occupied = 0x1,
            Delayed1and2 = 0x2,
            Verification = 0x3
        }

        [global::SQLite.Indexed]
        public int TimerNo { get; set; }

        public days StartDay { get; set; }

        [global::SQLite.Indexed]
        public int StartHours { get; set; }

        [global::SQLite.Indexed]
        public int StartMins { get; set; }

        public days EndDay { get; set; }

        [global::SQLite.Indexed]
        public int EndHours { get; set; }

        [global::SQLite.Indexed]
        public int EndMins { get; set; }

        public DetectionMode DetectMode { get; set; }

        public DetectionTimer(byte[] dataByte)
        {
            int intIndex = 4;
            TimerNo = System.Convert.ToInt32(dataByte[intIndex++]);
            int getday = System.Convert.ToInt32(dataByte[intIndex++]);
            // Day values of 7 or more are not mapped onto the enum. The start day falls back to
            // Monday here, while the end day below falls back to Sunday.
            StartDay = (getday < 7) ? (days)getday : days.Monday;
            int nHours = Utilities.CombineLSBandMSB(dataByte[intIndex++], dataByte[intIndex++]);
            // Minutes since midnight are clamped to 0..1439 before splitting: 615 gives 10 hours
            // 15 minutes, and 1500 is clamped to 1439, giving 23:59.
            StartHours = (int)Compare(nHours, 0, 1439) / 60;
            StartMins = (int)Compare(nHours, 0, 1439) % 60;

            getday = System.Convert.ToInt32(dataByte[intIndex++]);
            EndDay = (getday < 7) ? (days)getday : days.Sunday;

            nHours = Utilities.CombineLSBandMSB(dataByte[intIndex++], dataByte[intIndex++]);
            EndHours = (int)Compare(nHours, 0, 1439) / 60;
            EndMins = (int)Compare(nHours, 0, 1439) % 60;

            // The mode byte is cast without a range check, so values other than 0 to 3 yield an
            // unnamed DetectionMode.
            DetectMode = (DetectionMode)System.Convert.ToInt32(dataByte[intIndex++]);
        }

        /// <summary>
        /// Clamps value into the inclusive range min..max and returns it boxed as an int, which the
        /// callers cast back.
        /// </summary>
        private object Compare(int value, int min, int max)
        {
            int Val = 0;
            if (value < min)
            {
                Val = min;
            }
            else
            {
                if (value > max)
                {
                    Val = max;
                }
                else
                {
                    Val = value;
                }
            }

            return Val;
        }

        public byte[] GetBytes()
        {
            byte[] buff = new byte[100];
            int intIndex = 0;

            buff[intIndex++] = System.Convert.ToByte(TimerNo);
            buff[intIndex++] = System.Convert.ToByte(StartDay);
            // Hours and minutes are recombined into minutes since midnight, so 10:15 becomes 615,
            // and the result is written as two bytes, MSB first.
            buff[intIndex++] = Utilities.GetMSB((StartHours * 60) + StartMins);
            buff[intIndex++] = Utilities.GetLSB((StartHours * 60) + StartMins);
            buff[intIndex++] = System.Convert.ToByte(EndDay);
            buff[intIndex++] = Utilities.GetMSB((EndHours * 60) + EndMins);
            buff[intIndex++] = Utilities.GetLSB((EndHours * 60) + EndMins);
            buff[intIndex++] = System.Convert.ToByte(DetectMode);

            System.Array.Resize(ref buff, intIndex);

            return buff;

        }
        public DetectionTimer()
        {
        }
        public DetectionTimer(string jsonString)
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

        public Dictionary<string, object> getPayload()
        {
            throw new NotSupportedException();
        }
    }
}
