/*
 * Sends byte packets to a Bluetooth Low Energy device through a bound Android
 * BluetoothCommService, splitting each packet into chunks of at most 20 bytes with a pause after
 * each chunk. Connect starts and binds the service and waits until the nested BleServiceConnection
 * has stored the service instance. It then asks the service to connect and blocks on the shared
 * monitor for up to 60 seconds. SendPacket and SendPackets write while holding the monitor and
 * then wait on it; another thread must pulse it and fill ReadBufferBytes, responsePackets, _error
 * and the connection flags. CancelCurrentCommand sets _IsCancelled, which the write loops check
 * before each chunk or packet, and it pulses the waiter with a cancellation error.
 */
using DeviceCommunicator.Droid.Communicator.Bluetooth.BLEFramework;
using DeviceCommunicator.Utils;
using Zenrerio.Hydra.ExceptionHandling;
using TalsaVik.DependencyServices;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

using Android.Bluetooth;
using Android.Content;
using Android.OS;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth
{
    /// <summary>
    /// Uses the base class's monitor, read buffer and error fields, shared with the service
    /// callbacks, and replaces the base read-timer handler with an empty one.
    /// </summary>
    public class ConnectedBleDevice : ConnectedDevice
    {
        private readonly string TAG = "ConnectedBLEDevice";
        /// <summary>
        /// Holds the packet currently being split by WritePacket; each call overwrites it.
        /// </summary>
        private byte[] _currentPacket;
        /// <summary>
        /// BleServiceConnection sets this true once it has stored the service instance; Connect
        /// polls it and skips BindService while it is true.
        /// </summary>
        public bool isBluetoothServiceBound = false;
        public BluetoothCommService bleComService;
        /// <summary>
        /// Connection object that Connect hands to BindService; it writes the service back into
        /// this device.
        /// </summary>
        private BleServiceConnection bleserviceconn;

        public ConnectedBleDevice(BluetoothDevice bluetoothDevice) : base(bluetoothDevice)
        {

        }

        public override void CancelCurrentCommand()
        {
            // The flag is set before taking the lock so that a WritePacket loop on another thread
            // stops at its next chunk check without waiting for the monitor, which SendPacket
            // holds while writing.
            _IsCancelled = true;

            // The error is recorded and the monitor pulsed under the lock, since Pulse throws if
            // called without owning it.
            lock (monitor)
            {
                _error = new Error();
                _error.ErrorCode = ErrorCode.CommandCancelled;
                _error.Data = new Exception("User cancelled this command.");

                Monitor.Pulse(monitor);
            }

            // Asks the service to clear its write queue after the waiter has been released.
            bleComService.ClearWriteQueue();
        }

        /// <summary>
        /// Writes one packet and blocks until the monitor is pulsed, then returns the shared
        /// ReadBufferBytes array as it stands at that moment, not a copy.
        /// </summary>
        public override byte[] SendPacket(byte[] packet, out Error error)
        {
            // Cleared on each call so that a cancel from an earlier command does not stop this
            // one.
            _IsCancelled = false;

            DependencyService.Get<ILogger>().Debug(TAG, "Entering monitor...");
            Monitor.Enter(monitor);
            try
            {
                // Cleared before writing so that any error seen after the wait belongs to this
                // command, for example the CommandCancelled error set by CancelCurrentCommand.
                _error = null;

                DependencyService.Get<ILogger>().Debug(TAG, "Writing Packet...");
                WritePacket(packet, out error);

                // The thread waits on the monitor only when WritePacket reported no error, and this
                // wait has no timeout.
                if (error == null)
                {
                    DependencyService.Get<ILogger>().Debug(TAG, "waiting on monitor...");
                    // Wait releases the monitor, which is what lets CancelCurrentCommand or any
                    // other pulsing thread take the lock; the lock is taken back before Wait
                    // returns.
                    Monitor.Wait(monitor);
                    DependencyService.Get<ILogger>().Debug(TAG, "Exiting monitor...");
                }
            }
            finally
            {
                Monitor.Exit(monitor);
            }

            // An error reported by WritePacket takes precedence; otherwise the value the pulsing
            // thread left in _error is returned, which may be null.
            if (error == null)
            {
                error = _error;
            }

            return ReadBufferBytes;
        }

        /// <summary>
        /// Writes packet to bluetooth device.
        /// 
        /// If packet is larger than 20 bytes, packet is split in packets of max 20 bytes.
        /// </summary>
        private void WritePacket(byte[] packet, out Error error, int delay = 100)
        {
            error = null;

            try
            {
                _currentPacket = packet;
                // Clears the shared error, since error was just set to null.
                _error = error;
                // The chunk count is the length divided by 20, rounded up: a 45-byte packet gives
                // 2 plus 1, so 3 chunks of 20, 20 and 5 bytes; an empty packet gives 0 chunks and
                // nothing is written.
                int packetCount = _currentPacket.Length / 20;
                if (_currentPacket.Length % 20 != 0)
                {
                    packetCount++;
                }

                DependencyService.Get<ILogger>().Debug(TAG, "total packets to send " + packetCount);

                int pIndex = 0;

                for (int pNumber = 0; pNumber < packetCount; pNumber++)
                {
                    // Checked before each chunk, so a cancel stops the packet part-way and any
                    // chunks already written stay sent.
                    if (_IsCancelled)
                    {
                        break;
                    }

                    DependencyService.Get<ILogger>().Debug(TAG, "Sending packet " + (pNumber + 1) + " of " + packetCount);
                    int plength = 20;
                    // Only the last chunk can be shorter, and only when the length is not a
                    // multiple of 20; a 40-byte packet ends with a full 20-byte chunk.
                    if (pNumber == packetCount - 1)
                    {
                        if (_currentPacket.Length % 20 != 0)
                        {
                            plength = _currentPacket.Length % 20;
                        }
                    }

                    byte[] miniPacket = new byte[plength];

                    Array.Copy(_currentPacket, pIndex, miniPacket, 0, plength);

                    bleComService.BluetoothWrite(miniPacket.Length, miniPacket);

                    // Blocks this thread for delay milliseconds, 100 by default, after each chunk
                    // before the next write.
                    Task.Delay(delay).Wait();
                    pIndex += 20;
                }
                _error = null;
            }
            catch (Exception ex)
            {
                // A failure, for example a null packet or a write exception, is logged and stored
                // in error, then rethrown, so callers get the exception rather than the out value.
                DependencyService.Get<ILogger>().Error(TAG, "Exception Writing Packet...", ex);
                error = new Error()
                {
                    Data = ex
                };
                throw ex;
            }
        }

        /// <summary>
        /// Writes a batch of packets while holding the monitor and reports progress before each
        /// one. Afterwards it waits on the monitor once, for up to 10 seconds, and returns what was
        /// collected in responsePackets during the call.
        /// </summary>
        public override List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 100)
        {

            _IsCancelled = false;
            _progress = progress;
            // Half-second pause before any state is reset or any packet is written.
            System.Threading.Thread.Sleep(500);
            _error = error = null;

            responsePackets = new List<byte[]>();
            // multiplePackets stays true for the length of the batch and is cleared before
            // returning.
            multiplePackets = true;
            requestPackets = packets;
            Dictionary<string, object> progressMsg = new Dictionary<string, object>();

            lock (monitor)
            {
                // Gives ReadBufferBytes a fresh buffer before the first write.
                ResetReadBuffer();

                int pNumber = 0;

                foreach (byte[] packet in packets)
                {
                    if (_IsCancelled)
                    {
                        break;
                    }

                    pNumber++;
                    // The same dictionary is cleared and refilled for each packet; the percentage
                    // uses integer division, so with 3 packets the messages read 33%, 66% and
                    // 100%.
                    progressMsg.Clear();

                    //Raise Progress Event.
                    progressMsg.Add(Constants.MESSAGE, ("Sending " + ((pNumber * 100) / packets.Count) + "%"));
                    progressMsg.Add(Constants.DATA, packet);
                    _progress.Report(progressMsg);

                    //Add some delay after transferring data file.
                    if (58 == packet[3])
                    {
                        // Once a packet has 58 at index 3, delay stays at 200 ms for that packet
                        // and for every later packet in this call; a packet shorter than 4 bytes
                        // throws at that check.
                        delay = 200;
                    }

                    // WritePacket chunks each packet, and its out error replaces the one from the
                    // previous packet; an exception ends the batch and skips the wait below.
                    WritePacket(packet, out error, delay);
                }

                /*Erato compatiblilty packets, we will not receive any acknowledgement but will receive device informatiuon,
                 * So we have to wait atleast 10 seconds before going to next packets
                 */
                if(!_IsCancelled)
                {
                    // The lock statement already holds the monitor and entering it again is
                    // allowed; Wait releases the lock fully, so a replying thread can pulse within
                    // the 10-second limit. An empty packet list still waits here.
                    Monitor.Enter(monitor);
                    Monitor.Wait(monitor, 10000);
                    Monitor.Exit(monitor);
                }
            }

            // The error from the last WritePacket call takes precedence; otherwise _error is
            // returned and then cleared.
            if (error == null)
            {
                error = _error;
                _error = null;
            }

            multiplePackets = false;
            // A fresh list is put in place before the collected one is returned, so the caller
            // keeps the responses gathered in this batch.
            var returnResponsePackets = responsePackets;
            responsePackets = new List<byte[]>();
            return returnResponsePackets;
        }

        /// <summary>
        /// Starts the service when BluetoothCommService.SERVICE_CONNECTED is false and binds it
        /// when it is not yet bound. It then asks the service to connect this device and waits for
        /// the result flag.
        /// </summary>
        public override bool Connect(out Error error)
        {
            _IsCancelled = false;
            error = null;
            DependencyService.Get<ILogger>().Debug("Zenrerio", "Start Connecting");
            try
            {
                Intent bleDeviceIntent = new Intent(Forms.Context, typeof(BluetoothCommService));

                if (!BluetoothCommService.SERVICE_CONNECTED)
                {
                    Forms.Context.StartService(bleDeviceIntent);
                }

                if(!isBluetoothServiceBound)
                {
                    bleserviceconn = new BleServiceConnection(this);
                    Forms.Context.BindService(bleDeviceIntent, bleserviceconn, Bind.AutoCreate);
                }

                // Waits up to 60 s for the bind; if it never succeeds, the connect fails.
                if (!SpinWait.SpinUntil(() => isBluetoothServiceBound, 60000))
                    throw new TimeoutException("The Bluetooth service was not bound");
                // Short pause between the bind succeeding and the connect request.
                Task.Delay(200).Wait();

                // Because the monitor is entered before BleConnect, a thread that pulses under the
                // same lock can only do so after Wait has released it, so a quick reply is not
                // missed.
                Monitor.Enter(monitor);
                bleComService.BleConnect(this);
                Monitor.Wait(monitor, 60000);
                Monitor.Exit(monitor);
                // IsbleConnected is set elsewhere; if no pulse arrives within 60 s, the method
                // returns whatever value the flag holds.
                return IsbleConnected;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Debug("Zenrerio", "Connecting ex = " + ex.StackTrace);
                // Releases the monitor when the failure came after Monitor.Enter, for example from
                // BleConnect, so that later calls can take it.
                if (Monitor.IsEntered(monitor))
                {
                    Monitor.Exit(monitor);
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
            DependencyService.Get<ILogger>().Debug("Zenrerio", "Start Disconnecting");
            try
            {
                // Stops status broadcasts for this device before unpairing.
                BLEStatusBoradcaster.RemoveDeviceForStatusBroadcast(this);

                if (bluetoothDevice != null)
                {
                    // Unpairs by invoking the device's removeBond method through Java reflection,
                    // then waits one second.
                    Java.Lang.Reflect.Method m = bluetoothDevice.Class.GetMethod("removeBond", null);
                    if (m != null)
                    {
                        m.Invoke(bluetoothDevice, null);
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // An exception at any step, including the reflective call, skips the remaining
                // steps and is returned in error.
                bleComService.BleDisconnect();
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Debug("Zenrerio", "Disconnecting ex = " + ex.StackTrace);
                error = new Error()
                {
                    Data = ex
                };
            }
            // The disconnected flag is set elsewhere; it is returned even when an error was
            // caught.
            return IsbledisConnected;            
        }

        /// <summary>
        /// Empty override: for BLE the read timer neither sets a timeout error nor pulses the
        /// monitor, so a wait ends only on some other pulse or its own time limit.
        /// </summary>
        protected override void MReadTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Receives the bind result from Android and writes the service instance and the bound flag
        /// back into the owning device, which Connect is polling.
        /// </summary>
        private class BleServiceConnection : Java.Lang.Object, IServiceConnection
        {
           
            ConnectedBleDevice conenctedBleDevice;

            public BleServiceConnection(ConnectedBleDevice bleDevice)
            {
                conenctedBleDevice = bleDevice;
            }


            public void OnServiceConnected(ComponentName name, IBinder service)
            {

                // The binder is cast to BluetoothCommService.BluetoothBinder; a null binder leaves
                // bleComService unchanged.
                if (service != null)
                    conenctedBleDevice.bleComService = ((BluetoothCommService.BluetoothBinder)service).mService;

                // The bound flag is set only when a service instance is present; otherwise
                // Connect's spin wait keeps waiting until its 60-second limit.
                if (conenctedBleDevice.bleComService != null)
                {
                    conenctedBleDevice.isBluetoothServiceBound = true;
                }
            }

            public void OnServiceDisconnected(ComponentName name)
            {
                // Only the service reference is cleared; isBluetoothServiceBound stays true, so
                // Connect does not call BindService again while it remains so.
                conenctedBleDevice.bleComService = null;
            }
        }
    }
}
