/*
 * Turns a discovery result into a device list. A result that is an IList of IConnectedDevice is
 * returned unchanged, even when empty; null or any other type yields null with an error saying the
 * devices could not be fetched.
 */
using DeviceCommunicator.Communicator;
using DeviceCommunicator.Response;
using Zenrerio.Hydra.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.ResponseParser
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
