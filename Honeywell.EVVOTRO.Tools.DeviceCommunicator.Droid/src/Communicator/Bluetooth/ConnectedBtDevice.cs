using Android.Bluetooth;
using Android.Util;
using System;
using System.Collections.Generic;
using Java.Util;
using System.Threading;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.PCLTimers;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth
{
    /// <summary>
    /// This class is android implemetation for BT ConnectedDevice.
    /// </summary>
    public class ConnectedBtDevice : ConnectedDevice
    {
        /// <summary>
        /// Null until OpenConnection runs, which Connect does on first use. Every read and write
        /// path dereferences it, so Connect must run before any send or Disconnect.
        /// </summary>
        private BluetoothSocket mSocket;
        private WriteThread mWriteThread;
        /// <summary>
        /// Standard Serial Port Profile service UUID, used to open an RFCOMM serial socket to the
        /// device.
        /// </summary>
        private static readonly string RFCommUUID = "00001101-0000-1000-8000-00805f9b34fb";
        private BluetoothDevice device;

        /// <summary>
        /// This constructor creates instance of Android ConnectedBtDevice object.
        /// </summary>
        /// <param name="bluetoothDevice">Device-BluetoothDevice</param>
        public ConnectedBtDevice(IBluetoothDevice bluetoothDevice) : base(bluetoothDevice)
        {
            // Throws NullReferenceException when the wrapper is not an AndroidBluetoothDevice,
            // because the "as" cast yields null.
            device = (bluetoothDevice as AndroidBluetoothDevice).Device;
        }

        public void OpenConnection()
        {
            Log.Debug("Zenrerio", "Opening socket...");
            // Only creates the socket. Nothing is connected until Connect calls mSocket.Connect().
            mSocket = device.CreateRfcommSocketToServiceRecord(UUID.FromString(RFCommUUID));
        }

        /// <summary>
        /// This method send packet to communicate with device.
        /// 
        /// Write packet to socket
        /// </summary>
        /// <param name="packet">Packet byte array</param>
        /// <param name="error">Error reference</param>
        /// <param name="divideTo20BytePackets">It divides payload to 20 byte payloads.</param>
        /// <returns>Response packet byte array</returns>
        public override byte[] SendPacket(byte[] packet, out Error error, bool divideTo20BytePackets = true)
        {
            // The writer thread needs this same monitor to pulse, so it can only pulse once
            // Monitor.Wait releases it. Starting the thread inside the lock makes it block until
            // the wait begins, so the pulse cannot be lost.
            lock (monitor)
            {
                // Stops any read timer left from a previous packet and restores the retry count
                // before the new write.
                resetResendTimer();

                // Each call starts a fresh thread. divideTo20BytePackets is not used on this
                // classic RFCOMM link.
                mWriteThread = new WriteThread(this, packet);

                //Start writing packet
                _error = null;
                // writeToSocket runs on this new thread and pulses the monitor when the read
                // completes or the socket is not connected.
                mWriteThread.Start();

                //Wait till data is read or socket write is timeout
                bool answered = Monitor.Wait(monitor, Constants.WAIT_TIMEOUT);

                // The error and a copy of the reply are taken under the lock, so a writer thread
                // still running after a timeout does not change them. A timeout without a write
                // error is reported as no response.
                error = answered || _error != null ? _error : new Error { ErrorCode = ErrorCode.NoResponse, Data = new Exception("The device did not answer in time") };
                //Return response packet
                return (byte[])ReadBufferBytes.Clone();
            }
        }

        /// <summary>
        /// This method send set of packet to the communicate with device.
        /// 
        /// Write packet to socket
        /// </summary>
        /// <param name="packets">List of Packet byte array</param>
        /// <param name="error">Error reference</param>
        /// <param name="progress">Progress work for this method </param>
        /// <param name="delay">Delay for sending the commands</param>
        /// <param name="divideTo20BytePackets">It divides payload to 20 byte payloads.</param>
        /// <param name="Isevent">Indicates if command is Event type</param>
        /// <returns>Response packet byte array</returns>
        public override List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool Isevent = false)
        {
            // progress, delay and Isevent are not used here. Packets go out strictly one after
            // another.
            error = null;
            // Marks a batch in progress for the base class while the loop runs. It is cleared
            // again only on a normal exit.
            multiplePackets = true;
            responsePackets = new List<byte[]>();
            foreach (byte[] packet in packets)
            {
                bool valid = false;
                bool answered = true;
                // Resends the same packet while the device answers with a reply that
                // ValidateResponse refuses. A write error or a wait with no answer ends the batch,
                // as in SendPacket.
                do
                {
                    //Start send packet logic
                    lock (monitor)
                    {
                        // Same start-inside-lock order as SendPacket, so the writer's pulse cannot
                        // arrive before the wait.
                        mWriteThread = new WriteThread(this, packet);
                        mWriteThread.Start();

                        //Wait till data is read or socket write is timeout
                        answered = Monitor.Wait(monitor, Constants.WAIT_TIMEOUT);
                    }

                    //Validate response packet for error response
                    valid = ValidateResponse(packet, this.ReadBufferBytes);
                } while (!valid && answered && _error == null);

                //Add packet into resonse list
                responsePackets.Add((byte[])this.ReadBufferBytes.Clone());

                // A failed write with a still-valid old buffer also ends the batch here.
                error = answered || _error != null ? _error : new Error { ErrorCode = ErrorCode.NoResponse, Data = new Exception("The device did not answer in time") };
                if (error != null)
                {
                    // Stops at the first error. The returned list holds the replies gathered so
                    // far, including the one for the failing packet.
                    break;
                }
            }

            multiplePackets = false;

            return responsePackets;
        }

        /// <summary>
        /// This was added for the ACE since in ACE needs to send some packet as dummy packet so it
        /// will be same as the Bt class
        /// 
        /// This method send set of packet to the communicate with device.
        /// 
        /// Write packet to socket
        /// </summary>
        /// <param name="packets">List of Packet byte array</param>
        /// <param name="error">Error reference</param>
        /// <param name="progress">Progress work for this method </param>
        /// <param name="delay">Delay for sending the commands</param>
        /// <param name="divideTo20BytePackets">It divides payload to 20 byte payloads.</param>
        /// <param name="Isevent">Indicates if command is Event type</param>
        /// <returns>Response packet byte array</returns>
        public override List<byte[]> SendPackets1(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool Isevent = false)
        {
            // Same logic as SendPackets, kept as a separate override. progress, delay and Isevent
            // are unused here too.
            error = null;
            multiplePackets = true;
            responsePackets = new List<byte[]>();
            foreach (byte[] packet in packets)
            {
                bool valid = false;
                bool answered = true;
                do
                {
                    //Start send packet logic
                    lock (monitor)
                    {
                        // Thread started inside the lock so its pulse cannot precede the wait.
                        mWriteThread = new WriteThread(this, packet);
                        mWriteThread.Start();

                        //Wait till data is read or socket write is timeout
                        answered = Monitor.Wait(monitor, Constants.WAIT_TIMEOUT);
                    }

                    //Validate response packet for error response
                    valid = ValidateResponse(packet, this.ReadBufferBytes);
                } while (!valid && answered && _error == null);

                //Add packet into resonse list
                responsePackets.Add((byte[])this.ReadBufferBytes.Clone());

                error = answered || _error != null ? _error : new Error { ErrorCode = ErrorCode.NoResponse, Data = new Exception("The device did not answer in time") };
                if (error != null)
                {
                    break;
                }
            }

            // Reached only when the loop ends or breaks without an exception.
            multiplePackets = false;

            return responsePackets;
        }

        /// <summary>
        /// This method will gives chance to cancel the current going command
        /// </summary>
        public override void CancelCurrentCommand()
        {
        }

        /// <summary>
        /// This method connects to the device.
        /// </summary>
        /// <param name="error">Error reference</param>
        /// <returns>true or false</returns>
        public override bool Connect(out Error error)
        {
            error = null;
            Log.Debug("Zenrerio", "Start Connecting");

            try
            {
                // A new socket is created when none exists or the previous one is not connected,
                // since a closed socket cannot be connected again.
                if (mSocket == null || !mSocket.IsConnected)
                    OpenConnection();
                mSocket.Connect();
                // Fixed one-second pause after connecting before any packet is sent.
                Thread.Sleep(1000);

            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Connecting ex = " + ex.StackTrace);
                error = new Error();
                // On failure the exception is put in Error.Data with no ErrorCode set, and false
                // is returned.
                error.Data = ex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method disconnects to the device.
        /// </summary>
        /// <param name="error">Error reference</param>
        /// <returns>true or false</returns>
        public override bool Disconnect(out Error error)
        {
            error = null;
            Log.Debug("Zenrerio", "Start Disconnecting");

            try
            {
                // Throws NullReferenceException, caught below as an error, if Connect never
                // created the socket.
                mSocket.Close();
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Disconnecting ex = " + ex.StackTrace);
                error = new Error();
                error.Data = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on a WriteThread. It stores its outcome in _error and ReadBufferBytes for the
        /// waiting sender.
        /// </summary>
        private void writeToSocket(byte[] packet)
        {
            if (mSocket.IsConnected)
            {
                try
                {
                    // Zeroes the shared buffer so bytes from a previous reply cannot be mistaken
                    // for this one.
                    Array.Clear(ReadBufferBytes, 0, ReadBufferBytes.Length);

                    Log.Debug("Zenrerio", "Start Writing");
                    //Write packet to outputstream
                    mSocket.OutputStream.Write(packet, 0, packet.Length);

                    Log.Debug("Zenrerio", "Start Flushing");
                    //Flush the data
                    mSocket.OutputStream.Flush();

                    //start Listener thread for the socket read
                    mReadTimer.Start();

                    //Reset error object
                    _error = null;
                    Log.Debug("Zenrerio", "Sleeping now...");
                    // Gives the device one second to answer before the blocking read.
                    Thread.Sleep(1000);

                    //Start read from the socket
                    ReadFromSocket();

                    //Release the thread
                    lock (monitor)
                    {
                        resetResendTimer();

                        // Wakes the sender waiting in SendPacket or SendPackets. This is done
                        // under the same monitor so Pulse is legal.
                        Monitor.Pulse(monitor);
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug("Zenrerio", "Writing ex = " + ex.StackTrace);
                    // No pulse is sent on this path, so the sender waits the full WAIT_TIMEOUT
                    // before seeing this error.
                    _error = new Error();
                    _error.Data = ex;
                }
            }
            else
            {
                _error = new Error();
                _error.Data = new Exception("Device is not yet connected!");

                lock (monitor)
                {
                    resetResendTimer();

                    // Pulses straight away so the sender sees the not-connected error without
                    // waiting for the timeout.
                    Monitor.Pulse(monitor);
                }
            }
        }

        private async Task WriteToSocketAsync(byte[] packet)
        {
            if (mSocket.IsConnected)
            {
                try
                {
                    Log.Debug("Zenrerio", "Start Writing");
                    //Write packet to outputstream
                    await mSocket.OutputStream.WriteAsync(packet, 0, packet.Length);

                    Log.Debug("Zenrerio", "Start Flushing");
                    //Flush the data
                    await mSocket.OutputStream.FlushAsync();

                    //start Listener thread for the socket read
                    mReadTimer.Start();

                    //Reset error object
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

        /// <summary>
        /// Performs a single Read call, so a reply split across several reads is only partly
        /// captured. It returns the byte count and rethrows failures to the caller.
        /// </summary>
        private int ReadFromSocket()
        {
            Log.Debug("Zenrerio", "Start Reading");

            try
            {
                //Start reading from device
                int readBytes = mSocket.InputStream.Read(ReadBufferBytes, 0, ReadBufferBytes.Length);

                // The reply has arrived, so the read timer is stopped before it can trigger a
                // resend.
                resetResendTimer();
                Thread.Sleep(1000);

                Log.Debug("Zenrerio", "Bytes Read = " + readBytes.ToString());

                return readBytes;
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Reading ex = " + ex.StackTrace);
                throw;
            }
        }

        private async Task<int> ReadFromSocketAsync()
        {
            Log.Debug("Zenrerio", "Start Reading");

            try
            {
                // Stops the timer before a read that may wait a long time, then stops it again
                // once data arrives.
                resetResendTimer();

                //Start reading from device
                int readBytes = await mSocket.InputStream.ReadAsync(ReadBufferBytes, 0, ReadBufferBytes.Length);

                //Reset the timer
                resetResendTimer();

                Log.Debug("Zenrerio", "Bytes Read = " + readBytes.ToString());

                return readBytes;
            }
            catch (Exception ex)
            {
                Log.Debug("Zenrerio", "Reading ex = " + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Shared by send start, send completion and read completion so the timer never runs across
        /// packets.
        /// </summary>
        private void resetResendTimer()
        {
            //Stop read time listener to make write to stream only one time until data is read
            mReadTimer.Stop();

            // Restores the full retry budget for the next packet.
            mReadTimer.setRetryCount(RetryCount);
        }

        /// <summary>
        /// Thin wrapper that runs one packet write on a new thread. It is never reused.
        /// </summary>
        class WriteThread
        {
            ConnectedBtDevice connectedDevice;
            byte[] data;
            public WriteThread(ConnectedBtDevice connectedDevice, byte[] data)
            {
                this.connectedDevice = connectedDevice;
                this.data = data;
            }

            internal void Start()
            {
                new Thread(
                  () =>
                  {
                      connectedDevice.writeToSocket(this.data);
                  }
                ).Start();
            }
        }
    }
}
