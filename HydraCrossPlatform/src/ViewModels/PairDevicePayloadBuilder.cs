/*
 * Builds a dictionary payload that pairs a device with a PIN; only the dictionary form works,
 * while binary and JSON forms throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace HydraCrossPlatform.ViewModels
{
    class PairDevicePayloadBuilder: IPayloadBuilder
    {
        private Dictionary<String, object> mPayload;

        public PairDevicePayloadBuilder(IConnectedDevice device, string pin)
        {
            mPayload = new Dictionary<string, object>();
            // With a null device both entries are skipped, so getPayload returns an empty
            // dictionary rather than null.
            if(device != null)
            {
                mPayload.Add(PayloadBuilder.DEVICE, device);
                // The pin is stored as given, even when null or empty.
                mPayload.Add("DeviceCommunicator.PAIR_KEY", pin);
            }
        }
        public Dictionary<string, object> getPayload()
        {
            return mPayload;
        }

        public byte[] getBinaryPayload()
        {
            throw new NotImplementedException();
        }

        public string getJsonPayload()
        {
            throw new NotImplementedException();
        }
    }
}
