using DeviceCommunicator.Request;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    /// <summary>
    /// Discovery request that works only through key-value pairs; the binary and JSON forms throw.
    /// </summary>
    public class DeviceDiscovery : IPayloadBuilder
    {
        /// <summary>
        /// The paramaters used for sending discovery request 
        /// </summary>
        public Dictionary<string, object> parameters { get; private set; }

        /// <summary>
        /// The PID for com port type device to identify the device 
        /// </summary>
        public string dXC_PID { get; set; }

        /// <summary>
        /// The VID for com port type device to identify the device 
        /// </summary>
        public string dXC_VID { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dXC_PID"></param>
        /// <param name="dXC_VID"></param>
        public DeviceDiscovery(string dXC_PID, string dXC_VID)
        {
            this.dXC_PID = dXC_PID;
            this.dXC_VID = dXC_VID;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameters"></param>
        public DeviceDiscovery(Dictionary<string, object> parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// To return the binary byte data for the request
        /// </summary>
        /// <returns></returns>
        public byte[] getBinaryPayload()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// To get the json string request
        /// </summary>
        /// <returns></returns>
        public string getJsonPayload()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// To return the key value pairs for the request
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> getPayload()
        {
            // When the dictionary constructor was used, its parameters are returned as they are;
            // otherwise a local dictionary is built from the PID and VID.
            if (this.parameters != null)
                return this.parameters;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("DXC_PID_KEY", dXC_PID);
            parameters.Add("DXC_VID_KEY", dXC_VID);
            return parameters;
        }
    }
}
