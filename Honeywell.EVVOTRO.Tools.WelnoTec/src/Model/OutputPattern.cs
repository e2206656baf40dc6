using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using SQLite;
using System.Collections;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Output pattern payload; incoming messages carry a 4-byte header before the pattern number.
    /// </summary>
    public class OutputPattern
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Output pattern number
        /// </summary>
        [Indexed]
        public int nPatternNo { get; set; }
        /// <summary>
        /// Delay time
        /// </summary>
        [Indexed]
        public int DelayTime { get; set; }
        /// <summary>
        /// Output pattern start zone
        /// </summary>
        public int nStartZone { get; set; }
        /// <summary>
        /// Number of Output pattern zone
        /// </summary>
        [Indexed]
        public int nNoofZones { get; set; }

        public PatternMode PatternZoneMode { get; set; }

        public OutputPattern()
        {

        }
        #region Constructor
        /// <summary>
        /// Create Pattern Details by deserializing the message from Panel
        /// </summary>
        /// <param name="dataByte">message from panel</param>
        public OutputPattern(byte[] dataByte)
        {
            //start after 0x00000004 bytes
            int i = 4;

            //get output pattern number
            nPatternNo = Convert.ToInt32(dataByte[i++]);

            //get force delay time
            DelayTime = Utilities.CombineLSBandMSB(dataByte[i++], dataByte[i++]);

            //get start zone
            nStartZone = Convert.ToInt32(dataByte[i++]);

            //get number of zones
            nNoofZones = Convert.ToInt32(dataByte[i++]);

            // Two zones share a byte, so an odd zone count takes a last byte of its own; 5 zones
            // read 3 bytes.
            for (int nPatternOffset = 0; nPatternOffset < (nNoofZones + 1) / 2; nPatternOffset++)
            {
                GetOutputZonalOperation(dataByte[i++]);
            }
        }

        #endregion Constructor

        #region Private Method

        /// <summary>
        /// Deserialize the Zonal Opeartion
        /// </summary>
        /// <param name="data"></param>
        private void GetOutputZonalOperation(byte data)
        {
            BitArray bitArray = new BitArray(new byte[] { data });
            // The zone mode read from the received byte is stored in PatternZoneMode.
            PatternMode PatternModeFirstZone = (PatternMode)Utilities.extract<byte>(data, 0, 3);
            PatternMode PatternModeSecondZone = (PatternMode)Utilities.extract<byte>(data, 4, 7);
            PatternZoneMode = PatternModeFirstZone;
        }

        #endregion Private Method

        #region Public Method

        /// <summary>
        /// Serializes the Output Pattern setting values to message [byte[]] to send to panel
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            byte[] dataBytes = new byte[100];
            int index = 0;

            dataBytes[index++] = Convert.ToByte(nPatternNo);

            dataBytes[index++] = Utilities.GetMSB(DelayTime);

            dataBytes[index++] = Utilities.GetLSB(DelayTime);
            dataBytes[index++] = Convert.ToByte(nStartZone);
            dataBytes[index++] = Convert.ToByte(nNoofZones);

            // Writes the same PatternZoneMode into both nibbles of each zone byte.
            for (int n = 0; n < (nNoofZones + 1) / 2; n++)
            {
                dataBytes[index++] = GetZonalOperation();
            }

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        /// <summary>
        /// Serialize the Zonal Opeartion
        /// </summary>
        /// <returns></returns>
        private byte GetZonalOperation()
        {
            // Puts the mode in bits 0 to 2 and again in bits 4 to 6 of one byte.
            return Convert.ToByte(Utilities.Insert<PatternMode>(Convert.ToByte(Utilities.Insert<PatternMode>((byte)0x00, PatternZoneMode, 0, 2)), PatternZoneMode, 4, 6));
        }
        #endregion Public Method
        /// <summary>
        /// Populates this instance from JSON by matching property names.
        /// </summary>
        public OutputPattern(string jsonString)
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
    }
}
