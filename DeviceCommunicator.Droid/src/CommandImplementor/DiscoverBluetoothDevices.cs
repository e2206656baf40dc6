/*
 * Runs a Bluetooth discovery scan and returns the devices found, each wrapped as a BLE or classic
 * device object. executeCommand checks the adapter and gets the Android Activity through the
 * dependency service. It then registers a Receiver for found and finished broadcasts, starts
 * discovery and blocks on a shared monitor. The Receiver, on the broadcast thread, adds matching
 * devices, reports each one to the progress listener and pulses the monitor when discovery
 * finishes. CancelCommand stops discovery, records a cancel error and pulses the same monitor;
 * whichever pulse or timeout comes first, executeCommand returns the devices collected so far.
 */
using Android.Bluetooth;
using Android.Content;
using DeviceCommunicator.Communicator;
using DeviceCommunicator.Utils;
using Zenrerio.Hydra.ExceptionHandling;
using System;
using System.Collections.Generic;
using DeviceCommunicator.Request;
using Android.App;
using DeviceCommunicator.DependencyServices.Native;
using Xamarin.Forms;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor
{
    public class DiscoverBluetoothDevices : ICommandImplementor
    {
        public static readonly string DISCOVER_DEVICES = "DeviceCommunicator.Communicator.Bluetooth.DISCOVER_DEVICES";
        /// <summary>
        /// Shared with the Receiver and CancelCommand: it guards the device dictionary and is the
        /// object that both the wait and the pulses use.
        /// </summary>
        private readonly object _monitor = new object();
        /// <summary>
        /// Written by CancelCommand, then read and cleared by executeCommand after its wait.
        /// </summary>
        private Error _error = null;
        /// <summary>
        /// A field rather than a local, so a filter from one call stays in place for later calls
        /// whose payload has no filter key.
        /// </summary>
        private string _deviceIdFilter;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload,
            out Error error)
        {
            if (payload != null)
            {
                object obj;
                if (payload.TryGetValue("DeviceDiscovery.DeviceIdFilter", out obj))
                {
                    _deviceIdFilter = Convert.ToString(obj);
                }
            }
            IList<IConnectedDevice> _resultArray = null;

            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;

            // No adapter yields NoBluetooth, and an adapter that is present but switched off
            // yields BluetoothNotEnabled; both return null.
            if (adapter == null)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.NoBluetooth;
                error.Data = new Exception("Bluetooth is required discovery!");
                return null;
            }

            if (!adapter.IsEnabled)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.BluetoothNotEnabled;
                error.Data = new Exception("Please turn on Bluetooth before discovery!");
                return null;
            }

            Activity activity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out error);
            // If the Activity cannot be obtained, the dependency service's error is returned with
            // a null list.
            if (error == null)
            {
                // IProgress<T> is contravariant, so the IProgress<object> passed in is accepted
                // where the Receiver expects IProgress<IConnectedDevice>.
                Receiver mReceiver = new Receiver(progressListener, activity, _monitor, _deviceIdFilter);

                IntentFilter filter = new IntentFilter(BluetoothDevice.ActionFound);
                // One receiver registered twice with two filters gets both the per-device
                // broadcasts and the end-of-scan broadcast.
                activity.RegisterReceiver(mReceiver, filter);

                filter = new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished);
                activity.RegisterReceiver(mReceiver, filter);
                // Discovery starts while the lock is held, and OnReceive needs that lock, so no
                // broadcast is handled before Wait releases it. A finished pulse therefore cannot
                // arrive before the wait begins.
                lock (_monitor)
                {
                    adapter.StartDiscovery();
                    // Returns after a pulse from the Receiver or from CancelCommand, or after
                    // WAIT_TIMEOUT, and retakes the lock before the list is read. After a timeout,
                    // the receiver stays registered until its own finished broadcast arrives.
                    System.Threading.Monitor.Wait(_monitor, Constants.WAIT_TIMEOUT);
                    _resultArray = mReceiver.getDeviceList();
                }
                // A cancel error, if any, is handed out and cleared so it is not reported again.
                if (error == null)
                {
                    error = _error;
                    _error = null;
                }
            }
            return _resultArray;
        }

        public void CancelCommand()
        {
            // Holding the lock while setting the error and pulsing means executeCommand sees the
            // error as soon as it wakes; the returned list still holds the devices found before
            // the cancel.
            lock (_monitor)
            {
                BluetoothAdapter.DefaultAdapter.CancelDiscovery();
                _error = new Error();
                // The cancel is reported with ErrorCode.None and a message, which keeps it apart
                // from the NoBluetooth and BluetoothNotEnabled codes.
                _error.ErrorCode = ErrorCode.None;
                _error.Data = new Exception("User cancelled this command!");
                System.Threading.Monitor.Pulse(_monitor);
            }
        }

        public class Receiver : BroadcastReceiver
        {
            private Dictionary<string, IConnectedDevice> newDevicesArray;
            private Activity _activity;
            private object _monitor;
            private string _filterId;
            private IProgress<IConnectedDevice> _progressListener;
            public Receiver(IProgress<IConnectedDevice> progressListener, Activity activity, object monitor,
                string filterId)
            {
                _progressListener = progressListener;
                _filterId = filterId;
                _activity = activity;
                _monitor = monitor;
                newDevicesArray = new Dictionary<string, IConnectedDevice>();
            }

            public override void OnReceive(Context context, Intent intent)
            {
                String action = intent.Action;
                lock (_monitor)
                {
                    if (action == BluetoothDevice.ActionFound)
                    {
                        //Device found
                        BluetoothDevice device = (BluetoothDevice) intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        // An earlier entry for this address is dropped even when the new sighting
                        // fails the filter, so a device can leave the list on a later broadcast.
                        if (newDevicesArray.ContainsKey(device.Address))
                        {
                            newDevicesArray.Remove(device.Address);
                        }
                        // With no filter every device is kept. Otherwise only devices whose name
                        // contains the filter text, compared case-sensitively, are kept: filter
                        // "HR" keeps "HR-200" but not "hr-200", and unnamed devices are skipped.
                        if (_filterId == null)
                        {
                            IConnectedDevice bDevice = null;
                            // Dual-mode and LE devices get the BLE wrapper; classic and unknown
                            // types get the classic wrapper.
                            if (device.Type == BluetoothDeviceType.Dual ||
                                device.Type == BluetoothDeviceType.Le)
                            {
                                bDevice = new ConnectedBleDevice(device);
                            }
                            else
                            {
                                bDevice = new ConnectedBtDevice(device);
                            }
                            newDevicesArray.Add(device.Address, bDevice);
                            // Reported on the broadcast thread once per sighting, so the same
                            // address can be reported more than once.
                            _progressListener.Report(bDevice);
                        }
                        else
                        {
                            if (device.Name != null && device.Name.Contains(_filterId))
                            {
                                IConnectedDevice bDevice = null;
                                if (device.Type == BluetoothDeviceType.Dual ||
                                    device.Type == BluetoothDeviceType.Le)
                                {
                                    bDevice = new ConnectedBleDevice(device);
                                }
                                else
                                {
                                    bDevice = new ConnectedBtDevice(device);
                                }
                                newDevicesArray.Add(device.Address, bDevice);
                                _progressListener.Report(bDevice);
                            }
                        }

                    }
                    else if (action == BluetoothAdapter.ActionDiscoveryFinished)
                    {
                        // Unregisters, stops any scan still running and wakes the waiting
                        // executeCommand.
                        _activity.UnregisterReceiver(this);
                        BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
                        adapter.CancelDiscovery();
                        System.Threading.Monitor.Pulse(_monitor);
                    }
                }
            }

            internal IList<IConnectedDevice> getDeviceList()
            {
                // A copy of the values, read by executeCommand while it holds the monitor.
                return new List<IConnectedDevice>(newDevicesArray.Values);
            }
        }
    }
}
