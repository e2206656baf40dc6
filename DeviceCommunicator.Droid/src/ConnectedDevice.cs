/*
 * Base class for the Android Bluetooth connections, holding the state shared between a transport
 * and its callback threads. That state is the monitor callers wait on and writers or timers pulse,
 * the read buffer, the current error and the multi-packet lists. Subclasses implement connect,
 * disconnect, send and cancel. The base supplies read-buffer reset, response validation, optional
 * file logging and a one-shot read timer with a retry count. When the timer fires with no retries
 * left, the base handler stores a timeout error and pulses the monitor to release the waiting
 * caller.
 */
using Android.Bluetooth;
using DeviceCommunicator.Communicator;
using DeviceCommunicator.DependencyServices.Native;
using DeviceCommunicator.Utils;
using Zenrerio.Hydra.ExceptionHandling;
using TalsaVik.DependencyServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using Xamarin.Forms;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth
{
    public abstract class ConnectedDevice : IConnectedDevice
    {
        #region Properties

        /// <summary>
        /// Lock object for Monitor.Wait and Monitor.Pulse between a sending caller and the thread
        /// that completes or fails its command.
        /// </summary>
        internal object monitor;
        /// <summary>
        /// Reply buffer; ResetReadBuffer replaces it with a new 300-byte array, so references
        /// returned earlier keep their old contents.
        /// </summary>
        internal byte[] ReadBufferBytes;
        internal int bytesRead;
        internal IProgress<Dictionary<string, object>> _progress;
        /// <summary>
        /// Fill source for ResetBuffer; the constructor sets all 500 bytes to 0xFF.
        /// </summary>
        internal byte[] _defaultBuffer = new byte[500];

        protected ReadTimer mReadTimer;

        /// <summary>
        /// Connection flags set by code outside this class and returned by the BLE Connect and
        /// Disconnect.
        /// </summary>
        internal bool IsbleConnected = false;
        internal bool IsbledisConnected = false;

        #endregion Properties

        #region IConnectedDevice

        public string Name
        {
            get { return bluetoothDevice.Name; }
        }

        public string Address
        {
            get { return bluetoothDevice.Address; }
        }

        public string Status
        {
            // Reports the device's bond state as text.
            get { return Convert.ToString(bluetoothDevice.BondState); }
        }

        /// <summary>
        /// ResetReadTimer copies this value into the read timer; it is 0 when the constructor
        /// builds the timer.
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Outcome of the current command, written by whichever thread ends it and read by the
        /// waiting caller.
        /// </summary>
        internal Error _error;
        internal bool multiplePackets;
        internal List<byte[]> responsePackets;
        internal List<byte[]> requestPackets;
        internal bool _IsCancelled;
        private int _timeoutMilliSeconds;

        public int TimeoutMilliSeconds
        {
            get
            {
                return _timeoutMilliSeconds;
            }
            set
            {
                _timeoutMilliSeconds = value;
            }
        }

        public abstract byte[] SendPacket(byte[] packet, out Error error);
        public abstract List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0);
        public abstract bool Connect(out Error error);
        public abstract bool Disconnect(out Error error);
        public abstract void CancelCurrentCommand();

        #endregion IConnectedDevice

        internal BluetoothDevice bluetoothDevice { get; set; }

        public ConnectedDevice(BluetoothDevice bluetoothDevice)
        {
            // Sets up the read buffer, the 0xFF fill source, the monitor and a one-second read
            // timer whose Elapsed event calls the overridable MReadTimer_Elapsed.
            this.bluetoothDevice = bluetoothDevice;
            ResetReadBuffer();
            for (int i = 0; i < _defaultBuffer.Length; i++)
            {
                _defaultBuffer[i] = 0xff;
            }
            monitor = new object();
            mReadTimer = new ReadTimer(RetryCount);
            mReadTimer.Interval = 1000;
            mReadTimer.Enabled = false;
            // With AutoReset false, the timer fires once per Start.
            mReadTimer.AutoReset = false;
            mReadTimer.Elapsed += MReadTimer_Elapsed;
            responsePackets = new List<byte[]>();
            requestPackets = new List<byte[]>();
        }

        /// <summary>
        /// Appends the packet as hyphen-separated hex, for example bytes 0x01 0xAB as 01-AB. The
        /// file path is the storage directory, then CommunicationLogs/, then today's date and
        /// fileName. Nothing is written unless logging is on.
        /// </summary>
        internal void WriteToFile(string fileName, byte[] smallPacket)
        {
            if (DeviceCommunicator.DeviceCommInstance.IsLogging)
            {
                // Locking on the instance keeps appends from this device's threads from
                // interleaving.
                lock (this)
                {
                    Error error;
                    var filePath = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APP_LOCAL_STORAGE_DIRECTORY, out error);
                    var tempFile = filePath + "CommunicationLogs/" + DateTime.Now.ToString("yyyy-MM-dd") + fileName;
                    string input = BitConverter.ToString(smallPacket);
                    using (StreamWriter writer = new StreamWriter(tempFile, true))
                    {
                        writer.WriteLine(input);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the byte overload, but writes the string as given.
        /// </summary>
        internal void WriteToFile(string fileName, string data)
        {
            if (DeviceCommunicator.DeviceCommInstance.IsLogging)
            {
                lock (this)
                {
                    Error error;
                    var filePath = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APP_LOCAL_STORAGE_DIRECTORY, out error);
                    var tempFile = filePath + "CommunicationLogs/" + DateTime.Now.ToString("yyyy-MM-dd") + fileName;
                    using (StreamWriter writer = new StreamWriter(tempFile, true))
                    {
                        writer.WriteLine(data);
                    }
                }
            }
        }


        /// <summary>
        /// Gives ReadBufferBytes a new 300-byte array filled from _defaultBuffer and resets
        /// bytesRead to 0.
        /// </summary>
        internal void ResetReadBuffer()
        {
            ReadBufferBytes = new byte[300];
            ResetBuffer(ReadBufferBytes);
            bytesRead = 0;
        }

        /// <summary>
        /// Modify this only if you know what you are doing!
        /// 
        /// This function copies the default bytes into the buffer,
        /// if the buffer is shorter than the default buffer.
        /// </summary>
        internal void ResetBuffer(byte[] buffer)
        {
            // A buffer of 500 bytes or more is left unchanged, and so is null.
            if (buffer != null && buffer.Length < _defaultBuffer.Length)
            {
                Array.Copy(_defaultBuffer, buffer, buffer.Length);
            }
        }

        protected virtual void MReadTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DependencyService.Get<ILogger>().Debug("ConnectedDevice", "Read timer elapsed");
            // With RetryCount 3, ResetReadTimer sets the count to 3 and Start lowers it to 2, so
            // when the timer fires only _error is cleared and the timer is not restarted. With
            // RetryCount 1 the count is 0, and the timeout path runs.
            if (mReadTimer.getRetryCount() > 0)
            {
                _error = null;
            }
            else
            {
                lock (monitor)
                {
                    // Stops the timer and restores the retry count before storing the timeout
                    // error and pulsing the waiter.
                    ResetReadTimer();

                    _error = new Error();
                    _error.Data = new Exception("Communication timeout after " + RetryCount + " retries");

                    Monitor.Pulse(monitor);
                }
            }
        }

        /// <summary>
        /// A reply is valid when it has more than 3 bytes and its byte 3 equals the request's byte
        /// 3 plus one; the request must have at least 4 bytes.
        /// </summary>
        internal bool ValidateResponse(byte[] item, byte[] data)
        {
            bool v = data.Length > 3 && data[3] == (item[3] + 1) ? true : false;
            return v;
        }

        protected void ResetReadTimer()
        {
            mReadTimer.Stop();
            mReadTimer.setRetryCount(RetryCount);
        }

        /// <summary>
        /// A System.Timers.Timer that counts its own starts: each Start lowers the retry count by
        /// one. Start is hidden with new, so only calls made through a ReadTimer reference lower
        /// the count.
        /// </summary>
        protected class ReadTimer : System.Timers.Timer
        {
            private int mRetryCount;

            public ReadTimer(int retryCount)
            {
                mRetryCount = retryCount;
            }

            public new void Start()
            {
                base.Start();
                mRetryCount--;
            }

            public int getRetryCount()
            {
                return mRetryCount;
            }

            public void setRetryCount(int retryCount)
            {
                mRetryCount = retryCount;
            }
        }
    }
}
