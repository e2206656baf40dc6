using Android.App;
using Android.Bluetooth;
using Android.Content;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor
{
    using DependencyService = Xamarin.Forms.DependencyService;
    /// <summary>
    /// Bonds with the chosen device and waits until Android reports it bonded, failed or cancelled.
    /// </summary>
    public class PairBluetoothDevice : ICommandImplementor
    {
        private readonly object _monitor = new object();
        private Error _error;
        IProgress<object> _progressListener;

        /// <summary>
        /// This method will do androird implementation to pair bluetooth devices.
        /// </summary>
        /// <param name="progressListener">This progress listener used to report the bond state when pairing fails. </param>
        /// <param name="payload">user data to carry with commands. It can carry any type of object.</param>
        /// <returns>
        /// This method will return collection of connected device(IList) holding the paired device or null.
        /// </returns>
        public Object executeCommand(IProgress<Object> progressListener, Dictionary<string, Object> payload, out Error error)
        {
            // A null payload is reported with the adapter-not-available code and message.
            if (payload == null)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.BLUETOOTH_ADAPTER_NOT_AVAILABLE;
                error.Data = new Exception("Bluetooth is required discovery!");
                return null;
            }

            _progressListener = progressListener;
            error = null;
            object obj1;
            payload.TryGetValue(PayloadBuilder.DEVICE, out obj1);

            // Throws NullReferenceException below when the payload has no DEVICE entry or it is
            // not a ConnectedDevice.
            ConnectedDevice connectedBtDevice = obj1 as ConnectedDevice;

            AndroidBluetoothDevice callerObject = connectedBtDevice.bluetoothDevice as AndroidBluetoothDevice;

            IList<IConnectedDevice> connectedDeviceList = new List<IConnectedDevice>();

            Activity currActivity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out error);

            if (error == null)
            {
                Receiver receiver = new Receiver(currActivity, this);

                var filter = new IntentFilter(BluetoothDevice.ActionBondStateChanged);
                // The receiver stays registered until the wait ends and is then unregistered.
                currActivity.RegisterReceiver(receiver, filter);

                lock (this._monitor)
                {
                    // An already bonded device is returned straight away with no wait.
                    if (callerObject.Device.BondState != Bond.Bonded)
                    {
                        callerObject.Device.CreateBond();
                        // Untimed wait. It ends only when the receiver pulses for Bonded or None,
                        // or when CancelCommand runs. A None state with no progress listener
                        // also pulses.
                        System.Threading.Monitor.Wait(this._monitor);
                    }
                    connectedDeviceList.Add((IConnectedDevice)connectedBtDevice);
                }
                currActivity.UnregisterReceiver(receiver);
            }
            // A failure or cancel set while waiting overrides the success path, and the list still
            // holds the device.
            if (error == null && _error != null)
            {
                error = _error;
                _error = null;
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
                _error = new Error();
                _error.ErrorCode = ErrorCode.COMMAND_CANCELED;
                _error.Data = new Exception("User cancelled this command!");
                System.Threading.Monitor.Pulse(_monitor);
            }
        }
        /// <summary>
        /// This is broadcaster receiver used by broadcast intent to follow the bond state of remote bluetooth devices.
        /// </summary>
        public class Receiver : BroadcastReceiver
        {
            private Activity _activity;
            private PairBluetoothDevice _pairBluetoothDevice;

            /// <summary>
            /// This constructor will create bluetoothdevice receiver object.
            /// </summary>
            /// <param name="activity">This object will held android activity reference.</param>
            /// <param name="pairBluetoothDevice">This object will held the pairing command.</param>
            public Receiver(Activity activity, PairBluetoothDevice pairBluetoothDevice)
            {
                this._activity = activity;
                this._pairBluetoothDevice = pairBluetoothDevice;
            }
            ///<inheritDoc/>
            public override void OnReceive(Context context, Intent intent)
            {
                string action = intent.Action;

                BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                lock (this._pairBluetoothDevice._monitor)
                {
                    // Only bond-state changes are registered, so this branch never runs.
                    if (BluetoothDevice.ActionPairingRequest == action)
                    {
                        return;
                    }
                    else if (BluetoothDevice.ActionBondStateChanged == action)
                    {
                        // Bond changes for any device are handled here, not just the one being
                        // paired.
                        if (Bond.Bonded == device.BondState)
                        {
                            System.Threading.Monitor.Pulse(this._pairBluetoothDevice._monitor);
                        }
                        else if (device.BondState == Bond.None)
                        {
                            // The progress listener receives the raw Bond value before the failure
                            // is recorded.
                            if (_pairBluetoothDevice._progressListener != null)
                            {
                                _pairBluetoothDevice._progressListener.Report(device.BondState);
                            }
                            _pairBluetoothDevice._error = new Error();
                            _pairBluetoothDevice._error.ErrorCode = ErrorCode.COMMAND_CANCELED;
                            _pairBluetoothDevice._error.Data = new Exception("Failed to connect to bluetooth device.Please try again!");
                            System.Threading.Monitor.Pulse(this._pairBluetoothDevice._monitor);
                        }
                    }
                }
            }
            private static bool TrySetPin(BluetoothDevice device, string pin)
            {
                try
                {
                    return device.SetPin(PinToByteArray(pin));
                }
                catch
                {
                    return false;
                }
            }
            private static byte[] PinToByteArray(string pin)
            {
                var enc = Encoding.UTF8;
                return enc.GetBytes(pin);
            }
        }
    }
}
