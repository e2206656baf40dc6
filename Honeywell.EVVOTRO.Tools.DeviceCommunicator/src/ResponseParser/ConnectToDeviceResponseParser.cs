/*
 * Turns a connect result into an IConnectedDevice. Anything else, including null, yields null. The
 * error is always set to null, so a failure shows only as a null device.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.ResponseParser
{
    public class ConnectToDeviceResponseParser : IResponseParser<IConnectedDevice>
    {


        public IConnectedDevice parseResponse(object result, out Error error)
        {
            IConnectedDevice device = null;
            if (result is IConnectedDevice)
            {
                device = (IConnectedDevice)result;
            }
            error = null;
            return device;



        }
    }

}
