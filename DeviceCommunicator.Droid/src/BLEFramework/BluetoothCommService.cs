/*
 * Runs an Android bound service that moves bytes between app code and one BLE peripheral through
 * the HONBleManager library. Clients bind, get the service object through BluetoothBinder, and
 * call setParameters, which sets connection options and starts a filtered scan. BleConnect records
 * a ConnectedBleDevice and asks the manager to connect. The manager then calls BleProfileListener,
 * which sets the MTU, enables notifications and starts a writer thread. That thread drains
 * mTxDataQueue in MTU-sized chunks. Incoming notifications are reassembled into packets on
 * connectedble, which is shared with the waiting caller through its monitor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using DeviceCommunicator.Droid.Communicator.Bluetooth.BLEFramework;
using Java.Util.Concurrent.Atomic;
using Morley.Hydra.ExceptionHandling;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Context = Android.Content.Context;
using Debug = Android.Util.Debug;
using Log = Android.Util.Log;
using Thread = System.Threading.Thread;
using DeviceCommunicator.Utils;
using Com.Honeywell.Mobile.Android.Ble;
using Com.Honeywell.Mobile.Android.Ble.Helper;
using DeviceCommunicator.Views;
using Com.Honeywell.Mobile.Android.Ble.Listener;
using Android.Content.Res;
using Com.Honeywell.Mobile.Android.Ble.Scanner;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth.BLEFramework
{
    /// <summary>
    /// The Name attribute fixes the Java class name Android uses for this service, so it must match
    /// the manifest entry that declares it.
    /// </summary>
    [Service(Name = "com.honeywell.bcs.bacshark.BluetoothCommService")]
    public class BluetoothCommService : global::Android.App.Service
    {

        private Android.Content.Context mContext;


        /// <summary>
        /// Binder handed to bound clients so they can reach the live service instance and call its
        /// methods directly in the same process.
        /// </summary>
        public class BluetoothBinder : Binder
        {
            public BluetoothBinder(BluetoothCommService service)
            {
                this.mService = service;
            }

            public BluetoothCommService mService { get; private set; }

        }
        /// <summary>
        /// Static process-wide flag, true from OnCreate until OnDestroy, so code that cannot reach
        /// the instance can check whether the service exists.
        /// </summary>
        public static bool SERVICE_CONNECTED = false;
        public HONBleManager mHONBleManager;
        private const String TAG = "BluetoothCommService";
        BleProfileListener mBleProfileListener;
        /// <summary>
        /// Only BluetoothRead and ClearReadQueue touch this in the code shown; notification data
        /// goes to connectedble.ReadBufferBytes instead. It is null until startWriteThread runs and
        /// again after stopWriteThread.
        /// </summary>
        private ConcurrentQueue<byte> mRxDataQueue;
        /// <summary>
        /// Bytes waiting to be sent, filled by BluetoothWrite and drained by WriteThreadWorker;
        /// null before the first connection and after teardown.
        /// </summary>
        public ConcurrentQueue<byte> mTxDataQueue;
        private Thread mWriteThread;

        private ParcelUuid BACNET_SERVICE_UUID = ParcelUuid.FromString("0003CDD0-0000-1000-8000-00805f9b0131");
        private ParcelUuid BACNET_TXCHAR_UUID = ParcelUuid.FromString("0003CDD1-0000-1000-8000-00805f9b0131");
        private ParcelUuid BACNET_RXCHAR_UUID = ParcelUuid.FromString("0003CDD2-0000-1000-8000-00805f9b0131");

        BleScanListener mBleScanListener = null;

        /// <summary>
        /// Keeps the writer loop running: set true by startWriteThread, false by stopWriteThread,
        /// and checked at the start of each pass.
        /// </summary>
        private AtomicBoolean writeLock = new AtomicBoolean(false);
        private volatile Object mWriteBufferLock = new Object();
        private volatile Object mReadBufferLock = new Object();

        /// <summary>
        /// Set by stopWriteThread and not reset anywhere in this class; once set, BluetoothWrite no
        /// longer recreates a null queue and drops the data.
        /// </summary>
        private bool unHandledThreadStop;
        /// <summary>
        /// Device of the current connection, set in OnBleConnected and cleared in stopWriteThread;
        /// isDeviceConnected, BleDisconnect and the writer thread all depend on it.
        /// </summary>
        private BluetoothDevice mDevice;

        private const int DEFALUT_BLE_APP_MTU = 20;
        /// <summary>
        /// Largest payload per write request; starts at 20 and is replaced with mtu - 3 when
        /// OnMtuChanged reports success.
        /// </summary>
        private int mBleAppMtu = DEFALUT_BLE_APP_MTU;

        /// <summary>
        /// These three flags are decoded by setParameters and read in OnBleConnected, so they must
        /// be set before the connection completes.
        /// </summary>
        bool enableConnectionParams = false;
        bool mtu64 = false;
        bool handshake = false;
        public ConnectedDevice connectedble;

        private IBinder binder;


        public override IBinder OnBind(Intent intent)
        {
            binder = new BluetoothBinder(this);
            return binder;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            mContext = this;
            SERVICE_CONNECTED = true;
            // Debug level is a static on the manager and is set before GetInstance, so the
            // instance is built with verbose logging.
            HONBleManager.MDebugLevel = HONBleManager.DebugLevelV;
            try
            {
                mHONBleManager = HONBleManager.GetInstance(mContext);
                mBleProfileListener = new BleProfileListener(this);
                // From here on every connection event for this service goes to
                // mBleProfileListener. If GetInstance or registration throws, the error is only
                // logged and mHONBleManager may stay null.
                mHONBleManager.RegisterProfileListener(mBleProfileListener);
            }
            catch (Exception ex)
            {

                HONLogger.ErrorLog(TAG, "BluetoothCommService=" + ex.ToString());
            }

        }


        public override bool OnUnbind(Intent intent)
        {
            return base.OnUnbind(intent);
        }
        public override void OnDestroy()
        {

            try
            {
                // Unregistering first stops further callbacks from calling startWriteThread while
                // the rest of teardown runs.
                mHONBleManager.UnregisterProfileListener(mBleProfileListener);
            }
            catch (Exception ex)
            {

            }
            StopBleScan();

            // BleDisconnect must run before stopWriteThread, because stopWriteThread clears
            // mDevice and BleDisconnect does nothing when mDevice is null.
            BleDisconnect();
            stopWriteThread();
            mTxDataQueue = null;
            mRxDataQueue = null;
            mHONBleManager.UnregisterFromRuntime();

            SERVICE_CONNECTED = false;
            base.OnDestroy();
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            // Disconnects through the ConnectedBleDevice when the app's task is swiped away. It
            // needs the manager and a device recorded by BleConnect, and the error result is not
            // examined.
            if (mHONBleManager!=null && connectedble != null && connectedble.bluetoothDevice != null)
            {
                Morley.Hydra.ExceptionHandling.Error error;
                connectedble.Disconnect(out error);
            }
        }


        /// <summary>
        /// True between OnBleConnected and the next stopWriteThread (disconnect or destroy), since
        /// those are the only places mDevice is set or cleared.
        /// </summary>
        public bool isDeviceConnected()
        {
            if (mDevice != null)
                return true;

            return false;

        }

        /// <summary>
        /// Copies at most 512 queued bytes into Byte, widening each to uint, and reports the count
        /// in ByteRead. The caller's array must hold 512 elements. ByteRead stays 0 when the queue
        /// is null or empty.
        /// </summary>
        public void BluetoothRead(ref uint ByteRead, ref uint[] Byte)
        {
            DateTime currentDate = DateTime.UtcNow;
            uint i;
            i = 0;
            ByteRead = 0;

            if (mRxDataQueue == null)
                return;


            // The read lock keeps ClearReadQueue from emptying the queue partway through a copy.
            lock (mReadBufferLock)
            {
                if (mRxDataQueue.Count > 0)
                {
                    byte bt;
                    while ((i < 512) && (mRxDataQueue.TryDequeue(out bt)))
                    {
                        Byte[i++] = bt;
                    }

                    ByteRead = i;
                    HONLogger.DebugLog(TAG, "BluetoothRead=" + currentDate + "ByteRead=" + ByteRead);
                }
            }
        }
        /// <summary>
        /// Decodes arg as decimal digit masks, then starts scanning. For example, arg 111 gives 111
        /// &amp; 100 = 100, 111 &amp; 10 = 10 and 111 &amp; 1 = 1, so all three flags are set. arg
        /// 10 sets only mtu64. The flags are cleared first, so each call replaces the earlier
        /// choice.
        /// </summary>
        public void setParameters(int arg)
        {
            enableConnectionParams = false;
            mtu64 = false;
            handshake = false;

            HONLogger.DebugLog("setParameters", "arg =" + arg + "enableConnectionParams=" + enableConnectionParams + "mtu64=" + mtu64 + "handshake=" + handshake);
            if ((arg & 100) == 100)
            { enableConnectionParams = true; }
            if ((arg & 10) == 10)
            { mtu64 = true; }
            if ((arg & 1) == 1)
            { handshake = true; }
            HONLogger.DebugLog("setParameters", "arg =" + arg + "enableConnectionParams=" + enableConnectionParams + "mtu64=" + mtu64 + "handshake=" + handshake);
            // StartBleScan does nothing while a scan listener already exists, so a repeated call
            // only updates the flags.
            StartBleScan();
        }
        /// <summary>
        /// Appends the first NumBytes bytes of Byte to the send queue; the writer thread sends them
        /// later. Byte must hold at least NumBytes elements. When the queue is null it is created,
        /// unless teardown has already happened, in which case the call returns and the data is
        /// lost.
        /// </summary>
        public void BluetoothWrite(int NumBytes, byte[] Byte)
        {
            HONLogger.DebugLog(TAG, "BluetoothWrite=" + "NumBytes=" + NumBytes + "mTxDataQueue=" + mTxDataQueue);
            int bytes = NumBytes;
            if (mTxDataQueue == null)
            {
                if (!unHandledThreadStop)
                    mTxDataQueue = new ConcurrentQueue<byte>();
                else
                    return;
            }
            // Enqueuing under the write lock means the writer thread takes either none or all of
            // one call's bytes in a given pass, never bytes from two calls mixed into one pass.
            lock (mWriteBufferLock)
            {
                for (int i = 0; i < NumBytes; i++)
                    mTxDataQueue.Enqueue((byte)(Byte[i] & 0xFF));
            }
            HONLogger.DebugLog(TAG, "BluetoothWrite exit =" + "NumBytes=" + NumBytes);
        }

        /// <summary>
        /// Discards unsent bytes. mTxDataQueue must exist, meaning the writer thread has been
        /// started and not stopped, or the loop throws.
        /// </summary>
        public void ClearWriteQueue()
        {
            lock (mWriteBufferLock)
            {
                byte b;
                while (mTxDataQueue.TryDequeue(out b))
                { }

            }
        }

        /// <summary>
        /// Same pattern as ClearWriteQueue for received bytes, with the same requirement that
        /// startWriteThread has created the queue.
        /// </summary>
        public void ClearReadQueue()
        {
            lock (mReadBufferLock)
            {
                byte b;
                while (mRxDataQueue.TryDequeue(out b))
                { }

            }
        }

        public void StartBleScan()
        {
            HONLogger.DebugLog(TAG, "StarBleScan");
            // A non-null listener marks a scan in progress, so a second call does not start a
            // parallel scan.
            if (mBleScanListener == null)
            {
                mBleScanListener = new BleScanListener(this);
                IList<HONScanFilter> scanFilterList = new List<HONScanFilter>();
                // The filter lets through only the single fixed device address, so scan results
                // come only from that peripheral.
                HONScanFilter filter = new HONScanFilter.Builder()
                       .RegisterDeviceAddress("D1:D9:D5:F3:56:1C")
                       .Build();
                scanFilterList.Add(filter);

                try
                {
                    mHONBleManager.StartBleScan(scanFilterList, mBleScanListener);
                }
                catch (Exception ex)
                {
                    HONLogger.ErrorLog(TAG, "StartBleScan =" + ex.ToString());
                    // Clearing the listener after a failed start lets a later call try again.
                    mBleScanListener = null;
                }
            }
        }

        public void StopBleScan()
        {
            HONLogger.DebugLog(TAG, "StopBleScan");
            if (mBleScanListener != null)
            {
                try
                {
                    mHONBleManager.StopBleScan(mBleScanListener);
                }
                catch (Exception ex)
                {
                    HONLogger.ErrorLog(TAG, "StopBleScan =" + ex.ToString());
                }
                mBleScanListener = null;
            }
        }

        /// <summary>
        /// connectedble is set before the connect request because every BleProfileListener callback
        /// locks connectedble.monitor, and that would throw if it were still null. A null device or
        /// a missing manager makes the call do nothing.
        /// </summary>
        public void BleConnect(ConnectedBleDevice device)
        {
            HONLogger.DebugLog(TAG, "BleConnect");
            if (device != null)
            {
                if (mHONBleManager != null)
                {
                    connectedble = device;
                    try
                    {
                        mHONBleManager.BleConnect(device.bluetoothDevice);
                    }
                    catch (Exception ex)
                    {
                        HONLogger.ErrorLog(TAG, "BleConnect=" + ex.ToString());
                    }
                }
            }
        }

        static void Disconnect()
        {
        }

        /// <summary>
        /// Forces a disconnect of the current device. The resulting OnBleDisconnected callback, if
        /// the manager sends one, is what stops the writer thread.
        /// </summary>
        public void BleDisconnect()
        {
            HONLogger.DebugLog(TAG, "BleDisconnect");
            if ((mDevice != null))
            {
                if (mHONBleManager != null)
                {
                    try
                    {
                        mHONBleManager.BleforceDisconnect(mDevice);
                    }
                    catch (Exception ex)
                    {
                        HONLogger.ErrorLog(TAG, "BleDisconnect=" + ex.ToString());
                    }
                }
            }

        }

        /// <summary>
        /// Safe to call more than once, as OnBleConnected and OnMtuChanged both do: queues that
        /// already exist are kept and only one writer thread is created.
        /// </summary>
        void startWriteThread()
        {
            writeLock.Set(true);
            if (mTxDataQueue == null)
                mTxDataQueue = new ConcurrentQueue<byte>();
            if (mRxDataQueue == null)
                mRxDataQueue = new ConcurrentQueue<byte>();
            if (mWriteThread == null)
            {
                mWriteThread = new Thread(() => WriteThreadWorker(this))
                {
                    Name = "BluetoothWriteThread"
                };
                mWriteThread.Start();
            }
        }

        /// <summary>
        /// Tears down a session: it stops the writer, drops both queues with any bytes still in
        /// them, forgets the device and blocks BluetoothWrite from making a new queue.
        /// </summary>
        void stopWriteThread()
        {
            writeLock.Set(false);
            if (mWriteThread != null)
            {
                try
                {
                    mWriteThread.Abort();
                }
                catch (Exception ex)
                {

                }
                mWriteThread = null;
            }
            mTxDataQueue = null;
            mRxDataQueue = null;
            mDevice = null;
            unHandledThreadStop = true;
        }

        /// <summary>
        /// Loops while writeLock is true. Each pass takes up to mBleAppMtu bytes and sends them as
        /// one write request. For example, 50 queued bytes with an MTU value of 20 are sent as 20,
        /// 20 and 10 bytes over three passes. When the queue is empty the pass just repeats.
        /// </summary>
        void WriteThreadWorker(BluetoothCommService self)
        {

            while (self != null && self.writeLock.Get())
            {
                byte[] buffer = null;
                // The queue reference is copied once per pass, so stopWriteThread setting the
                // field to null cannot affect a chunk already being built; the next pass sees null
                // and ends the thread.
                var txQueue = self.mTxDataQueue;
                if (txQueue==null)
                     return;
                lock (mWriteBufferLock)
                {
                    int txLength = txQueue.Count <= self.mBleAppMtu ? txQueue.Count : self.mBleAppMtu;
                    if (txLength > 0)
                    {
                        buffer = new byte[txLength];
                        int i = 0;
                        byte b;
                        while (i < txLength && txQueue.TryDequeue(out b))
                        {
                            buffer[i++] = b;
                        }
                    }
                }

                if (buffer != null)
                {
                    try
                    {
                        bool sendRecvd;
                        bool isAckRequired = true;
                        // Data goes to the RX characteristic of the BACnet service on mDevice. A
                        // failed or throwing write is only logged, and the dequeued bytes are not
                        // put back.
                        sendRecvd = self.mHONBleManager.BleWriteRequest(self.mDevice, self.BACNET_SERVICE_UUID, self.BACNET_RXCHAR_UUID, buffer, 2);
                        HONLogger.DebugLog(TAG, "WriteThreadWorker sent Ble Reuest=" + sendRecvd);
                    }
                    catch (Exception ex)
                    {
                        HONLogger.ErrorLog(TAG, "WriteThreadWorker = " + ex.ToString());
                    }
                }

            }

        }

        /// <summary>
        /// Receives connection, notification and MTU events from the manager for the whole service.
        /// It drives the handshake with the thread waiting on connectedble.monitor.
        /// </summary>
        public class BleProfileListener : CysaBex
        {
            private object mutex = new object();
            private int iterator = 0;
            /// <summary>
            /// Reused for every progress report, so the dictionary passed to _progress.Report is
            /// cleared on the next notification.
            /// </summary>
            private Dictionary<string, object> report = new Dictionary<string, object>();
            BluetoothCommService mBluetoothCommService;
            public BleProfileListener(BluetoothCommService BluetoothCommService)
            {
                mBluetoothCommService = BluetoothCommService;
            }

            public override void OnBleConnected(BluetoothDevice device)
            {
                HONLogger.DebugLog(TAG, "onBleConnected=" + device.Address);
                // mDevice is stored first so the writer thread started below has a target.
                mBluetoothCommService.mDevice = device;

                if (mBluetoothCommService.enableConnectionParams)
                {
                    try
                    {
                        mBluetoothCommService.mHONBleManager.ConfigureConnectionParameters(device, 1);
                    }
                    catch (Exception Ex)
                    {
                        DependencyService.Get<TalsaVik.DependencyServices.ILogger>().Error(TAG, "Exception OnBleConnected...", Ex);
                    }
                }

                try
                {
                    if (mBluetoothCommService.mtu64)
                    {
                        // Requests an MTU of 64 or 23. The result comes back through OnMtuChanged,
                        // which updates mBleAppMtu and enables notifications again.
                        mBluetoothCommService.mHONBleManager.ConfigureMTU(device, 64);
                    }
                    else
                    {
                        mBluetoothCommService.mHONBleManager.ConfigureMTU(device, 23);
                    }
                }
                catch (Exception ex)
                {
                    HONLogger.ErrorLog(TAG, "onBleConnected/ConfigureMTU=" + ex.ToString());
                }

                try
                {
                    // Subscribes to the TX characteristic through its client configuration
                    // descriptor so the peripheral's replies arrive in OnBleNotification.
                    mBluetoothCommService.mHONBleManager.BleEnableNotification(device, true, mBluetoothCommService.BACNET_SERVICE_UUID, mBluetoothCommService.BACNET_TXCHAR_UUID, BluetoothUuid.CccUuid);
                    mBluetoothCommService.startWriteThread();
                }
                catch (Exception ex)
                {
                    HONLogger.ErrorLog(TAG, "onBleConnected=" + ex.ToString());
                }


                // The flags are set under the monitor and Pulse wakes one thread waiting on it, so
                // the waiter sees the new state once it holds the lock again.
                lock (mBluetoothCommService.connectedble.monitor)
                {
                    mBluetoothCommService.connectedble.IsbleConnected = true;
                    mBluetoothCommService.connectedble.IsbledisConnected = false;
                    System.Threading.Monitor.Pulse(mBluetoothCommService.connectedble.monitor);
                }


            }

            public override void OnBleDisconnected(BluetoothDevice device)
            {
                try
                {
                    HONLogger.DebugLog(TAG, "onBleDisconnected=" + device.Address);
                    // The queues and mDevice are dropped before the waiter is woken, so by the
                    // time it checks, IsbledisConnected already matches the service state.
                    mBluetoothCommService.stopWriteThread();
                    lock (mBluetoothCommService.connectedble.monitor)
                    {
                        mBluetoothCommService.connectedble.IsbleConnected = false;
                        mBluetoothCommService.connectedble.IsbledisConnected = true;
                        System.Threading.Monitor.Pulse(mBluetoothCommService.connectedble.monitor);
                    }
                    // Tells Xamarin.Forms subscribers of "BLEAdapterStatus" that the link has
                    // gone, using "TurnedOff" as the sender.
                    MessagingCenter.Send<string>("TurnedOff", "BLEAdapterStatus");
                }
                catch (Exception ex)
                {
                    HONLogger.ErrorLog(TAG, "OnBleDisconnected=" + ex.ToString());
                }
            }

            public override void OnBleError(BluetoothDevice device, string message, int errorCode)
            {
                HONLogger.DebugLog(TAG, "OnBleError=" + device.Address + message + errorCode);
                try
                {
                    // Any error reported for a device ends that connection. Cleanup is left to
                    // OnBleDisconnected.
                    mBluetoothCommService.mHONBleManager.BleforceDisconnect(device);
                }
                catch (Exception ex)
                {
                    HONLogger.ErrorLog(TAG, "OnBleError=" + ex.ToString());
                }
            }

            public override void OnBleRead(BluetoothDevice device, BluetoothGattCharacteristic characteristic)
            {
                HONLogger.DebugLog(TAG, "onBleRead=" + device.Address);
            }

            public override void OnBleWrite(BluetoothDevice device, BluetoothGattCharacteristic characteristic)
            {
                HONLogger.DebugLog(TAG, "onBleWrite=" + device.Address);
            }

            /// <summary>
            /// Packets can span notifications, because bytesRead and ReadBufferBytes live on
            /// connectedble. For example, [0x01,0x02] then [0x03,253] store bytes at indexes 0 to
            /// 3, then emit a 4-byte response and reset bytesRead to 0.
            /// </summary>
            public override void OnBleNotification(BluetoothDevice device, BluetoothGattCharacteristic characteristic)
            {
                var data = characteristic.GetValue();
                bool isLastBytePacket = false;
                // This loop variable hides the iterator field. data?.Length compared to an int is
                // false when data is null, so a null value adds nothing to the buffer.
                for (var iterator = 0; iterator < data?.Length; iterator++)
                {
                    bool fitsInBuffer = mBluetoothCommService.connectedble.bytesRead >= 0
                        && mBluetoothCommService.connectedble.bytesRead < mBluetoothCommService.connectedble.ReadBufferBytes.Length;
                    // Byte value 253 ends a packet and is kept as its last byte. When the buffer
                    // is full, further bytes are dropped and bytesRead stops growing, but 253
                    // still resets the buffer.
                    if (data[iterator] != 253)
                    {
                        if (fitsInBuffer)
                            mBluetoothCommService.connectedble.ReadBufferBytes[mBluetoothCommService.connectedble.bytesRead] = data[iterator];
                    }
                    else if (data[iterator] == 253)
                    {
                        isLastBytePacket = true;
                        if (fitsInBuffer)
                        {
                            mBluetoothCommService.connectedble.ReadBufferBytes[mBluetoothCommService.connectedble.bytesRead] = data[iterator];
                            var response = new byte[mBluetoothCommService.connectedble.bytesRead + 1];
                            Array.Copy(mBluetoothCommService.connectedble.ReadBufferBytes, 0, response, 0, mBluetoothCommService.connectedble.bytesRead + 1);
                            mBluetoothCommService.connectedble.responsePackets.Add(response);
                            mBluetoothCommService.connectedble.WriteToFile("OnBleNotificationResponse.txt", response);
                        }
                        // A fresh 300-byte array replaces the buffer after each terminator, so the
                        // response just stored never shares storage with later data.
                        mBluetoothCommService.connectedble.ReadBufferBytes = new byte[300];
                    }

                    if (isLastBytePacket)
                    {
                        mBluetoothCommService.connectedble.bytesRead = 0;
                        isLastBytePacket = false;
                    }
                    else if (fitsInBuffer)
                    {
                        mBluetoothCommService.connectedble.bytesRead++;
                    }
                }
                try
                {
                    report.Clear();
                    // Reports the share of expected responses received: 3 responses for 4 requests
                    // gives 75%. With zero requests the division throws, and the exception is only
                    // written to the console.
                    report.Add(DeviceCommunicator.Utils.Constants.MESSAGE, "Receiving " + (mBluetoothCommService.connectedble.responsePackets.Count * 100 / mBluetoothCommService.connectedble.requestPackets.Count) + "%");
                    mBluetoothCommService.connectedble._progress.Report(report);
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex);

                }
                if (mBluetoothCommService.connectedble.responsePackets.Count > 0)
                {
                    // Wakes the waiter when the newest response has 0x65 at index 3, or once every
                    // request has a response.
                    if ((mBluetoothCommService.connectedble.responsePackets.Last().Length > 3 && mBluetoothCommService.connectedble.responsePackets?.Last()[3] == 0x65)
                        || (mBluetoothCommService.connectedble.responsePackets.Count == mBluetoothCommService.connectedble.requestPackets.Count))
                    {
                        lock (mBluetoothCommService.connectedble.monitor)
                        {
                            System.Threading.Monitor.Pulse(mBluetoothCommService.connectedble.monitor);
                        }
                    }
                }
            }

            /// <summary>
            /// Status 0 is GATT success. The usable payload becomes mtu - 3, so 64 gives 61 and 23
            /// gives 20. Notifications are enabled again and the writer thread is started, which
            /// has no extra effect if it is already running.
            /// </summary>
            public override void OnMtuChanged(BluetoothDevice device, int mtu, int status)
            {
                if (status == 0)
                {
                    mBluetoothCommService.mBleAppMtu = mtu - 3;
                    try
                    {
                        mBluetoothCommService.mHONBleManager.BleEnableNotification(device, true, mBluetoothCommService.BACNET_SERVICE_UUID, mBluetoothCommService.BACNET_TXCHAR_UUID, BluetoothUuid.CccUuid);
                        mBluetoothCommService.startWriteThread();
                    }
                    catch (Exception ex)
                    {
                        HONLogger.ErrorLog(TAG, "onBleConnected=" + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Receives scan results from StartBleScan's filtered scan.
        /// </summary>
        public class BleScanListener : HONScanListener
        {
            BluetoothCommService mBluetoothCommService;

            bool isConnecting = false;

            public BleScanListener(BluetoothCommService BluetoothCommService)
            {
                mBluetoothCommService = BluetoothCommService;
            }

            /// <summary>
            /// Logs each result and sets isConnecting on the first one. No connection is made here;
            /// BleConnect must still be called by other code.
            /// </summary>
            public override void OnBleScanResult(int callbackType, HONScanResult result)
            {

                HONLogger.DebugLog(TAG, "onBleScanResult =" + result.Device.Address);
                if (!isConnecting)
                {
                    isConnecting = true;
                }
            }

        }
    }
}
