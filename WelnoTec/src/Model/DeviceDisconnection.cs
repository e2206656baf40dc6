using System;
using System.Collections.Generic;
using DeviceCommunicator.Request;

namespace WelnoTec.Model
{
    /// <summary>
    /// Disconnect request with no binary payload; the other payload forms throw.
    /// </summary>
    public class DeviceDisconnection : IPayloadBuilder
    {
        public static readonly string COM_PORT = "ZenrerioPCL.Model.COM_PORT";

        /// <summary>
        /// Port Number
        /// </summary>
        public string ComPort { get; private set; }

        /// <summary>
        /// Construtor
        /// </summary> 
        public DeviceDisconnection()
        {
        }

        /// <summary>
        /// To return the binary byte data for the request
        /// </summary>
        /// <returns></returns>
        public byte[] getBinaryPayload()
        {
            // Callers receive null rather than an empty array.
            return null;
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
            throw new NotSupportedException();
        }
    }
}
