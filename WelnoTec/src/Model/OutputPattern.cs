using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections;

namespace WelnoTec.Model
{
    /// <summary>
    /// Output pattern record. The zone modes are packed two per byte, so an odd nNoofZones takes
    /// a last byte of its own.
    /// </summary>
    public class OutputPattern
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int nPatternNo { get; set; }
        [Indexed]
        public int DelayTime { get; set; }
        public int nStartZone { get; set; }
        [Indexed]
        public int nNoofZones { get; set; }
        public PatternMode PatternZoneMode;

        public OutputPattern() { }

        public OutputPattern(Byte[] dataByte)
        {
            // Parsing starts at index 4, past what appears to be a message header; GetBytes writes
            // no header.
            int nCount = 4;

            nPatternNo = Convert.ToInt32(dataByte[nCount++]);
            // The arguments are evaluated left to right, so byte 5 is passed as the LSB and byte 6
            // as the MSB. GetBytes writes the MSB first.
            DelayTime = Utilities.CombineLSBandMSB(dataByte[nCount++], dataByte[nCount++]);
            nStartZone = Convert.ToInt32(dataByte[nCount++]);
            nNoofZones = Convert.ToInt32(dataByte[nCount++]);
            for (int nZone = 0; nZone < ((nNoofZones + 1) / 2); nZone++)
            {
                GetOutputZonalOperation(dataByte[nCount++]);
            }

        }
        void GetOutputZonalOperation(Byte data)
        {
            // The zone mode read from the received byte is stored in PatternZoneMode.
            BitArray bitOutputZonalOperation = new BitArray(new byte[] { data });

            PatternMode enmPatternModeX = (PatternMode)Utilities.extract<byte>(data, 0, 3);
            PatternMode enmPatternModeY = (PatternMode)Utilities.extract<byte>(data, 4, 7);
            PatternZoneMode = enmPatternModeX;
        }
        public byte[] GetBytes()
        {
            Byte[] bOutputPattern = new byte[100];
            int nCount = 0;

            bOutputPattern[nCount++] = Convert.ToByte(nPatternNo);
            bOutputPattern[nCount++] = Utilities.GetMSB(DelayTime);
            bOutputPattern[nCount++] = Utilities.GetLSB(DelayTime);
            bOutputPattern[nCount++] = Convert.ToByte(nStartZone);
            bOutputPattern[nCount++] = Convert.ToByte(nNoofZones);
            // Every zone byte repeats the same PatternZoneMode in bits 0 to 2 and 4 to 6. For
            // example, 10 zones give 5 identical bytes.
            for (int nZone = 0; nZone < ((nNoofZones + 1) / 2); nZone++)
            {
                bOutputPattern[nCount++] = GetZonalOperation();
            }

            Array.Resize(ref bOutputPattern, nCount);
            return bOutputPattern;
        }
        /// <summary>
        /// Prepare Output Point settings byte .
        /// </summary>
        /// <returns></returns>
        private byte GetZonalOperation()
        {
            byte data = 0;
            data = Convert.ToByte(Utilities.Insert<PatternMode>(data, PatternZoneMode, 0, 2));
            data = Convert.ToByte(Utilities.Insert<PatternMode>(data, PatternZoneMode, 4, 6));
            return data;
        }

        /// <summary>
        /// Need this constructor to convert JSON to object
        /// </summary>
        /// <param name="jsonString"></param>
        public OutputPattern(String jsonString)
        {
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
    }
}
