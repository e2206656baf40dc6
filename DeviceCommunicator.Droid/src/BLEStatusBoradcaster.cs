using System.Collections.Generic;
using Android.Bluetooth;
using Android.Runtime;
using DeviceCommunicator.Communicator;
using Xamarin.Forms; 

namespace DeviceCommunicator.Droid.Communicator.Bluetooth
{
    /// <summary>
    /// Use this class to broadcast BLE state change to all registered IConnectedDevice instances.
    /// </summary>
    internal class BLEStatusBoradcaster
    {
        /// <summary>
        /// Static and shared by all service instances; clients stay registered until removed.
        /// </summary>
        private static List<IConnectedDevice> _Clients = new List<IConnectedDevice>();

        internal static void AddDeviceForStatusBroadcast(IConnectedDevice connectedDevice)
        {
            _Clients.Add(connectedDevice);
        }

        internal static void RemoveDeviceForStatusBroadcast(IConnectedDevice connectedDevice)
        {
            _Clients.Remove(connectedDevice);
        }

        /// <summary>
        /// Sends a MessagingCenter message to each registered client with the GATT's address, using
        /// the client as sender, so subscribers filter by their own instance.
        /// </summary>
        internal static void Broadcast(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
            foreach (var c in _Clients)
            {
                // Only the device whose connection changed is told.
                if (c.Address != gatt.Device.Address)
                    continue;
                var state = new BLEStatus(status, newState);
                MessagingCenter.Send(c, "BLE Status changed!", state);
            }
        }
    }

    /// <summary>
    /// Immutable snapshot of the GATT status and new profile state for one broadcast.
    /// </summary>
    internal class BLEStatus
    {
        public ProfileState newState { get; }
        public GattStatus status { get; }

        public BLEStatus(GattStatus status, ProfileState newState)
        {
            this.status = status;
            this.newState = newState;
        }
    }

}
