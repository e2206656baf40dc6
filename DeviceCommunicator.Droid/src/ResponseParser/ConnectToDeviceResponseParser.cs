/*
 * Turns a connect result into a device: anything implementing IConnectedDevice is returned as is,
 * anything else, including null, gives null, and the error is always null.
 */
using DeviceCommunicator.Communicator;
using DeviceCommunicator.Response;
using Zenrerio.Hydra.ExceptionHandling;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.ResponseParser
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
