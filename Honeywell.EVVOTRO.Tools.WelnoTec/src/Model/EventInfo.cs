using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// The model represents the EventInfo Database property, which will be send across to the
    ///     panel as payload.
    /// </summary>
    public class EventInfo : IPayloadBuilder
    {
        #region Public Properties

        /// <summary>
        /// Identifier for the Event
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// The part number of the Event.
        /// </summary>
        [Indexed]
        public int nPartNo { get; set; }
        public string strLogic { get; set; }

        /// <summary>
        /// The panel number of the Eventinfo.
        /// </summary>
        [Indexed]
        public int nPanelNo { get; set; }

        /// <summary>
        /// The loop number of the Eventinfo.
        /// </summary>
        [Indexed]
        public int nLoopNo { get; set; }

        /// <summary>
        /// The device number of the Eventinfo.
        /// </summary>
        [Indexed]
        public int nDeviceNo { get; set; }

        /// <summary>
        /// The sub address of the Eventinfo.
        /// </summary>
        [Indexed]
        public int nSubAddress { get; set; }

        #endregion

        /// <summary>
        /// The intended Constructor that will be used to initialise the object.
        /// </summary>
        /// <param name="data">The Eventinfo data.</param>
        public EventInfo(byte[] data)
        {
        }
        /// <summary>
        /// Builds a six-byte payload in the order part, logic, panel, loop, device, sub address;
        /// the array is trimmed to exactly that length.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] payLoad = new byte[100];
            int i = 0;
            // Convert.ToByte throws OverflowException for any int outside 0 to 255.
            payLoad[i++] = Convert.ToByte(nPartNo);
            // Convert.ToByte on a string parses it as a decimal number. A null string gives 0,
            // text that is not a number throws FormatException, and numbers above 255 throw
            // OverflowException.
            payLoad[i++] = Convert.ToByte(strLogic);
            payLoad[i++] = Convert.ToByte(nPanelNo);
            payLoad[i++] = Convert.ToByte(nLoopNo);
            payLoad[i++] = Convert.ToByte(nDeviceNo);
            payLoad[i++] = Convert.ToByte(nSubAddress);
            Array.Resize(ref payLoad, i);
            return payLoad;
        }
        public EventInfo(string jsonString)
        {
            // Values from the JSON overwrite the matching properties; any property missing from
            // the JSON keeps its default.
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
            return null;
        }
    }
}
