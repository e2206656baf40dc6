/*
 * Connects to a Bluetooth device passed in the command payload. A missing adapter, a missing
 * device or a failed connection is reported through the out Error. executeCommand keeps the device
 * in a field only while Connect runs, so a CancelCommand made during that window can forward the
 * cancel to the device. The nested Receiver collects devices from discovery broadcasts under a
 * shared lock. When discovery finishes, it merges in the bonded devices and pulses the lock, so a
 * thread waiting on it can read the list.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using DeviceCommunicator.Communicator;
using DeviceCommunicator.DependencyServices.Native;
using DeviceCommunicator.Request;
using DeviceCommunicator.Utils;
using Zenrerio.Hydra.ExceptionHandling;
using Xamarin.Forms;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor
{
    public class ConnectDevice : ICommandImplementor
    {
        public static readonly String CONNECT_TO_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.CONNECT_TO_DEVICE";
        public static readonly String DISCONNECT_FROM_DEVICE = "DeviceCommunicator.Communicator.Bluetooth.DISCONNECT_FROM_DEVICE";
        /// <summary>
        /// Non-null only from the payload match until the end of executeCommand; CancelCommand
        /// reads it to reach the device being connected.
        /// </summary>
        private IConnectedDevice _device = null;

        public object executeCommand(IProgress<object> progressListener, Dictionary<String, object> payload,
            out Error error)
        {
            error = null;
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            // A null default adapter means there is no Bluetooth hardware, and the method returns
            // at once with no device.
            if (adapter == null)
            {
                error = new Error();
                error.Data = new Exception("Please turn on Bluetooth before discovery!");
                return null;
            }

            object obj;
            // A missing key and a value that does not implement IConnectedDevice both fall to the
            // else branch and get the same error.
            if (payload.TryGetValue(PayloadBuilder.DEVICE, out obj) && (obj is IConnectedDevice))
            {
                _device = obj as IConnectedDevice;
                bool status = _device.Connect(out error);
                // When Connect returns false, its own error is replaced by a generic one; when it
                // returns true, whatever it wrote to error is kept.
                if (!status)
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

            // The device is returned even when Connect failed, so callers must check error before
            // using it. Clearing the field first makes a later CancelCommand do nothing.
            IConnectedDevice tmpDevice = _device;
            _device = null;
            return tmpDevice;
        }

        public void CancelCommand()
        {
            if (_device != null)
            {
                _device.CancelCurrentCommand();
                _device = null;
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
                        // Dictionary.Add throws on a duplicate key, so a repeat sighting of an
                        // address is removed first and only the newest object is kept.
                        if (newDevicesArray.ContainsKey(device.Address))
                        {
                            newDevicesArray.Remove(device.Address);
                        }

                        newDevicesArray.Add(device.Address, device);
                    }
                    else if (action == BluetoothAdapter.ActionDiscoveryFinished)
                    {
                        // Unregistering stops further broadcasts once discovery is over. Bonded
                        // devices are added after the discovered ones, so for an address seen in
                        // both, the bonded adapter object wins.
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

                        // Wakes one thread blocked in Monitor.Wait on the same object; Pulse is
                        // legal here only because the enclosing lock is held.
                        System.Threading.Monitor.Pulse(_monitor);
                    }
                }
            }

            internal IList<BluetoothDevice> getDeviceList()
            {
                // Returns a copy so callers can iterate while broadcasts keep arriving; the copy
                // is taken without acquiring the monitor.
                return new List<BluetoothDevice>(newDevicesArray.Values);
            }
        }
    }
}
