/*
 * Converts panel network settings between the panel's byte layout, JSON and a SQLite row keyed by
 * Id. The byte constructor reads the panel number, a length-prefixed text and an options byte
 * whose bit 0 becomes bLinear. GetBytes writes the same three parts back in the same order, and
 * getBinaryPayload returns that result. GetJsonString and the string constructor round-trip
 * through Json.NET instead, while getPayload throws NotSupportedException.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using DeviceCommunicator.Utils.CommandCodes;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class NetworkSettings : IPayloadBuilder
    {
        NotePart enumNotePart;
        [AutoIncrement, PrimaryKey]
        public int Id { get; set; }
        [Indexed]
        public int nPanelNo { get; set; }
        public string strPanelText { get; set; }
        public Boolean bLinear { get; set; }


        /// <summary>
        /// Byte 0 is the panel number and byte 1 the text length n, followed by n text bytes and
        /// then one options byte, so the array needs at least n + 3 bytes.
        /// </summary>
        public NetworkSettings(Byte[] dataByte)
        {
            int nCount = 0;

            nPanelNo = Convert.ToInt32(dataByte[nCount++]);
            int nLength = Convert.ToInt32(dataByte[nCount++]);
            // With a length byte of 0 the loop never runs and strPanelText stays null, since it
            // starts unset.
            for (int nPanelText = 0; nPanelText < nLength; nPanelText++)
            {
                // Each byte is appended as its character, so byte 65 adds "A".
                strPanelText += Convert.ToChar(dataByte[nCount++]);
            }
            // The byte after the text carries the option bits.
            GetNetworksettings(dataByte[nCount++]);
        }
        /// <summary>
        /// Get Network settings Boot state.
        /// </summary>
        /// <param name="data"></param>
        void GetNetworksettings(Byte data)
        {
            // BitArray maps the byte's least significant bit to index 0, so 0x01 and 0x03 both set
            // bLinear and 0x02 clears it; the other seven bits are dropped.
            BitArray bitOutputPointOptions = new BitArray(new byte[] { data });
            bLinear = Convert.ToBoolean(bitOutputPointOptions.Get(0));
        }
        /// <summary>
        /// Writes the panel number, then the text through SetStringtobyte, then the options byte,
        /// matching the order the byte constructor reads.
        /// </summary>
        public byte[] GetBytes()
        {
            Byte[] bOutputPointDetails = new byte[100];
            int nCount = 0;

            bOutputPointDetails[nCount++] = Convert.ToByte(nPanelNo);
            Utilities.SetStringtobyte(ref bOutputPointDetails, ref nCount, strPanelText);
            bOutputPointDetails[nCount++] = GetNetworksettings();

            Array.Resize(ref bOutputPointDetails, nCount);
            return bOutputPointDetails;
        }
        /// <summary>
        /// Prepare Network settings byte .
        /// </summary>
        /// <returns></returns>
        private byte GetNetworksettings()
        {
            // Only bit 0 carries data; bits 1 to 7 are written as zero, so the result is 1 when
            // bLinear is true and 0 otherwise.
            BitArray bitOutputPointOptions = new BitArray(8);

            bitOutputPointOptions.Set(0, bLinear);
            bitOutputPointOptions.Set(1, false);
            bitOutputPointOptions.Set(2, false);
            bitOutputPointOptions.Set(3, false);
            bitOutputPointOptions.Set(4, false);
            bitOutputPointOptions.Set(5, false);
            bitOutputPointOptions.Set(6, false);
            bitOutputPointOptions.Set(7, false);


            byte byteOutputPointOptions = 0;
            // Index i of the array becomes bit i of the byte, the same order BitArray used when
            // reading, so bLinear round-trips.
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
        public NetworkSettings(String jsonString)
        {
            // Json.NET sets the properties present in the JSON and leaves the others at their
            // defaults.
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
