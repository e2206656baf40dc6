/*
 * Carries a remote panel's data element number, panel number and text as a SQLite row, a binary
 * record or JSON. The byte constructor reads two number bytes, a length byte and that many text
 * bytes. GetBytes writes the numbers and the length and then hands the text to SetStringtobyte.
 * The string constructor and GetJsonString round-trip through Json.NET, and the payload methods
 * delegate to them.
 */
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System;

namespace WelnoTec.Model
{
    public class RemotePanelData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public int nDataEleNo { get; set; }
        [Indexed]
        public int nPanelNo { get; set; }
        public String strPanelTxt { get; set; }

        /// <summary>
        /// For example, bytes 2, 5, 2 followed by two text bytes give nDataEleNo 2, nPanelNo 5 and
        /// a two-character text; the array needs at least length + 3 bytes.
        /// </summary>
        public RemotePanelData(byte[] dataByte)
        {
            int nCount = 0;

            nDataEleNo = Convert.ToInt32(dataByte[nCount++]);
            nPanelNo = Convert.ToInt32(dataByte[nCount++]);
            int nLength = Convert.ToInt32(dataByte[nCount++]);
            // Starting from empty means a length byte of 0 yields an empty string rather than
            // null.
            strPanelTxt = String.Empty;
            for (int nPanelText = 0; nPanelText < nLength; nPanelText++)
            {
                // Each byte is appended as one character of the panel text.
                strPanelTxt += Convert.ToChar(dataByte[nCount++]);
            }
        }
        /// <summary>
        /// Writes nDataEleNo, nPanelNo and the text length, then passes the text to SetStringtobyte
        /// to append it.
        /// </summary>
        public byte[] GetBytes()
        {
            Byte[] bGetAllDevices = new byte[100];
            int nCount = 0;

            bGetAllDevices[nCount++] = Convert.ToByte(nDataEleNo);
            bGetAllDevices[nCount++] = Convert.ToByte(nPanelNo);
            // A text longer than 255 characters makes Convert.ToByte throw OverflowException, and
            // a null text throws before any bytes are added.
            bGetAllDevices[nCount++] = Convert.ToByte(strPanelTxt.Length);
            Utilities.SetStringtobyte(ref bGetAllDevices, ref nCount, strPanelTxt);

            Array.Resize(ref bGetAllDevices, nCount);
            return bGetAllDevices;
        }
        /// <summary>
        /// Need this constructor to convert JSON to object
        /// </summary>
        /// <param name="jsonString"></param>
        public RemotePanelData(String jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Convert Object to json string
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strJson = String.Empty;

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
