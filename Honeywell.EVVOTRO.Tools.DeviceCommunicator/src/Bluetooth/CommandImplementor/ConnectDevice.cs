/*
 * Command implementor that takes the device stored in the payload under PayloadBuilder.DEVICE,
 * connects it and returns it. While Connect runs, the device is kept in _device so that
 * CancelCommand can reach it.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth.CommandImplementor
{
    public class ConnectDevice : ICommandImplementor
    {
        /// <summary>
        /// Command name strings. DisconnectDevice declares the same two values.
        /// </summary>
        public static readonly string CONNECT_TO_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.CONNECT_TO_DEVICE";
        public static readonly string DISCONNECT_FROM_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.DISCONNECT_FROM_DEVICE";

        private IConnectedDevice _device;

        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            error = null;
            object obj;
            if (payload.TryGetValue(PayloadBuilder.DEVICE, out obj) 
			&& obj is IConnectedDevice){
                _device = obj as IConnectedDevice;
                // When Connect fails, its own error is replaced by a generic message asking the
                // user to try again.
                if (!_device.Connect(out error))
                {
                    error = new Error();
                    error.Data = new Exception("Device got disconnected!! please try again");
                }
            }
            else
            {
                error = new Error();
                error.Data = new Exception("No device provided for connecting!");
            }
            // The device is returned whether or not Connect succeeded, so callers must check error
            // rather than the result.
            var result= _device;
            // Cleared after each call, so a CancelCommand that comes after the call has returned
            // finds nothing to cancel.
            _device = null;
            return result;
        }

        public void CancelCommand()
		{
			if (_device != null)
			{
				_device.CancelCurrentCommand();
				_device = null;
			}
        }

    }
}
