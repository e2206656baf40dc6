/*
 * Turns a raw device discovery result into a list of connected devices by casting it, and never
 * reports an error.
 */
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using BraneRen.Communicator;

namespace HydraCrossPlatform.ViewModels
{
    class DeviceDiscoveryResponseParser : IResponseParser<IList<IConnectedDevice>>
    {
        public IList<IConnectedDevice> parseResponse(object result, out Error error)
        {
            error = null;
            // The as-cast yields null instead of throwing when the result is not an
            // IList<IConnectedDevice>, and error still stays null.
            return result as IList<IConnectedDevice>;
        }
    }
}
