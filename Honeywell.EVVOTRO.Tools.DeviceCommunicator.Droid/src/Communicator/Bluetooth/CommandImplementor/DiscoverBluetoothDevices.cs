using Android.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.App;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor
{
    using DependencyService = Xamarin.Forms.DependencyService;
    /// <summary>
    /// This command class will do discover task.
    /// </summary>
    public class DiscoverBluetoothDevices : ICommandImplementor
    {
        /// <summary>
        /// This is command name.
        /// </summary>
        public static readonly string DISCOVER_DEVICES = "DeviceCommunicator.Communicator.Bluetooth.DISCOVER_DEVICES";
        /// <summary>
        /// Shared with the Receiver, which takes it on every broadcast and pulses it when discovery
        /// finishes.
        /// </summary>
        private readonly object _monitor = new object();
        private Error _error;
        /// <summary>
        /// A field replaced with a fresh list on every executeCommand run, so each Receiver
        /// matches only the filters from its own run.
        /// </summary>
        private List<string> _deviceIdFilter = new List<string>();

        /// <summary>
        /// This method will do androird implementation to discover bluetooth devices.
        /// </summary>
        /// <param name="progressListener">This progress listener used by discover method to report about each discover device. </param>
        /// <param name="payload">user data to carry with commands. It can carry any type of object.</param>
        /// <returns>
        /// This method will return collection of connected device(IList) which the method discovered or null.
        /// </returns>
        public Object executeCommand(IProgress<Object> progressListener, Dictionary<string, Object> payload, out Error error)
        {
            _deviceIdFilter = new List<string>();
            if (payload != null)
            {
                object deviceFilter;
                if (payload.TryGetValue("DeviceDiscovery.DeviceIdFilter", out deviceFilter))
                {
                    // This filter becomes _filterId[0] when present. PlutoBLEFilter then takes
                    // index 1, or index 0 if this key is absent.
                    _deviceIdFilter.Add(Convert.ToString(deviceFilter));
                }

                if (payload.TryGetValue("PlutoBLEFilter", out deviceFilter))
                {
                    _deviceIdFilter.Add(Convert.ToString(deviceFilter));
                }
            }

            IList<IConnectedDevice> connectedDeviceList = null;
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.BLUETOOTH_ADAPTER_NOT_AVAILABLE;
                error.Data = new Exception("Bluetooth is required discovery!");
                return null;
            }

            if (!adapter.IsEnabled)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.BLUETOOTH_NOT_ENABLED;
                error.Data = new Exception("Please turn on Bluetooth before discovery!");
                return null;
            }

            // The receivers need a live Activity. If it cannot be obtained, error is set and the
            // scan is skipped.
            Activity currActivity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out error);

            if (error == null)
            {
                Receiver receiver = new Receiver(progressListener, currActivity, _monitor, _deviceIdFilter);

                var filter1 = new IntentFilter(BluetoothDevice.ActionFound);
                // The same receiver is registered for device-found and discovery-finished. The
                // finished handler unregisters it once.
                currActivity.RegisterReceiver(receiver, filter1);

                var filter2 = new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished);
                currActivity.RegisterReceiver(receiver, filter2);

                // The lock is taken before StartDiscovery, and the Receiver takes the same
                // monitor, so no result can be recorded before Wait releases it.
                lock (this._monitor)
                {
                    adapter.StartDiscovery();

                    // Returns on discovery finished, on cancel, or after DISCOVERY_TIMEOUT,
                    // whichever comes first. On timeout the receiver stays registered.
                    System.Threading.Monitor.Wait(this._monitor, Constants.DISCOVERY_TIMEOUT);
                    // Snapshot copy, so later broadcasts do not change the returned list.
                    connectedDeviceList = receiver.getDeviceList();
                }
                // A cancel error takes priority over an empty result. It is cleared so the next
                // run starts without it.
                if (error == null && _error != null)
                {
                    error = _error;
                    _error = null;
                }
                else if (!(connectedDeviceList.Any()))
                {
                    // An empty scan is reported as NO_DEVICES_FOUND, but the empty list is still
                    // returned, not null.
                    error = new Error()
                    {
                        ErrorCode = ErrorCode.NO_DEVICES_FOUND,
                    };
                }
            }

            return connectedDeviceList;
        }

        /// <summary>
        /// This class will do job of change sequence for cancel command.
        /// </summary>
        public void CancelCommand()
        {
            lock (this._monitor)
            {
                // Pulses under the monitor so a waiting executeCommand returns at once with
                // COMMAND_CANCELED.
                BluetoothAdapter.DefaultAdapter.CancelDiscovery();
                _error = new Error();
                _error.ErrorCode = ErrorCode.COMMAND_CANCELED;
                _error.Data = new Exception("User cancelled this command!");
                System.Threading.Monitor.Pulse(_monitor);
            }
        }

        /// <summary>
        /// This is broadcaster receiver used by broadcast intent to find remote bluetooth devices.
        /// </summary>
        public class Receiver : BroadcastReceiver
        {
            /// <summary>
            /// Keyed by device address, so each device appears once, built from its latest
            /// broadcast.
            /// </summary>
            private Dictionary<string, IConnectedDevice> newDevicesArray;
            private Activity _activity;
            private object _monitor;
            private List<string> _filterId;
            private IProgress<IConnectedDevice> _progressListener;

            /// <summary>
            /// This constructor will create bluetoothdevice receiver object.
            /// </summary>
            /// <param name="progressListener">This object will held progress listener object which will receive discover device.</param>
            /// <param name="activity">This object will held android activity reference.</param>
            /// <param name="monitor">This object will held osnchronization monitor object.</param>
            /// <param name="filterId">Device name filters.</param>
            public Receiver(IProgress<IConnectedDevice> progressListener, Activity activity, Object monitor, List<string> filterId)
            {
                this._progressListener = progressListener;
                this._filterId = filterId;
                this._activity = activity;
                this._monitor = monitor;
                newDevicesArray = new Dictionary<string, IConnectedDevice>();
            }

            ///<inheritDoc/>
            public override void OnReceive(Context context, Intent intent)
            {
                string action = intent.Action;
                lock (_monitor)
                {
                    if (BluetoothDevice.ActionFound == action)
                    {
                        BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        AndroidBluetoothDevice iBluetoothDevice = new AndroidBluetoothDevice(device);
                        // The old entry is dropped first, so Add below cannot throw on an address
                        // seen twice.
                        if (newDevicesArray.ContainsKey(iBluetoothDevice.Address()))
                        {
                            newDevicesArray.Remove(iBluetoothDevice.Address());
                        }
                        // With no filters, every found device is kept.
                        if (_filterId == null || _filterId.Count == 0)
                        {
                            IConnectedDevice connectedDevice = null;

                            //Create BLE type device if it is BLE device. For Pluto BLE it is Dual Mode .. so we need to check it better
                            if (device.Type == BluetoothDeviceType.Le || device.Type == BluetoothDeviceType.Dual)
                            {
                                connectedDevice = new ConnectedAndroidBleDevice(iBluetoothDevice);
                            }
                            else
                            {
                                //It is not BLE so create ConnectedBtDevice
                                connectedDevice = new ConnectedBtDevice(iBluetoothDevice);
                            }

                            newDevicesArray.Add(iBluetoothDevice.Address(), connectedDevice);
                            // Reported for every matching broadcast, so a device seen twice is
                            // reported twice.
                            _progressListener.Report(connectedDevice);
                            return;
                        }

                        // Substring match on the name. Devices without a name never match a
                        // filter.
                        if (_filterId != null && iBluetoothDevice.Name() != null && iBluetoothDevice.Name().Contains(_filterId[0]))
                        {
                            IConnectedDevice connectedDevice = null;
                            if (device.Type == BluetoothDeviceType.Le || device.Type == BluetoothDeviceType.Dual)
                            {
                                connectedDevice = new ConnectedAndroidBleDevice(iBluetoothDevice);
                            }
                            else
                            {
                                connectedDevice = new ConnectedBtDevice(iBluetoothDevice);
                            }

                            newDevicesArray.Add(iBluetoothDevice.Address(), connectedDevice);
                            _progressListener.Report(connectedDevice);
                            return;
                        }

                        // A second filter is checked only when the first did not match. Entries
                        // past index 1 are ignored.
                        if (_filterId != null && (_filterId.Count > 1) && iBluetoothDevice.Name() != null && iBluetoothDevice.Name().Contains(_filterId[1]))
                        {
                            IConnectedDevice connectedDevice = null;
                            if (device.Type == BluetoothDeviceType.Le || device.Type == BluetoothDeviceType.Dual)
                            {
                                connectedDevice = new ConnectedAndroidBleDevice(iBluetoothDevice);
                            }
                            else
                            {
                                connectedDevice = new ConnectedBtDevice(iBluetoothDevice);
                            }

                            newDevicesArray.Add(iBluetoothDevice.Address(), connectedDevice);
                            _progressListener.Report(connectedDevice);
                            return;
                        }
                    }
                    else if (BluetoothAdapter.ActionDiscoveryFinished == action)
                    {
                        // Unregisters once the scan ends so later scans do not receive these
                        // broadcasts.
                        _activity.UnregisterReceiver(this);
                        BluetoothAdapter.DefaultAdapter.CancelDiscovery();
                        // Wakes executeCommand, which collects the list once it gets the monitor
                        // back.
                        System.Threading.Monitor.Pulse(_monitor);
                    }
                }
            }

            internal IList<IConnectedDevice> getDeviceList()
            {
                return new List<IConnectedDevice>(newDevicesArray.Values);
            }
        }
    }
}
