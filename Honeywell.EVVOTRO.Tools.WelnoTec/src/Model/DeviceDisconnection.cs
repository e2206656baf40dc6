/*
 * Payload builder for a disconnect request that carries no data: the binary payload is null, and
 * the JSON and dictionary forms throw NotSupportedException.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DeviceDisconnection : IPayloadBuilder
    {
        public static readonly string COM_PORT = "ZenrerioPCL.Model.COM_PORT";
        public string ComPort { get; private set; }

        public DeviceDisconnection()
        {
        }

        public byte[] getBinaryPayload()
        {
            return null;
        }

        public string getJsonPayload()
        {
            throw new NotSupportedException();
        }

        public Dictionary<string, object> getPayload()
        {
            throw new NotSupportedException();
        }
    }
}
