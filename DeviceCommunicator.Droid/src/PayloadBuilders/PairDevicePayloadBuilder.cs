/*
 * Builds a pairing request payload holding the device under PayloadBuilder.DEVICE and the pin
 * under a fixed pair-key string. The constructor rejects a null device with ArgumentNullException
 * but accepts a null pin. getPayload returns the same stored dictionary on every call, and the
 * binary and JSON forms throw.
 */
using DeviceCommunicator.Communicator;
using DeviceCommunicator.Request;
using System;
using System.Collections.Generic;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.PayloadBuilders
{
    public class PairDevicePayloadBuilder : IPayloadBuilder
    {
        private Dictionary<string, object> mPayload;

        public PairDevicePayloadBuilder(IConnectedDevice device, string pin)
        {
            mPayload = new Dictionary<string, object>();

            if (device == null)
                throw new ArgumentNullException("device", "Device is required for pairing!");

            mPayload.Add(PayloadBuilder.DEVICE, device);
            mPayload.Add("DeviceCommunicator.PAIR_KEY", pin);
        }

        public byte[] getBinaryPayload()
        {
            throw new System.NotSupportedException();
        }

        public string getJsonPayload()
        {
            throw new System.NotSupportedException();
        }


        Dictionary<string, object> IPayloadBuilder.getPayload()
        {
            return mPayload;
        }
    }
}
