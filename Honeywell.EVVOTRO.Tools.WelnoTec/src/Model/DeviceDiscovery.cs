/*
 * Payload builder for device discovery that supports only the dictionary form; binary and JSON
 * payloads throw NotSupportedException. It either passes through a caller-supplied parameter
 * dictionary or builds one from the dXC_PID and dXC_VID values.
 */
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;


namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DeviceDiscovery : IPayloadBuilder
    {
        public Dictionary<string, object> parameters { get; private set; }
        public string dXC_PID { get; set; }
        public string dXC_VID { get; set; }
        public DeviceDiscovery(string dXC_PID, string dXC_VID)
        {

            this.dXC_PID = dXC_PID;
            this.dXC_VID = dXC_VID;
        }
        /// <summary>
        /// getPayload then returns these parameters as they are.
        /// </summary>
        public DeviceDiscovery(Dictionary<string, object> parameters)
        {
            this.parameters = parameters;
        }
        public byte[] getBinaryPayload()
        {
            throw new System.NotSupportedException();
        }

        public string getJsonPayload()
        {
            throw new System.NotSupportedException();
        }

        public Dictionary<string, System.Object> getPayload()
        {
            // A non-null dictionary from the second constructor wins. Otherwise a new one is built
            // on each call with keys DXC_PID_KEY and DXC_VID_KEY, whose values are null if the
            // first constructor received nulls.
            return parameters ?? new Dictionary<string, System.Object>() { { "DXC_PID_KEY", dXC_PID },
                { "DXC_VID_KEY", dXC_VID } };
        }
    }
}
