/*
 * Packs a connected device and raw request bytes into a dictionary payload keyed by the DEVICE and
 * REQUEST_DATA strings, which consumers use to read the two values back.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using System;
using System.Collections.Generic;

namespace BraneRen.Communicator.PayloadBuilders
{
    public class GetEventsPayloadBuilder : IPayloadBuilder
    {
        public static readonly string DEVICE = "BraneRen.Serial.PayloadBuilder.GetEventsPayloadBuilder.DEVICE";

        public static readonly string REQUEST_DATA = "BraneRen.Serial.PayloadBuilder.GetEventsPayloadBuilder.REQUEST_DATA";

        private IConnectedDevice mDevice;

        private Byte[] mRequestData;

        public GetEventsPayloadBuilder(IConnectedDevice device, Byte[] requestData)
        {
            this.mDevice = device;
            this.mRequestData = requestData;
        }

        public Byte[] getBinaryPayload()
        {
            throw new NotImplementedException();
        }

        public string getJsonPayload()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This is an explicit interface implementation, so the method can be reached only through
        /// an IPayloadBuilder reference. A new dictionary is built on each call, so Add never meets
        /// a duplicate key, and a null device or null data are stored as null values.
        /// </summary>
        Dictionary<string, Object> Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IPayloadBuilder.getPayload()
        {
            Dictionary<string, Object> dictonary = new Dictionary<string, Object>();

            dictonary.Add(DEVICE, this.mDevice);

            dictonary.Add(REQUEST_DATA, this.mRequestData);

            return dictonary;
        }
    }
}
