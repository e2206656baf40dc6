/*
 * Holds the state a connected device shares between the thread sending a command and the code that
 * receives replies or times out. Subclass senders lock monitor and wait on it. MReadTimer_Elapsed,
 * raised by the retry timer, sets _error and pulses monitor once retries run out. The class also
 * forwards Name, Address and Status to the native device and keeps the read buffer and the request
 * and response lists. When logging is on, it appends communication logs to a dated file.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.PCLTimers;
using System.IO;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth
{
    public abstract class ConnectedDevice : IConnectedDevice
    {

		/// <summary>
		/// Lock and wait object shared by sender and receiver. Every Wait and Pulse on it must
		/// happen while holding it.
		/// </summary>
		public ErrorMonitor monitor;
        public byte[] ReadBufferBytes;
        public int bytesRead;
        protected ReadTimer mReadTimer;
        protected Error _error;
        public IProgress<Dictionary<string, object>> _progress;
        protected bool multiplePackets;
        public List<byte[]> responsePackets;
        public List<byte[]> requestPackets;
        /// <summary>
        /// Checked by the send loops before each request or chunk. Each send clears it when it
        /// starts.
        /// </summary>
        protected bool _IsCancelled;

        public abstract byte[] SendPacket(byte[] packet, out Error error, bool divideTo20BytePackets = true);
        public abstract List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool IsEventCommand = false);
        public abstract List<byte[]> SendPackets1(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 100, bool divideTo20BytePackets = true, bool IsEventCommand = false);
        public abstract bool Connect(out Error error);
        public abstract bool Disconnect(out Error error);
        public abstract void CancelCurrentCommand();

        public IBluetoothDevice bluetoothDevice { get; set; }
        public string Name
        {
            get
            {
                return bluetoothDevice.Name();
            }
        }
        public string Address
        {
            get
            {
                return bluetoothDevice.Address();
            }
        }
        public string Status
        {
            get
            {
                return bluetoothDevice.Status();
            }
        }

        public int RetryCount { get; set; }

        public bool IsbleConnected;
        public bool IsbledisConnected;

        #region private 
        private int _timeoutMilliSeconds;
        /// <summary>
        /// 500 bytes, set to 0xFF in the constructor; ResetBuffer copies from it.
        /// </summary>
        protected byte[] _defaultBuffer = new byte[500];
        #endregion

        #region public

        public int TimeoutMilliSeconds { get => _timeoutMilliSeconds; set => _timeoutMilliSeconds = value; }

        #endregion

        #region constructor

        public ConnectedDevice(IBluetoothDevice bluetoothDevice)
        {
            this.bluetoothDevice = bluetoothDevice;
            this.ResetReadBuffer();
            for (int i = 0; i < _defaultBuffer.Length; i++)
            {
                _defaultBuffer[i] = (byte)0xFF;
            }
            monitor = new ErrorMonitor();
            // RetryCount is still 0 when the timer is built. ResetReadTimer loads the current
            // value later.
            mReadTimer = new ReadTimer(RetryCount);
            mReadTimer.Interval = TimeSpan.FromSeconds(1);
            mReadTimer.IntervalPassed += MReadTimer_Elapsed;
            responsePackets = new List<byte[]>();
            requestPackets = new List<byte[]>();
        }

        #endregion

        /// <summary>
        /// Logs the bytes as hex pairs joined by hyphens, so {0x0A, 0xFF} is written as 0A-FF.
        /// </summary>
        public void WriteToFile(string fileName, byte[] smallPacket)
        {
            string str = BitConverter.ToString(smallPacket);
            WriteToFile(fileName, str);
        }
        public void WriteToFile(string fileName, string data)
        {
            // Does nothing unless logging is switched on in DeviceCommunicator.DeviceCommInstance.
            if (DeviceCommunicator.DeviceCommInstance.IsLogging)
            {
                // Serializes writers on this device so that lines from two threads do not
                // interleave. The async storage calls are blocked on through Result.
                lock (this)
                {
                    string sFolderToSupportFilePath = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APPLICATION_DATA_FILDER_PATH, out Error error);
                    XamStorage.IFolder folder = XamStorage.FileSystem.Current.GetFolderFromPathAsync(sFolderToSupportFilePath).Result.CreateFolderAsync("CommunicationLogs", XamStorage.CreationCollisionOption.OpenIfExists).Result;
                    // The file name is the current date as yyyy-MM-dd followed by fileName, inside
                    // CommunicationLogs under the application data folder. It is opened without
                    // truncating.
                    System.IO.StreamWriter file = new System.IO.StreamWriter(folder.CreateFileAsync(DateTime.Now.ToString("yyyy-MM-dd") + fileName, XamStorage.CreationCollisionOption.OpenIfExists).Result.OpenAsync(XamStorage.FileAccess.ReadAndWrite).Result);
                    try
                    {
                        // Seeks to the end so each call appends a line rather than overwriting
                        // from the start.
                        file.BaseStream.Seek(0, SeekOrigin.End);
                        file.WriteLine(data);
                    }
                    finally
                    {
                        file.Dispose();
                    }
                }

            }
        }

        protected void ResetReadBuffer()
        {
            ReadBufferBytes = new byte[5000];
            ResetBuffer(ReadBufferBytes);
            bytesRead = 0;
        }
        /// <summary>
        /// Copies 0xFF into buffer only when it is non-null and shorter than _defaultBuffer;
        /// otherwise the buffer is left as it is.
        /// </summary>
        protected void ResetBuffer(byte[] buffer)
        {
            if (buffer != null && buffer.Length < this._defaultBuffer.Length)
            {
                Array.Copy(_defaultBuffer, buffer, buffer.Length);
            }
        }

        protected virtual void MReadTimer_Elapsed(object sender, EventArgs e)
        {
            DependencyService.Get<ILogger>().Debug("ConnectedDevice", "Read timer elapsed");
            // While retries remain, a tick only clears _error and the sender keeps waiting. At
            // zero, the sender is woken with a timeout error.
            if (mReadTimer.getRetryCount() > 0)
            {
                _error = null;
            }
            else
            {
                lock (monitor)
                {
                    // Stops the timer and reloads RetryCount before failing, so the next command
                    // starts with the full retry count.
                    ResetReadTimer();
                    _error = new Error();
                    // With RetryCount 3, the message reads "Communication timeout after 3
                    // retries".
                    _error.Data = new Exception("Communication timeout after " + RetryCount + " retries");
                    // Wakes a sender waiting on monitor, which then picks up this _error.
                    System.Threading.Monitor.Pulse(monitor);
                }
            }
        }

        protected bool ValidateResponse(byte[] item, byte[] data)
        {
            // A reply matches when it has more than 3 bytes and its byte 3 equals the request's
            // byte 3 plus one, e.g. 0x10 answered by 0x11. The sum is an int, so a request byte of
            // 255 matches nothing.
            return data.Length > 3 && data[3] == item[3] + 1;
        }
        protected void ResetReadTimer()
        {
            mReadTimer.Stop();
            mReadTimer.setRetryCount(RetryCount);
        }
        protected class ReadTimer : CountUpTimer
        {

            private int mRetryCount; //how much time allow to retry

            public ReadTimer(int retryCount) : base(TimeSpan.FromSeconds(0)) //use base to call base constructor 
            {
                this.mRetryCount = retryCount;
            }

            /// <summary>
            /// Hides CountUpTimer.Start rather than overriding it. A start through a ReadTimer
            /// reference uses up one retry; a call through a CountUpTimer reference does not
            /// decrement the count.
            /// </summary>
            public void Start()
            {
                base.Start();
                this.mRetryCount--;
            }

            public int getRetryCount()
            {
                return this.mRetryCount;
            }

            public void setRetryCount(int retryCount)
            {
                this.mRetryCount = retryCount;
            }
        }
    }
}
