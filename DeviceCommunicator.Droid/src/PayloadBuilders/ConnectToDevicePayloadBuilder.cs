/*
 * Carries connection filters as a request payload. The constructor copies the given entries into
 * its own dictionary, or leaves it empty when null is passed, and getPayload returns that
 * dictionary itself rather than a copy. Binary and JSON payloads are not supported and throw
 * NotSupportedException.
 */
using DeviceCommunicator.Request;
using System;
using System.Collections.Generic;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.PayloadBuilders
{
    public class ConnectToDevicePayloadBuilder : IPayloadBuilder
    {
        public static readonly string COM_PORT = "BraneRen.Serial.PayloadBuilder.ConnectToDevicePayloadBuilder.COM_PORT";

        private Dictionary<string, object> mFilters;

        public ConnectToDevicePayloadBuilder(Dictionary<string, object> filters)
        {
            mFilters = new Dictionary<string, object>();

            if (filters != null)
            {
                foreach (KeyValuePair<string, object> item in filters)
                {
                    mFilters.Add(item.Key, item.Value);
                }
            }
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
            return mFilters;
        }
    }
}
