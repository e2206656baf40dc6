/*
 * Builds the payload for a pair request, with the device under PayloadBuilder.DEVICE and the pin
 * under Constants.PAIR_KEY. The device is required; the pin may be null. The binary and JSON forms
 * throw NotImplementedException.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.PayloadBuilders
{
    public class PairDevicePayloadBuilder : IPayloadBuilder
    {
        private Dictionary<string, object> mPayload;

        public PairDevicePayloadBuilder(IConnectedDevice device, string pin)
        {
           mPayload = new Dictionary<string, object>();

            // Checked right after the empty dictionary is created and before any entry is added,
            // so construction fails without a device.
            if (device == null)
            {
                throw new ArgumentNullException("device", "Device is required for pairing!");
            }

            mPayload.Add(PayloadBuilder.DEVICE, device);
            mPayload.Add(Constants.PAIR_KEY, pin);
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
        /// Explicit interface member returning the same dictionary on every call, so a caller's
        /// edits show up in later calls.
        /// </summary>
        Dictionary<string, object> IPayloadBuilder.getPayload()
        {
            return mPayload;
        }
    }

}
