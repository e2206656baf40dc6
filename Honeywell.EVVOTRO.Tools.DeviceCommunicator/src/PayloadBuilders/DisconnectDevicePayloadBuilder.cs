/*
 * Builds the payload for a disconnect request: the device passed in, stored under the
 * PayloadBuilder.DEVICE key. The binary and JSON forms throw NotImplementedException.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.PayloadBuilders
{
    public class DisconnectDevicePayloadBuilder : IPayloadBuilder
    {
        public static readonly string CONNECTED_DEVICE = "BraneRen.Serial.PayloadBuilder.DisconnectDevicePayloadBuilder.CONNECTED_DEVICE";

        private IConnectedDevice mDevice;

        public DisconnectDevicePayloadBuilder(IConnectedDevice device)
        {
            mDevice = device;
        }

        public byte[] getBinaryPayload()
        {
            throw new NotImplementedException();
        }

        public string getJsonPayload()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit interface member that builds a new one-entry dictionary on each call, so edits
        /// don't carry over. A null device is stored as a null value.
        /// </summary>
        Dictionary<string, object> IPayloadBuilder.getPayload()
        {
            return new Dictionary<string, object>()
                {
                    { PayloadBuilder.DEVICE, mDevice }
                };
        }
    }

}
