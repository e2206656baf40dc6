/*
 * Converts a loop's number and maximum loop resistance between a two-byte panel message, a JSON
 * string and SQLite row fields, and hands out the binary and JSON forms through the
 * IPayloadBuilder methods.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

using System;
using System.Collections.Generic;
using SQLite;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class LoopParameter : IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Loop number from panel
        /// </summary>
        [Indexed]
        public int nLoopNo { get; set; }
        /// <summary>
        /// Max Loop Resistance
        /// </summary>
        [Indexed]
        public int nMaxLoopRes { get; set; }

        /// <summary>
        /// Creates LoopParameter by deserializing the message from Panel
        /// </summary>
        /// <param name="dataByte">message from panel</param>
        public LoopParameter(byte[] dataByte)
        {
            // Reads one byte per field, so dataByte needs at least two bytes or indexing throws
            // IndexOutOfRangeException.
            int i = 0;

            //load LoopNumber
            nLoopNo = Convert.ToInt32(dataByte[i++]);

            //load nMaxLoopRes
            nMaxLoopRes = Convert.ToInt32(dataByte[i++]);
        }

        public byte[] GetBytes()
        {
            // Fields go into a 100-byte scratch buffer that is then trimmed to the two bytes used;
            // Convert.ToByte throws OverflowException for values outside 0-255, and nLoopNo 2 with
            // nMaxLoopRes 40 gives {0x02, 0x28}.
            byte[] dataBytes = new byte[100];
            int index = 0;
            //Loop Number
            dataBytes[index++] = Convert.ToByte(nLoopNo);

            //Max Loop Resistance
            dataBytes[index++] = Convert.ToByte(nMaxLoopRes);

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        public LoopParameter(string jsonString)
        {
            // PopulateObject sets only the properties present in the JSON; absent ones keep their
            // default of 0.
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
