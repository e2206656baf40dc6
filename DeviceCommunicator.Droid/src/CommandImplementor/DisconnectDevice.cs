/*
 * Disconnects a device passed in the command payload. It uses the same missing-adapter and
 * missing-device checks as the connect command, but accepts only the concrete ConnectedDevice
 * type. The device stays in a field after executeCommand returns, so CancelCommand forwards the
 * cancel to the last device handled. The nested Receiver builds a device list from discovery
 * broadcasts under a shared lock. When discovery finishes, it unregisters itself, merges in the
 * bonded devices and pulses the lock.
 */
using System;
using System.Collections.Generic;
using Android.Bluetooth;
using DeviceCommunicator.Utils;
using Zenrerio.Hydra.ExceptionHandling;
using TalsaVik;
using Android.Content;
using DeviceCommunicator.Request;
using Exception = System.Exception;
using Android.App;
using DeviceCommunicator.Communicator;
using DeviceCommunicator.DependencyServices.Native;
using Xamarin.Forms;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor
{
    public class DisconnectDevice : ICommandImplementor
    {
        public static readonly string CONNECT_TO_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.CONNECT_TO_DEVICE";
        public static readonly string DISCONNECT_FROM_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.DISCONNECT_FROM_DEVICE";
        private object monitor = new object();
        /// <summary>
        /// Set only when the payload holds a ConnectedDevice; executeCommand never clears it, only
        /// CancelCommand does.
        /// </summary>
        private ConnectedDevice device = null;

        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload,
            out Error error)
        {
            error = null;
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                error = new Error();
                error.Data = new Exception("Please turn on Bluetooth before discovery!");
                return null;
            }

            object obj;
            // An object that implements IConnectedDevice but is not a ConnectedDevice is treated
            // as missing.
            if (payload.TryGetValue(PayloadBuilder.DEVICE, out obj) && (obj is ConnectedDevice))
            {
                device = obj as ConnectedDevice;
                // The bool result of Disconnect is not checked; the only failure signal passed
                // back is whatever Disconnect writes to error.
                device.Disconnect(out error);
            }
            else
            {
                error = new Error();
                error.Data = new Exception("No device provided for disconnecting!");
            }

            // Returns the field, so when this call found no device the result is whichever device
            // an earlier call stored, or null if none did.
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

        public class Receiver : BroadcastReceiver
        {
            private Dictionary<string, BluetoothDevice> newDevicesArray;
            private Activity _activity;
            private object _monitor;

            public Receiver(Activity activity, object monitor)
            {
                _activity = activity;
                _monitor = monitor;
                newDevicesArray = new Dictionary<string, BluetoothDevice>();
            }

            public override void OnReceive(Android.Content.Context context, Intent intent)
            {
                String action = intent.Action;
                lock (_monitor)
                {
                    if (action == BluetoothDevice.ActionFound)
                    {
                        //Device found
                        BluetoothDevice device = (BluetoothDevice) intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        // Remove-then-Add keeps one entry per address, holding the last one
                        // broadcast, since Dictionary.Add throws on duplicates.
                        if (newDevicesArray.ContainsKey(device.Address))
                        {
                            newDevicesArray.Remove(device.Address);
                        }

                        newDevicesArray.Add(device.Address, device);

                    }
                    else if (action == BluetoothAdapter.ActionDiscoveryFinished)
                    {
                        // After unregistering, bonded devices overwrite any discovered entries
                        // that have the same address.
                        _activity.UnregisterReceiver(this);
                        BluetoothAdapter tmpBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
                        foreach (BluetoothDevice bT in tmpBluetoothAdapter.BondedDevices)
                        {
                            if (newDevicesArray.ContainsKey(bT.Address))
                            {
                                newDevicesArray.Remove(bT.Address);
                            }

                            newDevicesArray.Add(bT.Address, bT);
                        }
                        // Wakes one thread blocked in Monitor.Wait on the same object; the pulse
                        // is legal only because the lock is held.
                        System.Threading.Monitor.Pulse(_monitor);
                    }
                }
            }

            internal IList<BluetoothDevice> getDeviceList()
            {
                // A snapshot list; the enumeration order of dictionary values is not guaranteed.
                return new List<BluetoothDevice>(newDevicesArray.Values);
            }
        }
    }
}
