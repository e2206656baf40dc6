/*
 * Talks to a classic Bluetooth device over an RFCOMM socket, one request and one reply at a time.
 * Each write runs on a new thread created by WriteThread. That thread writes and flushes the
 * packet, starts the read timer, sleeps a second, reads once into the shared ReadBufferBytes and
 * pulses the monitor. SendPacket and SendPackets take the monitor before starting that thread and
 * wait on it for Constants.WAIT_TIMEOUT, so the pulse cannot arrive before they start waiting.
 * SendPackets checks each reply with ValidateResponse and resends until it matches, an error is
 * set or a wait times out.
 */
using Android.Bluetooth;
using Android.Util;
using DeviceCommunicator.Utils;
using Zenrerio.Hydra.ExceptionHandling;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth
{
    public class ConnectedBtDevice : ConnectedDevice
    {
        // Standard for RFCOMM
        static String RFCommUUID = "00001101-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// Created lazily by Connect through OpenConnection and set to null by Disconnect.
        /// </summary>
        BluetoothSocket mSocket;

        /// <summary>
        /// Holds the most recent writer; every write creates a new one.
        /// </summary>
        WriteThread mWriteThread;

        public ConnectedBtDevice(BluetoothDevice bluetoothDevice) : base(bluetoothDevice)
        {

        }

        public void OpenConnection()
        {
            Log.Debug("Zenrerio", "Opening socket...");
            // Only creates the socket; Connect opens the link.
            mSocket = bluetoothDevice.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(RFCommUUID));
        }

        /// <summary>
        /// Returns the shared ReadBufferBytes, not a copy, so the next write clears its contents in
        /// place.
        /// </summary>
        public override byte[] SendPacket(byte[] packet, out Error error)
        {
            Monitor.Enter(monitor);
            // Stops the read timer and restores its retry count before the new write starts it.
            resetResendTimer();
            mWriteThread = new WriteThread(this, packet);
            _error = null;
            mWriteThread.Start();
            // If the write thread hits an exception, it sets _error without pulsing, so this wait
            // then runs until the full timeout.
            Monitor.Wait(monitor, Constants.WAIT_TIMEOUT);
            Monitor.Exit(monitor);
            error = _error;
            return ReadBufferBytes;
        }

        /// <summary>
        /// Resends each packet while the device answers with a reply that does not validate. A
        /// write error or a wait with no answer stops the batch.
        /// </summary>
        public override List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0)
        {
            error = null;

            multiplePackets = true;
            responsePackets = new List<byte[]>();
            foreach (byte[] item in packets)
            {
                bool v = false;
                // answered starts as true and becomes false only when Wait times out without a
                // pulse.
                bool answered = true;
                do
                {
                    Monitor.Enter(monitor);
                    mWriteThread = new WriteThread(this, item);
                    mWriteThread.Start();
                    answered = Monitor.Wait(monitor, Constants.WAIT_TIMEOUT);
                    Monitor.Exit(monitor);
                    // Validation reads the shared buffer after the monitor has been released.
                    v = ValidateResponse(item, ReadBufferBytes);
                } while (!v && answered && _error == null);

                // The reply is cloned because the next write clears ReadBufferBytes in place; it
                // is stored even when it failed validation.
                responsePackets.Add((byte[])ReadBufferBytes.Clone());
                // A timeout with no error set becomes a "did not answer" error; otherwise _error
                // is used, and it is null after a successful exchange.
                error = answered || _error != null ? _error : new Error { Data = new Exception("The device did not answer in time") };
                if (error != null)
                {
                    break;
                }
            }

            multiplePackets = false;
            return responsePackets;
        }


        public override void CancelCurrentCommand()
        {
            // Cancellation is not offered for this transport; every call throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same check as the base class: reply byte 3 must equal request byte 3 plus one, so a
        /// request with 0x10 there needs 0x11. With 255 the sum is 256, which no reply byte can
        /// match, and a request shorter than 4 bytes throws.
        /// </summary>
        private bool ValidateResponse(byte[] item, byte[] data)
        {
            bool v = false;
            if (data.Length > 3 && data[3] == (item[3] + 1))
            {
                v = true;
            }
            return v;
        }

        public override bool Connect(out Error error)
        {
            error = null;
            Log.Debug("Zenrerio", "Start Connecting");
            try
            {
                if (mSocket == null)
                {
                    OpenConnection();
                }
                // A blocking connect; any failure is caught and returned as an error together with
                // false.
                mSocket.Connect();
                Thread.Sleep(1000);
                return true;
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Connecting ex = " + ex.StackTrace);
                error = new Error();
                error.Data = ex;
                return false;
            }
        }


        public override bool Disconnect(out Error error)
        {
            error = null;
            Log.Debug("Zenrerio", "Start Disconnecting");
            try
            {
                mSocket.Close();
                // Cleared so the next Connect builds a fresh socket through OpenConnection; if the
                // socket is already null, Close throws and the failure is reported in error.
                mSocket = null;
                Thread.Sleep(1000);
                return true;
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Disconnecting ex = " + ex.StackTrace);
                error = new Error();
                error.Data = ex;
                return false;
            }
        }

        /// <summary>
        /// Runs on a WriteThread thread: it clears the read buffer, sends the packet, reads one
        /// reply and pulses the waiting caller.
        /// </summary>
        private void writeToSocket(byte[] packet)
        {
            if (mSocket.IsConnected)
            {
                try
                {
                    Array.Clear(ReadBufferBytes, 0, ReadBufferBytes.Length);
                    Log.Debug("Zenrerio", "Start Writing");
                    mSocket.OutputStream.Write(packet, 0, packet.Length);

                    Log.Debug("Zenrerio", "Start Flushing");
                    mSocket.OutputStream.Flush();

                    // Starting the read timer lowers its retry count by one; resetResendTimer
                    // stops the timer again after the read.
                    mReadTimer.Start();

                    _error = null;
                    Log.Debug("Zenrerio", "Sleeping now...");
                    Thread.Sleep(1000);
                    // Makes a single blocking Read of up to the buffer length, so the buffer holds
                    // only what that one call returned.
                    int bRead = ReadFromSocket();
                    // Pulsing under the lock wakes the caller waiting in SendPacket or
                    // SendPackets.
                    lock (monitor)
                    {
                        resetResendTimer();
                        Monitor.Pulse(monitor);
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug("Zenrerio", "Writing ex = " + ex.StackTrace);
                    _error = new Error();
                    _error.Data = ex;
                }
            }
            else
            {
                // When the socket is not connected, the error is set and the caller is woken at
                // once.
                _error = new Error();
                _error.Data = new Exception("Device is not yet connected!");

                lock (monitor)
                {
                    resetResendTimer();
                    Monitor.Pulse(monitor);
                }
            }
        }

        /// <summary>
        /// Async variant that writes and flushes the packet without reading a reply or pulsing the
        /// monitor.
        /// </summary>
        private async Task WriteToSocketAsync(byte[] packet)
        {
            if (mSocket.IsConnected)
            {
                try
                {

                    Log.Debug("Zenrerio", "Start Writing");
                    await mSocket.OutputStream.WriteAsync(packet, 0, packet.Length);

                    Log.Debug("Zenrerio", "Start Flushing");
                    await mSocket.OutputStream.FlushAsync();

                    mReadTimer.Start();

                    _error = null;
                }
                catch (Exception ex)
                {
                    Log.Debug("Zenrerio", "Writing ex = " + ex.StackTrace);
                    _error = new Error();
                    _error.Data = ex;
                }
            }
            else
            {
                _error = new Error();
                _error.Data = new Exception("Device is not yet connected!");

                resetResendTimer();
            }
        }

        private int ReadFromSocket()
        {
            Log.Debug("Zenrerio", "Start Reading");
            try
            {
                int readCount = mSocket.InputStream.Read(ReadBufferBytes, 0, ReadBufferBytes.Length);

                resetResendTimer();
                Thread.Sleep(1000);
                Log.Debug("Zenrerio", "Bytes Read = " + readCount);

                return readCount;
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Reading ex = " + ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// Awaits a single ReadAsync into ReadBufferBytes and resets the read timer both before and
        /// after it.
        /// </summary>
        private async Task<int> ReadFromSocketAsync()
        {
            Log.Debug("Zenrerio", "Start Reading");
            try
            {
                resetResendTimer();
                int readCount = await mSocket.InputStream.ReadAsync(ReadBufferBytes, 0, ReadBufferBytes.Length);

                resetResendTimer();
                Log.Debug("Zenrerio", "Bytes Read = " + readCount);

                return readCount;
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Reading ex = " + ex.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// Stops the read timer and restores its retry count to RetryCount, the same as the base
        /// ResetReadTimer.
        /// </summary>
        private void resetResendTimer()
        {
            mReadTimer.Stop();
            mReadTimer.setRetryCount(RetryCount);
        }

        /// <summary>
        /// Holds a device and a packet; each Start runs writeToSocket for them on a new thread.
        /// </summary>
        private class WriteThread
        {
            private ConnectedBtDevice connectedDevice;
            private byte[] data;

            public WriteThread(ConnectedBtDevice connectedDevice, byte[] data)
            {
                this.connectedDevice = connectedDevice;
                this.data = data;
            }

            internal void Start()
            {
                Thread thread = new Thread(() => connectedDevice.writeToSocket(data));
                thread.Start();
            }
        }
    }
}
