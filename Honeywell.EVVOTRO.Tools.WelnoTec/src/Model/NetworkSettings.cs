using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

using System;
using System.Collections.Generic;
using SQLite;
using System.Collections;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Network settings payload: panel number, length-prefixed panel text, then one option byte
    /// whose bit 0 is the linear flag.
    /// </summary>
    public class NetworkSettings : IPayloadBuilder
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Panel number in Network
        /// </summary>
        [Indexed]
        public int nPanelNo { get; set; }
        /// <summary>
        /// Panel Text
        /// </summary>
        public string strPanelText { get; set; }

        /// <summary>
        /// Linear Network / Star Network
        /// </summary>
        public bool bLinear { get; set; }
        #region Constructor

        /// <summary>
        /// Creates Network settings by deserializing the message from Panel
        /// </summary>
        /// <param name="dataByte">message from panel</param>
        public NetworkSettings(byte[] dataByte)
        {
            // The text is read as length byte plus one character per byte, so byte values map
            // straight to chars 0 to 255.
            int i = 0;

            //load Panel Number
            nPanelNo = Convert.ToInt32(dataByte[i++]);

            //Get length of the string
            int iPanleStringLen = Convert.ToInt32(dataByte[i++]);
            // strPanelText starts as null and stays null when the length byte is 0.
            for (int j = 0; j < iPanleStringLen; j++)
            {
                //convert to character and append to panel text
                strPanelText += Convert.ToString(Convert.ToChar(dataByte[i++]));
            }
            //Get Network options
            GetNetworksettings(dataByte[i++]);
        }
        #endregion Constructor

        #region Private Method

        /// <summary>
        /// Deserialize the Network options
        /// </summary>
        /// <param name="data"></param>
        private void GetNetworksettings(byte data)
        {
            // BitArray of one byte puts the least significant bit at index 0, so 0x01 sets
            // bLinear.
            BitArray bitArray = new BitArray(new byte[] { data });
            bLinear = Convert.ToBoolean(bitArray.Get(0));

        }
        #endregion Private Method

        #region Public Method

        /// <summary>
        /// Serializes the Network settings setting values to message [byte[]] to send to panel
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // Panel number, text and option byte must fit in 100 bytes or the writes overflow the
            // buffer.
            byte[] dataBytes = new byte[100];
            int index = 0;
            //Panel number
            dataBytes[index++] = Convert.ToByte(nPanelNo);

            //Panel text
            Utilities.SetStringtobyte(ref dataBytes, ref index, strPanelText);

            //Network option
            dataBytes[index++] = GetNetworksettings();

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        /// <summary>
        /// Serialize the Network Settings option
        /// </summary>
        /// <returns></returns>
        private byte GetNetworksettings()
        {
            // Only bit 0 carries data; bits 1 to 7 are always sent as zero, so true gives 0x01 and
            // false gives 0x00.
            BitArray bitArray = new BitArray(8);
            //Linear
            bitArray.Set(0, bLinear);
            //Star
            bitArray.Set(1, false);
            bitArray.Set(2, false);
            bitArray.Set(3, false);
            bitArray.Set(4, false);
            bitArray.Set(5, false);
            bitArray.Set(6, false);
            bitArray.Set(7, false);
            byte value = 0;
            // Packs bit i into value with weight 1 << i, the same bit order the reader uses.
            for (int i = 0; i != 8; ++i)
            {
                if (bitArray[i])
                {
                    value |= (byte)(1 << i);
                }
            }
            return value;
        }

        #endregion Public Method

        /// <summary>
        /// Populates this instance from JSON by matching property names.
        /// </summary>
        public NetworkSettings(string jsonString)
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

        /// <summary>
        /// Always throws; use the binary or JSON payload instead.
        /// </summary>
        public Dictionary<string, object> getPayload()
        {
            throw new NotImplementedException();
        }
    }
}
