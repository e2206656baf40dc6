/*
 * Converts an output point's settings between a panel byte message, a JSON string and SQLite row
 * fields. The byte constructor reads a fixed eight-byte header, unpacks the option byte through
 * GetOutputPointOptions, then reads two length-prefixed UTF-8 strings with
 * ReadLengthPrefixedString. GetBytes writes the same header positions back, packs the options with
 * GetIsolationGroup and writes the strings through Utilities.SetStringtobyte.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System;
using System.Collections.Generic;
using SQLite;
using System.Collections;
using System.Text;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class OutPointDetails : IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Action to be performed on Output Point
        /// </summary>
        [Indexed]
        public OutputPointAction enuOutputPointAction { get; set; }

        /// <summary>
        /// Entity Address
        /// </summary>
        [Indexed]
        public int nSubAddress { get; set; }

        /// <summary>
        /// Zone Number
        /// </summary>
        [Indexed]
        public int nZoneNo { get; set; }

        /// <summary>
        /// OutputPattern Number
        /// </summary>
        [Indexed]
        public int nOutputPatternNo { get; set; }


        /// <summary>
        /// Isolation Group
        /// </summary>
        [Indexed]
        public IsolationGroup enuIsolatedGrp { get; set; }

        public bool bSounder { get; set; }

        public bool bCanPulse { get; set; }

        public bool bEvacuate { get; set; }

        public bool bSilence { get; set; }

        public bool bMonitored { get; set; }



        /// <summary>
        /// Isolation Group Text
        /// </summary>
        public string strIsoGroup { get; set; }

        /// <summary>
        /// Zone Reference Number
        /// </summary>
        public string strZoneRefNo { get; set; }

        public OutPointDetails(byte[] byteData)
        {
            // Layout read: index 0 skipped, 1 action, 2 sub-address, 3 zone, 4 pattern, 5 options,
            // 6 and 7 skipped, strings from index 8; a shorter array throws
            // IndexOutOfRangeException.
            int i = 0;
            //Skip the start byte
            i++;
            //Get action to be performed
            enuOutputPointAction = (OutputPointAction)byteData[i++];

            //Get entity address
            nSubAddress = Convert.ToInt32(byteData[i++]);

            //Get zone number
            nZoneNo = Convert.ToInt32(byteData[i++]);

            //Get output pattern
            nOutputPatternNo = byteData[i++];

            //Get output point options
            GetOutputPointOptions(byteData[i++]);

            //Skip banknumber & Spare byte
            i++;
            // Both skips are needed so the first string's length byte is read at index 8.
            i++;

            //Get isolation group text
            strIsoGroup = ReadLengthPrefixedString(byteData, ref i);

            //Get zone reference number
            strZoneRefNo = ReadLengthPrefixedString(byteData, ref i);
        }

        /// <summary>
        /// Takes the byte at index as a length, decodes that many following bytes as UTF-8 and
        /// moves index past them, so 03 'A' 'B' 'C' at index 8 gives "ABC" and leaves index at 12.
        /// A zero length gives an empty string, and a length running past the array end throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string ReadLengthPrefixedString(byte[] data, ref int index)
        {
            int length = data[index++];
            string text = Encoding.UTF8.GetString(data, index, length);
            index += length;
            return text;
        }

        private void GetOutputPointOptions(byte data)
        {
            // BitArray numbers bits from the least significant, so 0x29 sets bits 0, 3 and 5:
            // isolation group 1, bSounder and bEvacuate; bits 1 and 2 are not read.
            BitArray bitArray = new BitArray(new byte[] { data });
            enuIsolatedGrp = (IsolationGroup)Convert.ToInt32(bitArray.Get(0));
            bSounder = bitArray.Get(3);
            bCanPulse = bitArray.Get(4);
            bEvacuate = bitArray.Get(5);
            bSilence = bitArray.Get(6);
            bMonitored = bitArray.Get(7);
        }

        public OutPointDetails(string jsonString)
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

        public byte[] GetBytes()
        {
            // Zeros fill the start byte and the two skipped bytes so the options stay at index 5
            // and the strings start at 8, as the byte constructor expects; Convert.ToByte throws
            // OverflowException for any number above 255.
            byte[] dataBytes = new byte[100];
            int index = 0;
            dataBytes[index++] = 0x00;
            dataBytes[index++] = Convert.ToByte(enuOutputPointAction);
            dataBytes[index++] = Convert.ToByte(nSubAddress);
            dataBytes[index++] = Convert.ToByte(nZoneNo);
            dataBytes[index++] = Convert.ToByte(nOutputPatternNo);
            dataBytes[index++] = GetIsolationGroup();
            dataBytes[index++] = 0x00;
            dataBytes[index++] = 0x00;
            Utilities.SetStringtobyte(ref dataBytes, ref index, strIsoGroup);
            Utilities.SetStringtobyte(ref dataBytes, ref index, strZoneRefNo);

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        private byte GetIsolationGroup()
        {
            BitArray bitArray = new BitArray(8);
            // Convert.ToBoolean on the enum is true for any non-zero value, so every group other
            // than 0 sets bit 0.
            bitArray.Set(0, Convert.ToBoolean(enuIsolatedGrp));
            bitArray.Set(1, false);
            bitArray.Set(2, false);
            bitArray.Set(3, bSounder);
            bitArray.Set(4, bCanPulse);
            bitArray.Set(5, bEvacuate);
            bitArray.Set(6, bSilence);
            bitArray.Set(7, bMonitored);
            byte value = 0;
            // Puts bit i at 1 << i, the reverse of GetOutputPointOptions, so the 0x29 example
            // packs back to 0x29.
            for (int i = 0; i != 8; ++i)
            {
                if (bitArray[i])
                {
                    value |= (byte)(1 << i);
                }
            }
            return value;

        }
    }
}
