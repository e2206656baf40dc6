/*
 * Runs an Android bound service that scans for, connects to and exchanges bytes with one BLE
 * device through the HONBleManager library. Callers bind through OnBind, call setParameters to
 * choose connection options and start a scan, then call BleConnect with a device. The manager's
 * callbacks arrive in BleProfileListener, which records the device, configures the MTU and
 * notifications, and starts a background write thread. Outgoing bytes go from BluetoothWrite into
 * mTxDataQueue, and that thread sends them in MTU-sized chunks; incoming notifications are rebuilt
 * into end-byte-terminated frames on connectedble, whose monitor is pulsed to wake waiters.
 * stopWriteThread runs on disconnect and destroy, and clears the queues and the device.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Com.Honeywell.Mobile.Android.Ble.Helper;
using Com.Honeywell.Mobile.Android.Ble.Listener;
using Com.Honeywell.Mobile.Android.Ble.Scanner;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Java.Util.Concurrent.Atomic;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth.BLEFramework
{
    using DependencyService = Xamarin.Forms.DependencyService;
    /// <summary>
    /// The service is exposed to Android under a fixed component name, so intents that bind it must
    /// use that name.
    /// </summary>
    [Service(Name = "com.honeywell.bcs.bacshark.BluetoothCommService")]
    public class BluetoothCommService : Service
    {
        
        /// <summary>
        /// Service UUID that every notification enable and write request addresses.
        /// </summary>
        private readonly ParcelUuid BACNET_SERVICE_UUID =
            ParcelUuid.FromString("0003CDD0-0000-1000-8000-00805f9b0131");

        /// <summary>
        /// Characteristic whose notifications are enabled on connect and on an MTU change; its
        /// values reach OnBleNotification.
        /// </summary>
        private readonly ParcelUuid BACNET_TXCHAR_UUID =
            ParcelUuid.FromString("0003CDD1-0000-1000-8000-00805f9b0131");

        /// <summary>
        /// Characteristic that WriteThreadWorker sends each outgoing chunk to.
        /// </summary>
        private readonly ParcelUuid BACNET_RXCHAR_UUID =
            ParcelUuid.FromString("0003CDD2-0000-1000-8000-00805f9b0131");

        // Honeywell BLE Manager object.
        private Com.Honeywell.Mobile.Android.Ble.HONBleManager _mHONBleManager;

        private Context mContext;
        private BleProfileListener mBleProfileListener;

        private const string TAG = "BluetoothCommService";
        private BleScanListener mBleScanListener;

        //BLE Read Queue Lock  
        private readonly AtomicBoolean writeLock = new AtomicBoolean();
        /// <summary>
        /// startWriteThread creates this queue and stopWriteThread sets it to null; BluetoothRead
        /// and ClearReadQueue take from it under mReadBufferLock.
        /// </summary>
        private ConcurrentQueue<byte> mRxDataQueue;
        /// <summary>
        /// BluetoothWrite fills this queue and WriteThreadWorker drains it, both under
        /// mWriteBufferLock; null means no connection is active.
        /// </summary>
        public ConcurrentQueue<byte> mTxDataQueue;
        private Thread mWriteThread;
        /// <summary>
        /// stopWriteThread sets this to true; after that, BluetoothWrite only queues bytes if
        /// startWriteThread has already recreated the queue.
        /// </summary>
        private bool unHandledThreadStop;
        /// <summary>
        /// OnBleConnected sets this and stopWriteThread clears it, so it is non-null only between a
        /// connect callback and the next stop.
        /// </summary>
        private BluetoothDevice mDevice;
        /// <summary>
        /// This is the largest chunk the write worker sends at once; OnMtuChanged lowers it to the
        /// negotiated MTU minus 3.
        /// </summary>
        private int mBleAppMtu = DEFALUT_BLE_APP_MTU;
        private const int DEFALUT_BLE_APP_MTU = 512;
        /// <summary>
        /// BleConnect sets this, and the profile callbacks use its monitor, flags and frame
        /// buffers, so it must be set before any callback arrives.
        /// </summary>
        public ConnectedDevice connectedble;
        /// <summary>
        /// Static flag that is true from OnCreate until OnDestroy.
        /// </summary>
        public static bool SERVICE_CONNECTED;
        /// <summary>
        /// Each lock covers a whole multi-byte enqueue or dequeue, so one BluetoothWrite call is
        /// never split between two worker chunks.
        /// </summary>
        private volatile object mWriteBufferLock = new object();
        private volatile object mReadBufferLock = new object();
        private IBinder binder;
        private bool enableConnectionParams;
        private bool mtu64;
        private bool handshake;


        public Com.Honeywell.Mobile.Android.Ble.HONBleManager mHONBleManager
        {
            set => _mHONBleManager = value;
            get => _mHONBleManager;
        }

        /// <summary>
        /// Each bind returns a new binder that wraps this instance, so an in-process client reaches
        /// the service through mService.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            binder = new BluetoothBinder(this);
            return binder;
        }


        /// <summary>
        /// The manager singleton and profile listener are set up once per service instance; if this
        /// throws, the error is logged and mHONBleManager may stay null.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            mContext = this;
            SERVICE_CONNECTED = true;
            Com.Honeywell.Mobile.Android.Ble.HONBleManager.MDebugLevel = Com.Honeywell.Mobile.Android.Ble.HONBleManager.DebugLevelV;
            try
            {
                mHONBleManager = Com.Honeywell.Mobile.Android.Ble.HONBleManager.GetInstance(mContext);
                
                mBleProfileListener = new BleProfileListener(this);
                // Register HON ble profile listener.
                mHONBleManager.RegisterProfileListener(mBleProfileListener);
            }

            catch (Exception e)
            {
                HONLogger.ErrorLog(TAG, "BluetoothCommService=" + e);
            }
        }

        /// <summary>
        /// Gives bound clients direct access to the running service object.
        /// </summary>
        public class BluetoothBinder : Binder
        {
            public BluetoothBinder(BluetoothCommService service)
            {
                mService = service;
            }

            public BluetoothCommService mService { get; }
        }

        public override bool OnUnbind(Intent intent)
        {
            return base.OnUnbind(intent);
        }

        public override void OnDestroy()
        {
            //this is to fix crash when nfc device is in scan mode, and another new oms device is connected.
            try
            {

                // Unregister the HON BLE service listener.
                mHONBleManager.UnregisterProfileListener(mBleProfileListener);
            }
            catch (Exception)
            {
            }

            StopBleScan();
            BleDisconnect();
            stopWriteThread();
            mTxDataQueue = null;
            mRxDataQueue = null;
            mHONBleManager.UnregisterFromRuntime();
            SERVICE_CONNECTED = false;
            base.OnDestroy();
        }

        /// <summary>
        /// When the app's task is removed, a device that was handed to BleConnect is disconnected.
        /// </summary>
        public override void OnTaskRemoved(Intent rootIntent)
        {
            if (mHONBleManager != null && connectedble != null && connectedble.bluetoothDevice != null)
                connectedble.Disconnect(out var _);
        }


        /// <summary>
        /// Returns true only between OnBleConnected and the next stopWriteThread.
        /// </summary>
        public bool isDeviceConnected()
        {
            return mDevice != null;
        }


        /// <summary>
        /// Copies up to 512 bytes from the receive queue into Byte, widening each one to uint, and
        /// sets ByteRead to the count copied. Byte must hold at least 512 entries. If the queue is
        /// null or empty, ByteRead is 0.
        /// </summary>
        public void BluetoothRead(ref uint ByteRead, ref uint[] Byte)
        {
            var nowRead = DateTime.UtcNow;
            uint i = 0;
            ByteRead = 0;
            if (mRxDataQueue == null)
                return;
            lock (mReadBufferLock)
            {
                if (mRxDataQueue.Count > 0)
                {
                    byte data;
                    // The cap is the constant 512, not mBleAppMtu, so one read can return more
                    // bytes than one outgoing chunk holds.
                    while (i < DEFALUT_BLE_APP_MTU && mRxDataQueue.TryDequeue(out data))
                    {
                        Byte[i++] = data;

                    }

                    ByteRead = i;
                    HONLogger.DebugLog(TAG, "BluetoothRead=" + nowRead + "ByteRead=" + ByteRead);


                }
            }
        }

        /// <summary>
        /// Decodes arg as decimal-place flags using bitwise AND with 100, 10 and 1, then starts
        /// scanning. For example, 111 sets all three flags, 10 sets only mtu64, and 100 sets only
        /// enableConnectionParams.
        /// </summary>
        public void setParameters(int arg)
        {
            enableConnectionParams = false;
            mtu64 = false;
            handshake = false;
            HONLogger.DebugLog("setParameters", "arg =" + arg + "enableConnectionParams=" + enableConnectionParams +
                                                "mtu64=" + mtu64 + "handshake=" + handshake);
            if ((arg & 100) == 100)
                enableConnectionParams = true;
            if ((arg & 10) == 10)
                mtu64 = true;
            if ((arg & 1) == 1)
                handshake = true;
            HONLogger.DebugLog("setParameters", "arg =" + arg + "enableConnectionParams=" + enableConnectionParams +
                                                "mtu64=" + mtu64 + "handshake=" + handshake);
            StartBleScan();
        }

        /// <summary>
        /// Queues the first NumBytes bytes of Byte for the write worker. NumBytes must not exceed
        /// Byte.Length, or the loop throws after some bytes are already queued.
        /// </summary>
        public void BluetoothWrite(int NumBytes, byte[] Byte)
        {
            HONLogger.DebugLog(TAG, "BluetoothWrite= NumBytes=" + NumBytes + " mTxDataQueue=" + mTxDataQueue);
            if (mTxDataQueue == null)
            {
                // With no queue and the stop flag set, the bytes are dropped.
                if (!unHandledThreadStop)
                    mTxDataQueue = new ConcurrentQueue<byte>();
                else
                    return;
            }
            // The lock keeps the worker and ClearWriteQueue from taking a partly queued write.
            lock (mWriteBufferLock)
            {
                for (var i = 0; i < NumBytes; i++)
                {
                    mTxDataQueue.Enqueue((byte) (Byte[i] & 0xFF));
                    HONLogger.DebugLog(TAG, "mTxDataQueue enqueue = " + (byte) (Byte[i] & 0xFF));
                }
            }
            HONLogger.DebugLog(TAG, "BluetoothWrite exit = " + "NumBytes=" + NumBytes +
                                    "Byte sending to Ble = " + BitConverter.ToString(Byte));
        }

        /// <summary>
        /// Discards pending outgoing bytes; the queue must exist, which holds only between
        /// startWriteThread and stopWriteThread.
        /// </summary>
        public void ClearWriteQueue()
        {
            lock (mWriteBufferLock)
            {
                while (mTxDataQueue.TryDequeue(out _))
                    // DO NOTHING
                    ;
            }
        }

        /// <summary>
        /// Discards unread incoming bytes; like ClearWriteQueue, it needs the queue to exist.
        /// </summary>
        public void ClearReadQueue()
        {
            lock (mReadBufferLock)
            {
                while (mRxDataQueue.TryDequeue(out _))
                    // DO NOTHING
                    ;
            }
        }


        /// <summary>
        /// Starts a scan only when no scan listener exists, so repeated calls do not start a second
        /// scan.
        /// </summary>
        public void StartBleScan()
        {
            HONLogger.DebugLog(TAG, "StarBleScan");
            if (mBleScanListener == null)
            {
                mBleScanListener = new BleScanListener(this);


                // Add BLE scan filters
                var filters = new List<HONScanFilter>();
                // The filter limits results to one fixed device address.
                HONScanFilter builder = new HONScanFilter.Builder()
                    .RegisterDeviceAddress("D1:D9:D5:F3:56:1C")
                    .Build();
                filters.Add(builder);

                try
                {
                    // Start BLE scanning.
                    mHONBleManager.StartBleScan(filters, mBleScanListener);
                }
                catch (Exception e)
                {
                    HONLogger.ErrorLog(TAG, "StartBleScan =" + e);
                    // Clearing the listener after a failure lets the next call try again.
                    mBleScanListener = null;
                }
            }
        }

        public void StopBleScan()
        {
            HONLogger.DebugLog(TAG, "StopBleScan");
            if (mBleScanListener != null)
                try
                {
                    mHONBleManager.StopBleScan(mBleScanListener);
                }
                catch (Exception e)
                {
                    HONLogger.ErrorLog(TAG, "StopBleScan =" + e);
                }

            // The listener is cleared even if stopping failed, so a later StartBleScan creates a
            // fresh one.
            mBleScanListener = null;
        }

        /// <summary>
        /// Stores the device in connectedble before asking the manager to connect, because the
        /// connect callback locks connectedble.monitor. mDevice is set later, by OnBleConnected.
        /// </summary>
        public void BleConnect(ConnectedAndroidBleDevice device)
        {
            HONLogger.DebugLog(TAG, "BleConnect");
            if (device != null && mHONBleManager != null)
            {
                connectedble = device;
                try
                {
                    // If bluetoothDevice is not an AndroidBluetoothDevice, the cast yields null,
                    // and the resulting exception is caught and logged.
                    var mDevice1 = (device.bluetoothDevice as AndroidBluetoothDevice).Device;
                    mHONBleManager.BleConnect(mDevice1);
                }
                catch (Exception e)
                {
                    HONLogger.ErrorLog(TAG, "BleConnect=" + e);
                }
            }
        }

        private static void Disconnect()
        {
        }

        /// <summary>
        /// Does nothing until OnBleConnected has set mDevice.
        /// </summary>
        public void BleDisconnect()
        {
            HONLogger.DebugLog(TAG, "BleDisconnect");
            if (mDevice != null && mHONBleManager != null)
                try
                {
                    mHONBleManager.BleforceDisconnect(mDevice);
                }
                catch (Exception e)
                {
                    HONLogger.ErrorLog(TAG, "BleDisconnect=" + e);
                }
        }

        /// <summary>
        /// Called from both OnBleConnected and OnMtuChanged; the null check on mWriteThread keeps a
        /// second call from starting another thread. Existing queues are kept, so bytes already
        /// pending survive.
        /// </summary>
        private void startWriteThread()
        {
            // The worker loops only while this flag is true and the queue exists, so both are set
            // before it starts.
            writeLock.Set(true);
            if (mTxDataQueue == null)
                mTxDataQueue = new ConcurrentQueue<byte>();
            if (mRxDataQueue == null)
                mRxDataQueue = new ConcurrentQueue<byte>();

            if (mWriteThread == null)
            {
                mWriteThread = new Thread(() => { WriteThreadWorker(this); })
                    {Name = "BluetoothWriteThread"};
                mWriteThread.Start();
            }
        }

        /// <summary>
        /// Ends the write loop and drops all connection state: both queues, the device and the
        /// thread.
        /// </summary>
        private void stopWriteThread()
        {
            // Clearing the flag ends the worker loop at its next check, even if Abort fails.
            writeLock.Set(false);
            if (mWriteThread != null)
            {
                try
                {
                    mWriteThread.Abort();
                }
                catch (Exception)
                {
                }

                mWriteThread = null;
            }

            // Setting the queue to null also stops a worker that is still running, since it
            // returns when it sees a null queue.
            mTxDataQueue = null;
            mRxDataQueue = null;
            mDevice = null;
            unHandledThreadStop = true;
        }

        /// <summary>
        /// Repeatedly takes up to mBleAppMtu bytes from mTxDataQueue and sends them as one write
        /// request. For example, with an MTU of 247, mBleAppMtu is 244, and 600 queued bytes go out
        /// as 244, 244 and 112.
        /// </summary>
        private void WriteThreadWorker(BluetoothCommService self)
        {
            while (self != null && self.writeLock.Get())
            {
                byte[] bytes = null;
                // Read once: stopWriteThread nulls the field from another thread.
                var queue = self.mTxDataQueue;
                if (queue == null)
                    return;
                lock (mWriteBufferLock)
                {
                    // Count is read under the lock, and TryDequeue stops early if fewer bytes
                    // remain.
                    var count = queue.Count <= self.mBleAppMtu
                        ? queue.Count
                        : self.mBleAppMtu;
                    if (count > 0)
                    {
                        bytes = new byte[count];
                        var i = 0;
                        byte data;
                        while (i < count && queue.TryDequeue(out data)) bytes[i++] = data;
                    }
                }

                if (bytes != null)
                    try
                    {
                        // A failed write is only logged; its bytes are already dequeued and are
                        // not requeued.
                        var result = self.mHONBleManager.BleWriteRequest(self.mDevice, self.BACNET_SERVICE_UUID,
                            self.BACNET_RXCHAR_UUID,
                            bytes, 2);
                        HONLogger.DebugLog(TAG, "WriteThreadWorker sent Ble Reuest=" + result);
                    }
                    catch (Exception e)
                    {
                        HONLogger.ErrorLog(TAG, "WriteThreadWorker = " + e);
                    }
            }
        }


        /// <summary>
        /// Receives connection, error, notification and MTU callbacks for the service. It derives
        /// from CysaBex.
        /// </summary>
        public class BleProfileListener : CysaBex
        {
            private readonly BluetoothCommService mBluetoothCommService;
            private readonly object mutex = new object();
            Dictionary<string, Object> report = new Dictionary<string, Object>();
            public BleProfileListener(BluetoothCommService BluetoothCommService)
            {
                mBluetoothCommService = BluetoothCommService;
            }

            /// <summary>
            /// Records the device, sets the optional connection parameters, requests an MTU of 64
            /// or 512, enables notifications and starts the write thread. Failures in each step are
            /// logged without stopping the rest.
            /// </summary>
            public override void OnBleConnected(BluetoothDevice device)
            {
                try
                {
                    HONLogger.DebugLog(TAG, "onBleConnected=" + device.Address);
                    mBluetoothCommService.mDevice = device;
                    if (mBluetoothCommService.enableConnectionParams)
                        mBluetoothCommService.mHONBleManager.ConfigureConnectionParameters(device, 1);
                    try
                    {
                        if (mBluetoothCommService.mtu64)
                            mBluetoothCommService.mHONBleManager.ConfigureMTU(device, 64);
                        else
                            mBluetoothCommService.mHONBleManager.ConfigureMTU(device, DEFALUT_BLE_APP_MTU);
                    }
                    catch (Exception e)
                    {
                        HONLogger.ErrorLog(TAG, "onBleConnected/ConfigureMTU=" + e);
                    }

                    try
                    {
                        mBluetoothCommService.mHONBleManager.BleEnableNotification(device, true,
                            mBluetoothCommService.BACNET_SERVICE_UUID, mBluetoothCommService.BACNET_TXCHAR_UUID,
                            BluetoothUuid.CccUuid);

                        mBluetoothCommService.startWriteThread();
                    }
                    catch (Exception e)
                    {
                        HONLogger.ErrorLog(TAG, "onBleConnected=" + e);
                    }


                  
                }
                catch (Exception e)
                {
                        DependencyService.Get<ILogger>().Error(TAG, "Exception OnBleConnected...", e);
                }


                // Runs after every step above, even failed ones, so a thread waiting on the
                // monitor is always woken with IsbleConnected true.
                lock (mBluetoothCommService.connectedble.monitor)
                {
                    mBluetoothCommService.connectedble.IsbleConnected = true;
                    mBluetoothCommService.connectedble.IsbledisConnected = false;
                    Monitor.Pulse(mBluetoothCommService.connectedble.monitor);
                }
            }

            /// <summary>
            /// Stops the write thread first, so no further writes target the device, then flags the
            /// disconnect and wakes a waiter.
            /// </summary>
            public override void OnBleDisconnected(BluetoothDevice device)
            {
                try
                {
                    HONLogger.DebugLog(TAG, "onBleDisconnected=" + device.Address);
                    mBluetoothCommService.stopWriteThread();
                    lock (mBluetoothCommService.connectedble.monitor)
                    {
                        mBluetoothCommService.connectedble.IsbleConnected = false;
                        mBluetoothCommService.connectedble.IsbledisConnected = true;
                        Monitor.Pulse(mBluetoothCommService.connectedble.monitor);
                    }

                    // Subscribers to the "BLEAdapterStatus" message with a string sender receive
                    // "TurnedOff".
                    MessagingCenter.Send("TurnedOff", "BLEAdapterStatus");
                }
                catch (Exception e)
                {
                    HONLogger.ErrorLog(TAG, "OnBleDisconnected=" + e);
                }
            }

            /// <summary>
            /// Every reported error forces a disconnect of that device.
            /// </summary>
            public override void OnBleError(BluetoothDevice device, string message, int errorCode)
            {
                HONLogger.DebugLog(TAG, "OnBleError=" + device.Address + message + errorCode);
                try
                {
                    mBluetoothCommService.mHONBleManager.BleforceDisconnect(device);
                }
                catch (Exception e)
                {
                    HONLogger.ErrorLog(TAG, "OnBleError=" + e);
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
            /// Appends each notified byte to connectedble.ReadBufferBytes at bytesRead. A frame can
            /// span several notifications, because bytesRead persists between calls. When the end
            /// byte arrives, the frame, including the end byte, is added to responsePackets. Every
            /// exception is swallowed.
            /// </summary>
            public override void OnBleNotification(BluetoothDevice device,
                BluetoothGattCharacteristic characteristic)
            {
                try
                {

                    byte[] data = characteristic.GetValue();

                    mBluetoothCommService.connectedble.WriteToFile("OnBleNotificationResponse.txt", data);
                    bool isEndFound = false;
                    for (int i = 0; data != null && i < data.Length; i++)
                    {
                        // If the buffer fills before an end byte arrives, writing restarts at
                        // index 0 and overwrites the partial frame.
                        if (mBluetoothCommService.connectedble.bytesRead >= mBluetoothCommService.connectedble.ReadBufferBytes.Length)
                        {
                            // frame does not fit the receive buffer; discard the partial frame
                            mBluetoothCommService.connectedble.bytesRead = 0;
                        }
                        if (data[i] != Constants.ENDBYTE)
                        {
                            mBluetoothCommService.connectedble.ReadBufferBytes[mBluetoothCommService.connectedble.bytesRead] = data[i];
                        }
                        else if (data[i] == Constants.ENDBYTE)
                        {
                            isEndFound = true;
                            mBluetoothCommService.connectedble.ReadBufferBytes[mBluetoothCommService.connectedble.bytesRead] = data[i];
                            // The frame length is bytesRead + 1. For example, notifications [a, b]
                            // then [c, END] give a four-byte response.
                            var respnse = new byte[mBluetoothCommService.connectedble.bytesRead + 1];
                            Array.Copy(mBluetoothCommService.connectedble.ReadBufferBytes, 0, respnse, 0, mBluetoothCommService.connectedble.bytesRead + 1);
                            mBluetoothCommService.connectedble.responsePackets.Add(respnse);
                            mBluetoothCommService.connectedble.WriteToFile("OnBleNotificationResponse.txt", respnse);
                            // reset for next package, in case of large bcv files and multiple devices.
                            mBluetoothCommService.connectedble.ReadBufferBytes= new byte[5000];
                        }
                        // bytesRead restarts at 0 after an end byte; otherwise it moves to the
                        // next slot.
                        if (isEndFound)
                        {
                            mBluetoothCommService.connectedble.bytesRead = 0;
                            isEndFound = false;
                        }
                        else mBluetoothCommService.connectedble.bytesRead++;
                    }

                    try
                    {
                        report.Clear();
                        // Progress is responses times 100 divided by requests. For example, 3 of
                        // 12 gives 25%. With no requests the division throws, which is caught and
                        // printed.
                        report.Add(Constants.MESSAGE, "Receiving " + ((mBluetoothCommService.connectedble.responsePackets.Count) * 100 / mBluetoothCommService.connectedble.requestPackets.Count) + "%");
                        ((IProgress<Dictionary<string, object>>) mBluetoothCommService.connectedble._progress).Report(report);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                     // Eot for Analogue inputs, if device is mstp in this NACK her format changes
                     if (mBluetoothCommService.connectedble.responsePackets.Count > 0 && ((mBluetoothCommService.connectedble.responsePackets.Last().Length > 3 && (mBluetoothCommService.connectedble.responsePackets.Last())[3] == 101) ||
                      mBluetoothCommService.connectedble.responsePackets.Count == mBluetoothCommService.connectedble.requestPackets.Count))
                     {
                         // Wakes a waiter when the last response has 101 at index 3, or when every
                         // request has a response.
                         lock (mBluetoothCommService.connectedble.monitor)
                         {
                             Monitor.Pulse(mBluetoothCommService.connectedble.monitor);
                         }
                     }
                }
                catch { }
        }

            /// <summary>
            /// On success, mBleAppMtu becomes the MTU minus the 3-byte ATT write header: 64 gives
            /// 61, and 512 gives 509. Notifications are enabled again, and startWriteThread starts
            /// the thread only if none is running. On failure, the previous chunk size stays.
            /// </summary>
            public override void OnMtuChanged(BluetoothDevice device, int mtu, int status)
            {
                if (status == (int) GattStatus.Success)
                {
                    mBluetoothCommService.mBleAppMtu = mtu - 3;
                    try
                    {
                        mBluetoothCommService.mHONBleManager.BleEnableNotification(device, true,
                            mBluetoothCommService.BACNET_SERVICE_UUID, mBluetoothCommService.BACNET_TXCHAR_UUID,
                            BluetoothUuid.CccUuid);

                        mBluetoothCommService.startWriteThread();
                    }
                    catch (Exception e)
                    {
                        HONLogger.ErrorLog(TAG, "onBleConnected=" + e);
                    }
                }
            }
        }

        /// <summary>
        /// Scan callbacks only log. The scan itself is started and stopped by StartBleScan and
        /// StopBleScan.
        /// </summary>
        public class BleScanListener : HONScanListener
        {
            private readonly BluetoothCommService mBluetoothCommService;
            private bool isConnecting;

            public BleScanListener(BluetoothCommService BluetoothCommService)
            {
                mBluetoothCommService = BluetoothCommService;
            }


            public override void OnBleScanResult(int callbackType, HONScanResult result)
            {
                HONLogger.DebugLog(TAG, "onBleScanResult =" + result.Device.Address);
                // isConnecting becomes true on the first result and is never reset on this
                // instance; StopBleScan discards the instance.
                if (!isConnecting)
                {
                    isConnecting = true;
                }
            }
        }
    }
}
