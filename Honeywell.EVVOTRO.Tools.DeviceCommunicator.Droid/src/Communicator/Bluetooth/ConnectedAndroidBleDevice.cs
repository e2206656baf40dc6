/*
 * Implements ConnectedBleDevice on Android by delegating to a BluetoothCommService reached through
 * a local service binding. Connect starts the service if needed, binds it and spins until
 * BleServiceConnection marks it bound. It then calls BleConnect while holding the inherited
 * monitor and waits up to 60 seconds for a pulse before returning IsbleConnected. Writes go to
 * BluetoothWrite. CancelCurrentCommand sets the cancel flag and error, pulses the monitor and
 * clears the service's write queue. Disconnect stops status broadcasts for this device, removes
 * the bond through reflection and calls BleDisconnect.
 */
using System;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth.BLEFramework;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using JavaLangClass = Java.Lang.Class;
using JavaLangReflect_Method = Java.Lang.Reflect.Method;
using JavaLangObject = Java.Lang.Object;
using Android.Runtime;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth
{
    using DependencyService = Xamarin.Forms.DependencyService;
    public class ConnectedAndroidBleDevice : ConnectedBleDevice
    {
        /// <summary>
        /// Set true only by OnServiceConnected once it holds a service; while it is true, Connect
        /// does not bind again.
        /// </summary>
        public bool isBluetoothServiceBound;
        public BluetoothCommService bleComService;
        private BleServiceConnection bleserviceconn;
        private BluetoothDevice device;

        public ConnectedAndroidBleDevice(IBluetoothDevice bluetoothDevice) : base(bluetoothDevice)
        {
            // Unwraps the platform BluetoothDevice from the AndroidBluetoothDevice wrapper;
            // Disconnect calls removeBond on it.
            this.device = (bluetoothDevice as AndroidBluetoothDevice).Device;
        }

        /// <summary>
        /// The error is set and the monitor pulsed while holding the monitor lock, because
        /// Pulse needs ownership.
        /// </summary>
        public override void CancelCurrentCommand()
        {
            // The flag is set before taking the lock, so a loop that checks it can stop even while
            // the monitor is held elsewhere.
            _IsCancelled = true;
            lock (monitor)
            {
                _error = new Error();
                _error.ErrorCode = ErrorCode.ContentError;
                _error.Data = new Exception("User cancelled this command.");
                System.Threading.Monitor.Pulse(monitor);
            }

            // Pending writes queued in the service are dropped along with the current command.
            bleComService.ClearWriteQueue();
        }

        public override bool Connect(out Error error)
        {
            _IsCancelled = false;
            error = null;

            DependencyService.Get<ILogger>().Debug("Fabrikam", "Start Connecting");
            try
            {
                Intent intent = new Intent(CrossCurrentActivity.Current.Activity, typeof(BluetoothCommService));

                // The service's static flag prevents starting it a second time; the bind below
                // uses the same intent.
                if (!BluetoothCommService.SERVICE_CONNECTED)
                {
                    CrossCurrentActivity.Current.Activity.StartService(intent);
                }

                if (!isBluetoothServiceBound)
                {
                    bleserviceconn = new BleServiceConnection(this);
                    CrossCurrentActivity.Current.Activity.BindService(intent, bleserviceconn, Bind.AutoCreate);
                }

                // Waits up to 60 seconds for OnServiceConnected to set the flag. If the bind never
                // succeeds, the connect fails.
                if (!System.Threading.SpinWait.SpinUntil(() => isBluetoothServiceBound, 60 * 1000))
                    throw new TimeoutException("The Bluetooth service was not bound");
                Task.Delay(200).Wait();
                // The lock is taken before BleConnect, so a pulse from the connection path can
                // only arrive once Wait has released the lock and cannot be missed.
                System.Threading.Monitor.Enter(monitor);
                bleComService.BleConnect(this);
                // The wait result is ignored; the connection flag alone decides the return value.
                System.Threading.Monitor.Wait(monitor, 60 * 1000);
                System.Threading.Monitor.Exit(monitor);
                return IsbleConnected;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Debug("Fabrikam", "Connecting ex = " + ex.StackTrace);
                // Releases the monitor if the failure happened while it was held, for example when
                // BleConnect throws.
                if (System.Threading.Monitor.IsEntered(monitor))
                {
                    System.Threading.Monitor.Exit(monitor);
                }
                error = new Error();
                error.Data = ex;
                return false;
            }
        }

        public override bool Disconnect(out Error error)
        {
            _IsCancelled = false;
            error = null;
            DependencyService.Get<ILogger>().Debug("Fabrikam", "Start Disconnecting");
            try
            {
                BLEStatusBoradcaster.RemoveDeviceForStatusBroadcast(this);
                if (bluetoothDevice != null)
                {
                    // removeBond is looked up through Java reflection on the device class; when it
                    // is not found, the bond is left in place.
                    var method = device.Class.GetMethod("removeBond", null);
                    if (method != null)
                    {
                        method.Invoke(device, null);

                        System.Threading.Thread.Sleep(1000);
                    }

                }
                if (bleComService != null) { 
                    bleComService.BleDisconnect();
                }
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Debug("Fabrikam", "Disconnecting ex = " + ex.StackTrace);
                error = new Error() { Data = ex, };
            }
            // The returned flag is independent of error, so a caller checks both.
            return IsbledisConnected;
        }

        protected override void MReadTimer_Elapsed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The length and packet go unchanged to the service's write method.
        /// </summary>
        protected override void WritePacketImpl(int length, byte[] packet) 
        {
            bleComService.BluetoothWrite(length, packet);
        }

        class BleServiceConnection : Java.Lang.Object, IServiceConnection
        {
            ConnectedAndroidBleDevice conenctedBleDevice;

            public BleServiceConnection(ConnectedAndroidBleDevice bleDevice)
            {
                this.conenctedBleDevice = bleDevice;
            }

            /// <summary>
            /// The binder is cast to BluetoothBinder to reach the service instance. The bound flag
            /// is set only when that yields a service; otherwise Connect's 60-second spin ends in a
            /// TimeoutException.
            /// </summary>
            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                if (service != null)
                    this.conenctedBleDevice.bleComService = ((BluetoothCommService.BluetoothBinder)service).mService;

                if (this.conenctedBleDevice.bleComService != null)
                {
                    this.conenctedBleDevice.isBluetoothServiceBound = true;
                }
            }

            public void OnServiceDisconnected(ComponentName name)
            {
                // Drops the service reference when the system reports the service gone; the bound
                // flag is left as it was.
                this.conenctedBleDevice.bleComService = null;
            }

        }
    }
}
