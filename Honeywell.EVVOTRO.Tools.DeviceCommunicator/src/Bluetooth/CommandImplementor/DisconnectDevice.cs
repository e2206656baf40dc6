/*
 * Command implementor that disconnects the ConnectedDevice stored in the payload under
 * PayloadBuilder.DEVICE and returns it. Any error from Disconnect is passed back unchanged.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace  Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth.CommandImplementor
{
    public class DisconnectDevice : ICommandImplementor
    {
        public static readonly string CONNECT_TO_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.CONNECT_TO_DEVICE";
        public static readonly string DISCONNECT_FROM_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.DISCONNECT_FROM_DEVICE";

        private ConnectedDevice device;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            error = null;
            object obj;
            // Requires the ConnectedDevice class, not just IConnectedDevice. Any other object, or
            // a missing key, gets the "No device provided" error.
            if (payload.TryGetValue(PayloadBuilder.DEVICE, out obj) 
			&& obj is ConnectedDevice){
                device = obj as ConnectedDevice;
                device.Disconnect(out error);
            }
            else
            {
                error = new Error();
                error.Data = new Exception("No device provided for disconnecting!");
            }
            // Unlike ConnectDevice, the field is not cleared after the call, so it keeps the last
            // device until CancelCommand runs.
            return device;
        }

        public void CancelCommand()
		{
			if (device != null)
			{
				device.CancelCurrentCommand();
				device = null;
			}
        }

    }
}
