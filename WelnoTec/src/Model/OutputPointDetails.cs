/*
 * Output point record moved between a device frame, a SQLite row and JSON. The byte-array
 * constructor expects a 4-byte header, then reads from index 5. In order it takes the action,
 * sub-address, zone, pattern number and an options byte, which GetOutputPointOptions unpacks. It
 * then skips two bytes and reads two length-prefixed UTF-8 strings. GetBytes writes the same
 * layout with no header, packing the options byte through GetIsolationGroup, so its result needs
 * four bytes in front before the byte constructor can read it. The JSON constructor and
 * GetJsonString carry the public members through Newtonsoft, and the two payload methods only
 * delegate to GetBytes and GetJsonString.
 */
using System;
using System.Collections;
using SQLite;
using DeviceCommunicator.Request;
using Newtonsoft.Json;
using DeviceCommunicator.Utils;

namespace WelnoTec.Model
{
    /// <summary>
    /// Same byte layout as OutPointDetails, except that the constructor skips a 4-byte header
    /// first.
    /// </summary>
    public class OutputPointDetails
    {
        /// <summary>
        /// These numeric values are the bytes that GetBytes sends and the constructor casts back,
        /// so renumbering a member changes the frame.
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
        /// These five flags travel in bits 3 to 7 of the options byte.
        /// </summary>
        public Boolean bSounder;
        public Boolean bCanPulse;
        public Boolean bEvacuate;
        public Boolean bSilence;
        public Boolean bMonitored;
        public String strIsoGroup;
        public String strZoneRefNo;
        public OutputPointDetails(Byte[] byteData)
        {
            // Index 4 is skipped as the leading byte, so the action is read from index 5.
            int nCount = 4;
            nCount++;
            enuOutputPointAction = (OutputPointAction)byteData[nCount++];
            nSubAddress = Convert.ToInt32(byteData[nCount++]);
            nZoneNo = Convert.ToInt32(byteData[nCount++]);
            nOutputPatternNo = byteData[nCount++];
            // The options byte sits at index 10 of the received array.
            GetOutputPointOptions((byteData[nCount++]));
            // Indices 11 and 12 are skipped, matching the two zero bytes that GetBytes writes.
            nCount++;
            nCount++;
            // Each string is a length byte and its UTF-8 bytes, as GetBytes writes them.
            strIsoGroup = System.Text.Encoding.UTF8.GetString(byteData, nCount + 1, byteData[nCount]);
            // Moves past the length byte and the text. For example, length 3 at index 13 gives
            // text at 14 to 16 and the next length byte at 17.
            nCount += byteData[nCount] + 1;
            strZoneRefNo = System.Text.Encoding.UTF8.GetString(byteData, nCount + 1, byteData[nCount]);
            nCount += byteData[nCount] + 1;
        }
        /// <summary>
        /// Get Outpoint settings Boot state.
        /// </summary>
        /// <param name="data"></param>
        void GetOutputPointOptions(Byte data)
        {
            BitArray bitOutputPointOptions = new BitArray(new byte[] { data });
            // Bit 0 is cast to IsolationGroup as 0 or 1, so only those two values can come back
            // from a frame.
            enuIsolatedGrp = (IsolationGroup)(Convert.ToInt32(bitOutputPointOptions.Get(0)));
            bSounder = (bitOutputPointOptions.Get(3));
            bCanPulse = (bitOutputPointOptions.Get(4));
            bEvacuate = (bitOutputPointOptions.Get(5));
            bSilence = (bitOutputPointOptions.Get(6));
            bMonitored = (bitOutputPointOptions.Get(7));
        }
        public byte[] GetBytes()
        {
            Byte[] bOutputPointDetails = new byte[100];
            int nCount = 0;

            bOutputPointDetails[nCount++] = Convert.ToByte(0);
            bOutputPointDetails[nCount++] = Convert.ToByte((int)enuOutputPointAction);
            // Convert.ToByte throws OverflowException for values below 0 or above 255, so
            // sub-address, zone and pattern number must each fit in one byte.
            bOutputPointDetails[nCount++] = Convert.ToByte(nSubAddress);
            bOutputPointDetails[nCount++] = Convert.ToByte(nZoneNo);
            bOutputPointDetails[nCount++] = Convert.ToByte(nOutputPatternNo);
            bOutputPointDetails[nCount++] = GetIsolationGroup();
            bOutputPointDetails[nCount++] = Convert.ToByte(0);
            bOutputPointDetails[nCount++] = Convert.ToByte(0);
            Utilities.SetStringtobyte(ref bOutputPointDetails, ref nCount, strIsoGroup);
            Utilities.SetStringtobyte(ref bOutputPointDetails, ref nCount, strZoneRefNo);
            // The result keeps only the bytes written: 8 fixed bytes plus whatever the two
            // SetStringtobyte calls added.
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
            // Bit 0 keeps only whether enuIsolatedGrp is non-zero.
            bitOutputPointOptions.Set(0, Convert.ToBoolean(enuIsolatedGrp));
            bitOutputPointOptions.Set(1, false);
            bitOutputPointOptions.Set(2, false);
            bitOutputPointOptions.Set(3, bSounder);
            bitOutputPointOptions.Set(4, bCanPulse);
            bitOutputPointOptions.Set(5, bEvacuate);
            bitOutputPointOptions.Set(6, bSilence);
            bitOutputPointOptions.Set(7, bMonitored);
            // For example, bCanPulse and bSilence set with no isolation gives 0x50.
            byte byteOutputPointOptions = 0;
            // Bit n of the BitArray becomes 1 << n, so index 0 is the least significant bit.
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
        public OutputPointDetails(String jsonString)
        {
            // Only members named in the JSON are set; the rest keep their default values.
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Convert Object to json string
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strJson = string.Empty;

            // Public fields and properties, Id included, are written to the JSON.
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
    }
}
