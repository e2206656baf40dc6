using DeviceCommunicator.Channel;
using DeviceCommunicator.Response;
using DeviceCommunicator.Communicator;
using Zenrerio.Hydra.ExceptionHandling;

namespace BraneRen.Communicator.ResponseParsers
{
    /// <summary>
    /// Never reports an error: a result that is not an IConnectedDevice gives null with a null
    /// error.
    /// </summary>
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
