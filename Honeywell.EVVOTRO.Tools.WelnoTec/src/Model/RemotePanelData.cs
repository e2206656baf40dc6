using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

using System;
using SQLite;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Remote panel payload: element number, panel number, text length, then the text.
    /// </summary>
    public class RemotePanelData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Number to be sent in Each Msg
        /// </summary>
        [Indexed]
        public int nDataEleNo { get; set; }
        /// <summary>
        /// Panel No for Populate in LCD
        /// </summary>
        [Indexed]
        public int nPanelNo { get; set; }
        /// <summary>
        /// Panel Text for Populate in LCD
        /// </summary>
        public string strPanelTxt { get; set; }

        #region Constructor
        /// <summary>
        /// Create RemotePanelData Details by deserializing the message from Panel
        /// </summary>
        /// <param name="dataByte">message from panel</param>
        public RemotePanelData(byte[] dataByte)
        {
            // Expects at least three bytes plus the text length, or reading throws.
            int i = 0;
            //load Element Number
            nDataEleNo = Convert.ToInt32(dataByte[i++]);

            //load Panel Number
            nPanelNo = Convert.ToInt32(dataByte[i++]);
            //Get length of the string
            int iPanlTxtLen = Convert.ToInt32(dataByte[i++]);

            // strPanelTxt stays empty when the length byte is 0.
            strPanelTxt = string.Empty;
            for (int j = 0; j < iPanlTxtLen; j++)
            {
                //convert to character and append to panel text
                strPanelTxt += Convert.ToString(Convert.ToChar(dataByte[i++]));
            }
        }
        #endregion Constructor

        #region Public Method

        /// <summary>
        /// Serializes the RemotePanelData setting values to message [byte[]] to send to panel
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            byte[] dataBytes = new byte[100];
            int index = 0;
            //Data Element number
            dataBytes[index++] = Convert.ToByte(nDataEleNo);

            //Panel number
            dataBytes[index++] = Convert.ToByte(nPanelNo);

            //The Number of characters for the text to fill the entire space (0-[buffersize])
            dataBytes[index++] = Convert.ToByte(strPanelTxt.Length);

            // A null strPanelTxt throws on the Length call above before this line is reached.
            Utilities.SetStringtobyte(ref dataBytes, ref index, strPanelTxt);

            //Resize the array
            Array.Resize(ref dataBytes, index);
            return dataBytes;
        }

        #endregion Public Method

        /// <summary>
        /// Populates this instance from JSON by matching property names.
        /// </summary>
        public RemotePanelData(string jsonString)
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
