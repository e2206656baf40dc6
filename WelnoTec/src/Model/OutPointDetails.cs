/*
 * Describes one output point and moves it between the panel's binary record, JSON and SQLite. The
 * record is eight fixed bytes, with the action at byte 1, sub address, zone and output pattern at
 * bytes 2 to 4 and an options byte at 5, followed by two length-prefixed strings.
 * GetOutputPointOptions unpacks the options byte into the isolation group and five flags, and
 * GetIsolationGroup packs them back. The byte constructor and GetBytes therefore handle the fields
 * in the same order.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class OutPointDetails : IPayloadBuilder
    {
        /// <summary>
        /// Read from and written to byte 1 of the record; a received value outside 0 to 10 still
        /// casts to this type, keeping its number without a named member.
        /// </summary>
        public enum OutputPointAction
        {
            Sounder1 = 0,
            Sounder2 = 1,
            FaultRelay = 2,
            FireTelay = 3,
            ProgramRelay = 4,
            FunctionLED1 = 5,
            FunctionLED2 = 6,
            SystemIOSounder1 = 7,
            SystemIOSounder2 = 8,
            FireTransmission = 9,
            ExtinguishingSystem = 10
        };
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        [Indexed]
        public OutputPointAction enuOutputPointAction { get; set; }
        [Indexed]
        public int nSubAddress { get; set; }
        [Indexed]
        public int nZoneNo { get; set; }
        [Indexed]
        public int nOutputPatternNo { get; set; }
        [Indexed]
        public IsolationGroup enuIsolatedGrp { get; set; }
        /// <summary>
        /// These five flags are packed into bits 3 to 7 of the options byte by GetIsolationGroup
        /// and unpacked by GetOutputPointOptions.
        /// </summary>
        public Boolean bSounder;
        public Boolean bCanPulse;
        public Boolean bEvacuate;
        public Boolean bSilence;
        public Boolean bMonitored;
        /// <summary>
        /// strIsoGroup comes before strZoneRefNo in the record, both after the eight fixed bytes.
        /// </summary>
        public string strIsoGroup;
        public string strZoneRefNo;
        /// <summary>
        /// Reads the fixed eight-byte part and then the two strings; byte 0 and bytes 6 and 7 are
        /// skipped unchecked, matching the zeros GetBytes writes there.
        /// </summary>
        public OutPointDetails(Byte[] byteData)
        {
            int nCount = 0;
            // Skips byte 0.
            nCount++;
            enuOutputPointAction = (OutputPointAction)byteData[nCount++];
            nSubAddress = Convert.ToInt32(byteData[nCount++]);
            nZoneNo = Convert.ToInt32(byteData[nCount++]);
            nOutputPatternNo = byteData[nCount++];
            GetOutputPointOptions((byteData[nCount++]));
            // Skips bytes 6 and 7.
            nCount++;
            nCount++;
            // Each string is a length byte and its UTF-8 bytes, the layout SetStringtobyte writes.
            strIsoGroup = System.Text.Encoding.UTF8.GetString(byteData, nCount + 1, byteData[nCount]);
            // Moves past the length byte and the text, so a length of 3 at index 8 puts the next
            // string's length at index 12.
            nCount += byteData[nCount] + 1;
            strZoneRefNo = System.Text.Encoding.UTF8.GetString(byteData, nCount + 1, byteData[nCount]);
            // Any bytes after the second string are ignored.
            nCount += byteData[nCount] + 1;
        }
        /// <summary>
        /// Get Outpoint settings Boot state.
        /// </summary>
        /// <param name="data"></param>
        void GetOutputPointOptions(Byte data)
        {
            // Bit 0 gives the isolation group as 0 or 1, and bits 1 and 2 are not read. For 0x29
            // (bits 0, 3 and 5) the group is 1 and bSounder and bEvacuate are true, while the
            // other flags are false.
            BitArray bitOutputPointOptions = new BitArray(new byte[] { data });
            enuIsolatedGrp = (IsolationGroup)(Convert.ToInt32(bitOutputPointOptions.Get(0)));
            bSounder = (bitOutputPointOptions.Get(3));
            bCanPulse = (bitOutputPointOptions.Get(4));
            bEvacuate = (bitOutputPointOptions.Get(5));
            bSilence = (bitOutputPointOptions.Get(6));
            bMonitored = (bitOutputPointOptions.Get(7));
        }
        /// <summary>
        /// Writes the same layout the byte constructor reads. Bytes 0, 6 and 7, and bits 1 and 2 of
        /// the options byte, are always written as zero.
        /// </summary>
        public byte[] GetBytes()
        {
            Byte[] bOutputPointDetails = new byte[100];
            int nCount = 0;

            bOutputPointDetails[nCount++] = Convert.ToByte(0);
            bOutputPointDetails[nCount++] = Convert.ToByte((int)enuOutputPointAction);
            bOutputPointDetails[nCount++] = Convert.ToByte(nSubAddress);
            bOutputPointDetails[nCount++] = Convert.ToByte(nZoneNo);
            bOutputPointDetails[nCount++] = Convert.ToByte(nOutputPatternNo);
            // GetIsolationGroup returns the whole options byte: the group in bit 0 and the five
            // flags in bits 3 to 7.
            bOutputPointDetails[nCount++] = GetIsolationGroup();
            bOutputPointDetails[nCount++] = Convert.ToByte(0);
            bOutputPointDetails[nCount++] = Convert.ToByte(0);
            Utilities.SetStringtobyte(ref bOutputPointDetails, ref nCount, strIsoGroup);
            Utilities.SetStringtobyte(ref bOutputPointDetails, ref nCount, strZoneRefNo);
            Array.Resize(ref bOutputPointDetails, nCount);
            return bOutputPointDetails;
        }
        /// <summary>
        /// Prepare Output Point settings byte .
        /// </summary>
        /// <returns></returns>
        private byte GetIsolationGroup()
        {
            BitArray bitOutputPointOptions = new BitArray(8);
            // Any non-zero group value sets bit 0, and reading gives back only 0 or 1, so only
            // groups with value 0 or 1 come back unchanged.
            bitOutputPointOptions.Set(0, Convert.ToBoolean(enuIsolatedGrp));
            bitOutputPointOptions.Set(1, false);
            bitOutputPointOptions.Set(2, false);
            bitOutputPointOptions.Set(3, bSounder);
            bitOutputPointOptions.Set(4, bCanPulse);
            bitOutputPointOptions.Set(5, bEvacuate);
            bitOutputPointOptions.Set(6, bSilence);
            bitOutputPointOptions.Set(7, bMonitored);
            byte byteOutputPointOptions = 0;
            // Index i of the array becomes bit i of the byte, the same order BitArray uses when
            // reading.
            for (int nCount = 0; nCount != 8; ++nCount)
            {
                if (bitOutputPointOptions[nCount])
                {
                    byteOutputPointOptions |= (byte)(1 << nCount);
                }
            }
            return byteOutputPointOptions;
        }

        /// <summary>
        /// Need this constructor to convert JSON to object
        /// </summary>
        /// <param name="jsonString"></param>
        public OutPointDetails(String jsonString)
        {
            // Json.NET fills the public fields as well as the properties, since it serializes both
            // by default.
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

        /// <summary>
        /// Only the binary and JSON payloads are supported; the dictionary form always throws.
        /// </summary>
        public Dictionary<string, object> getPayload()
        {
            throw new NotSupportedException();
        }
    }
}
