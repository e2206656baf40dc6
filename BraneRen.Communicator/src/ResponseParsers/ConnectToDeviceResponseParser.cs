/*
 * Passes the command result through as the connected device when it implements IConnectedDevice.
 * Any other result, including null, returns null while error stays null, so callers see success
 * with no device.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace BraneRen.Communicator.ResponseParsers
{
    public class ConnectToDeviceResponseParser : IResponseParser<IConnectedDevice>
    {
        public IConnectedDevice parseResponse(object result, out Error error)
        {
            IConnectedDevice connectedDevice = null;
            if (result is IConnectedDevice)
            {
                connectedDevice = (IConnectedDevice)result;
            }
            error = null;
            return connectedDevice;
        }
    }
}
