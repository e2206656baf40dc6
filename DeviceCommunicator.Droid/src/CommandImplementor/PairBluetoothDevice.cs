/*
 * Bonds the Android device with a device passed in the payload and waits for the result.
 * executeCommand registers a Receiver for bond-state broadcasts, requests a bond if the device is
 * not yet bonded and blocks on a private monitor. The Receiver pulses that monitor when the bond
 * reaches Bonded or drops to None, setting an error in the second case; CancelCommand pulses it
 * with a cancel error. The outcome comes back through the out Error, while the returned list holds
 * the requested device whenever the wait ran.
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
using Xamarin.Forms;
using DeviceCommunicator.DependencyServices.Native;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor
{
    public class PairBluetoothDevice : ICommandImplementor
    {
        /// <summary>
        /// Set by the Receiver on a failed bond or by CancelCommand, then read and cleared after
        /// the wait.
        /// </summary>
        private Error _error = null;
        private object _monitor = new object();
        /// <summary>
        /// Kept in a field so the Receiver can report bond-state changes through it.
        /// </summary>
        private IProgress<object> _progressListener;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            // A null payload is reported with the NoBluetooth code, and null is returned.
            if (payload == null)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.NoBluetooth;
                error.Data = new Exception("Bluetooth is required discovery!");
                return null;
            }
            _progressListener = progressListener;
            error = null;
            object obj;
            payload.TryGetValue(PayloadBuilder.DEVICE, out obj);
            // A value that is not a ConnectedDevice becomes null here.
            ConnectedDevice device = obj as ConnectedDevice;

            List<IConnectedDevice> _resultArray = new List<IConnectedDevice>();

            Activity activity = DependencyService.Get<IGetNativeResources>()
                .GetResource<Activity>(ResourceName.Activity, out error);
            if (error == null)
            {
                Receiver mReceiver = new Receiver(activity, this);

                // Only bond-state changes are subscribed to.
                IntentFilter filter = new IntentFilter(BluetoothDevice.ActionBondStateChanged);
                activity.RegisterReceiver(mReceiver, filter);
                // CreateBond is called under the lock, so the Receiver cannot handle the resulting
                // broadcast and pulse before Wait releases the lock.
                lock (_monitor)
                {
                    // When the device is already bonded no bond is requested, and the wait then
                    // ends only on a pulse from another bond-state broadcast, a cancel or
                    // WAIT_TIMEOUT.
                    if (device.bluetoothDevice.BondState != Bond.Bonded)
                    {
                        device.bluetoothDevice.CreateBond();
                    }
                    System.Threading.Monitor.Wait(_monitor, Constants.WAIT_TIMEOUT);
                    // The device is added whatever the outcome; success or failure is read from
                    // error.
                    _resultArray.Add(device);
                }
                // Unregistered here after the wait, unlike the discovery receivers, which
                // unregister themselves.
                activity.UnregisterReceiver(mReceiver);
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
            lock (_monitor)
            {
                _error = new Error();
                _error.ErrorCode = ErrorCode.None;
                _error.Data = new Exception("User cancelled this command!");
                System.Threading.Monitor.Pulse(_monitor);
            }
        }

        public class Receiver : BroadcastReceiver
        {
            private Activity _activity;
            private PairBluetoothDevice _pairBluetoothDevice;

            public Receiver( Activity activity, PairBluetoothDevice pairBluetoothDevice)
            {
                _activity = activity;
                _pairBluetoothDevice = pairBluetoothDevice;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                String action = intent.Action;
                BluetoothDevice receivedDevice =
                    (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);

                // Locks the command's monitor through the reference passed in; a nested class can
                // read the outer instance's private fields.
                lock (_pairBluetoothDevice._monitor)
                {
                    if (action == BluetoothDevice.ActionPairingRequest)
                    {
                    }
                    else if (action == BluetoothDevice.ActionBondStateChanged)
                    {
                        // Bond.Bonding is ignored, so the wait continues through the in-progress
                        // stage; Bonded wakes executeCommand with no error.
                        if (receivedDevice.BondState == Bond.Bonded)
                        {
                            System.Threading.Monitor.Pulse(_pairBluetoothDevice._monitor);
                        }
                        else if (receivedDevice.BondState == Bond.None)
                        {
                            // A drop to Bond.None is reported as progress and ends the wait with an
                            // error.
                            if (_pairBluetoothDevice._progressListener != null)
                                _pairBluetoothDevice._progressListener.Report(receivedDevice.BondState);
                            _pairBluetoothDevice._error = new Error();
                            _pairBluetoothDevice._error.ErrorCode = ErrorCode.None;
                            _pairBluetoothDevice._error.Data = new Exception("Pairing with the device failed!");
                            System.Threading.Monitor.Pulse(_pairBluetoothDevice._monitor);
                        }
                    }
                }
            }

            // Set pin for the device
            private static bool TrySetPin(BluetoothDevice device, string pin)
            {
                // Any exception thrown by SetPin is turned into a false result.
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
                // The UTF-8 bytes of the pin text: for example, "1234" gives four bytes, one per
                // digit.
                return System.Text.Encoding.UTF8.GetBytes(pin);
            }
        }
    }
}
