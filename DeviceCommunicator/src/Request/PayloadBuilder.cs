/*
 * Base payload builder that holds the target device and puts it into a dictionary payload under
 * the DEVICE key. Subclasses can override the virtual methods to add entries or to give other
 * forms.
 */
using System.Collections.Generic;
using DeviceCommunicator.Communicator;
using DeviceCommunicator.Request;

/*
 * Contains payloads that are being used.
 */
namespace DeviceCommunicator.Request
{
    public class PayloadBuilder : IPayloadBuilder
    {
        /// <summary>
        /// Dictionary key that getPayload uses for Device.
        /// </summary>
        public static readonly string DEVICE = "DeviceCommunication.Request.PayloadBuilder.DEVICE";
        public static readonly string REQUEST_DATA = "DeviceCommunication.Request.PayloadBuilder.REQUEST_DATA";
        /*
         * DEVICE, the device to whom the packats need to be sent to
         */
        public IConnectedDevice Device { get; private set; }

        public PayloadBuilder(IConnectedDevice device)
        {
            Device = device;
        }

        public virtual Dictionary<string, object> getPayload()
        {
            // A new dictionary is built on every call, so a caller can add entries without
            // affecting later payloads. A null Device is stored as a null value.
            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload.Add(DEVICE, Device);
            return payload;
        }

        public virtual byte[] getBinaryPayload()
        {
            throw new System.NotImplementedException();
        }

        public virtual string getJsonPayload()
        {
            throw new System.NotImplementedException();
        }
    }
}
