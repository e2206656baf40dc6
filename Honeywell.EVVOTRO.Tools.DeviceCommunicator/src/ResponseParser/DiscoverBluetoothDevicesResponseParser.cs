/*
 * Casts a discovery result to a device list. When the result is null or isn't an
 * IList<IConnectedDevice>, it returns null and sets error to an Error whose Data holds an "Unable
 * to fetch devices!" exception. Otherwise error is null.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.ResponseParser
{
    class DiscoverBluetoothDevicesResponseParser : IResponseParser<IList<IConnectedDevice>>
    {
        public IList<IConnectedDevice> parseResponse(object result, out Error error)
        {
            error = null;
            if (result != null && result is IList<IConnectedDevice>)
            {
                return result as IList<IConnectedDevice>;
            }
            else
            {
                error = new Error();
                error.Data = new Exception("Unable to fetch devices!");
                return null;
            }
        }
    }
}
