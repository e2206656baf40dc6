using Android.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth
{
    /// <summary>
    /// Relays GATT connection-state callbacks to the registered device they concern over MessagingCenter,
    /// using the device as the sender so subscribers can filter by device.
    /// </summary>
    internal class BLEStatusBoradcaster
    {        
        /// <summary>
        /// Static and shared by all connections; it lives as long as the process does.
        /// </summary>
        private static List<IConnectedDevice> _Clients = new List<IConnectedDevice>();

        internal static void AddDeviceForStatusBroadcast(IConnectedDevice connectedDevice)
        {
            // No duplicate check; adding the same device twice makes it receive each broadcast
            // twice.
            _Clients.Add(connectedDevice);
        }

        internal static void RemoveDeviceForStatusBroadcast(IConnectedDevice connectedDevice)
        {
            // Removes one occurrence only, so a device added twice needs two removals.
            _Clients.Remove(connectedDevice);
        }

        internal static void Broadcast(BluetoothGatt gatt,
                                                        [Android.Runtime.GeneratedEnum] GattStatus status,
                                                        [Android.Runtime.GeneratedEnum] ProfileState newState)
        {
            // Changing the list while this loop runs, for example by removing a device from a
            // subscriber, makes the enumerator throw.
            foreach (var client in _Clients)
            {
                // Only the device whose connection changed is told.
                if (client.Address != gatt.Device.Address)
                    continue;
                var bleStatus = new BLEStatus(status, newState);
                // Subscribers have to use this exact message text and these sender and argument
                // types, or they will not receive it.
                MessagingCenter.Send<IConnectedDevice, BLEStatus>(client, "BLE Status changed!", bleStatus);
            }
        }
    }
    /// <summary>
    /// Immutable snapshot of one callback's status and new connection state.
    /// </summary>
    internal class BLEStatus{
			public ProfileState newState { get; }
			public GattStatus status { get; }
			public BLEStatus(GattStatus status, ProfileState newState)
        {
            this.status = status;
            this.newState = newState;
        }
    }
}
