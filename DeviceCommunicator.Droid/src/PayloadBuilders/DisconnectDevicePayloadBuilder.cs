/*
 * Wraps a connected device as a disconnect request payload. Each getPayload call builds a new
 * dictionary holding the device, which may be null, under PayloadBuilder.DEVICE; the binary and
 * JSON forms throw NotSupportedException.
 */
using DeviceCommunicator.Communicator;
using DeviceCommunicator.Request;
using System;
using System.Collections.Generic;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.PayloadBuilders
{
    public class DisconnectDevicePayloadBuilder : IPayloadBuilder
    {
        /// <summary>
        /// The payload is keyed by PayloadBuilder.DEVICE, not by this constant.
        /// </summary>
        public static readonly string CONNECTED_DEVICE = "BraneRen.Serial.PayloadBuilder.DisconnectDevicePayloadBuilder.CONNECTED_DEVICE";

        private IConnectedDevice mDevice;

        public DisconnectDevicePayloadBuilder(IConnectedDevice device)
        {
            mDevice = device;
        }

        public byte[] getBinaryPayload()
        {
            throw new NotSupportedException();
        }

        public string getJsonPayload()
        {
            throw new NotSupportedException();
        }

        Dictionary<string, object> IPayloadBuilder.getPayload()
        {
            Dictionary<string, object> payload = new Dictionary<string, object>();
            payload.Add(PayloadBuilder.DEVICE, mDevice);

            return payload;
        }
    }
}
