/*
 * A base payload builder that holds the target device and returns it under the DEVICE key. All
 * three payload methods are virtual so subclasses can replace them. The binary and JSON forms
 * throw NotImplementedException here.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request
{
    public class PayloadBuilder : IPayloadBuilder
    {
        public static readonly string DEVICE = "DeviceCommunication.Request.PayloadBuilder.DEVICE";
        public static readonly string REQUEST_DATA = "DeviceCommunication.Request.PayloadBuilder.REQUEST_DATA";

        public IConnectedDevice Device { get; private set; }

        public PayloadBuilder(IConnectedDevice device)
        {
            Device = device;
        }

        public virtual Dictionary<string,object> getPayload()
        {
            // Builds a new one-entry dictionary on each call, so callers can change it without
            // affecting later calls.
            return new Dictionary<string, object>()
            {
                { DEVICE, Device }
            };
        }

        public virtual byte[] getBinaryPayload()
        {
            throw new NotImplementedException();
        }

        public virtual string getJsonPayload()
        {
            throw new NotImplementedException();
        }


    }


}
