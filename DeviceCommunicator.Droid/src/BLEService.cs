/*
 * Runs an Android bound service that carries out Bluetooth LE requests for one client on its own
 * handler thread, driven by Messenger messages. A client binds with the device address and a
 * ResultReceiver. It then sends INITIALIZE, CONNECT_TO_DEVICE and SEND, and each is answered
 * through the receiver with a Bundle holding SUCCESS and RESPONSE_DATA. Connect and SendPacket
 * block on the shared monitor until the nested GATT callback pulses it: service discovery wakes
 * Connect, and a complete 0xFD-terminated reply wakes SendPacket. Requests go out in 20-byte
 * chunks, each waiting on a second lock for its write acknowledgement. INITIALIZE must come first,
 * because Connect quietly does nothing while the manager or adapter is unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using DeviceCommunicator.DependencyServices.Native;
using Zenrerio.Hydra.ExceptionHandling;
using Zenrerio.Hydra.ExceptionHandling.CommunicatorErrors;
using TalsaVik.DependencyServices;
using Newtonsoft.Json;
using Xamarin.Forms;
using DeviceError = Zenrerio.Hydra.ExceptionHandling.Error;
using DeviceErrorCode = Zenrerio.Hydra.ExceptionHandling.ErrorCode;


namespace DeviceCommunicator.Droid.Communicator.Bluetooth
{
    [Service]
    internal class BLEService : Service
    {
        #region Constants
        
        /// <summary>
        /// Intent extra key under which OnBind expects the ResultReceiver that every reply is sent
        /// to.
        /// </summary>
        internal static readonly string RECEIVER = "BLEService.Receiver";
        /// <summary>
        /// Each request code is answered with the next number as the ResultReceiver result code, so
        /// INITIALIZE 5001 gets 5002. DISCOVER and DISCONNECT_DEVICE have no branch in
        /// HandleMessage, so they fall to the base handler and get no reply.
        /// </summary>
        public const int INITIALIZE = 5001;
        public const int INITIALIZE_RESPONSE = 5002;
        public const int DISCOVER = 5003;
        public const int DISCOVER_RESPONSE = 5004;
        public const int CONNECT_TO_DEVICE = 5005;
        public const int CONNECT_TO_DEVICE_RESPONSE = 5006;
        public const int DISCONNECT_DEVICE = 5007;
        public const int DISCONNECT_DEVICE_RESPONSE = 5008;
        public const int SEND = 5009;
        public const int SEND_RESPONSE = 5010;

        /// <summary>
        /// Bundle keys: SUCCESS holds a boolean, REQUEST_DATA the SEND payload, and RESPONSE_DATA
        /// either the reply bytes or the error serialized as JSON.
        /// </summary>
        public const string SUCCESS = "BLEService.SUCCESS";
        public const string REQUEST_CODE = "BLEService.REQUEST.CODE";
        public const string REQUEST_DATA = "BLEService.REQUEST.DATA";
        public const string RESPONSE_DATA = "BLEService.RESPONSE.DATA";

        #endregion

        #region Properties

        /// <summary>
        /// Guards connection setup and the request/reply handshake; Connect and SendPacket wait on
        /// it, and the GATT callback pulses it.
        /// </summary>
        object monitor = new object();
        /// <summary>
        /// Lock and signal for per-chunk write acknowledgements between WritePacket and the
        /// callback.
        /// </summary>
        object _WriteCharacterAck = new object();
        private string connectedDeviceAddr;
        private BluetoothAdapter mBluetoothAdapter;
        private BluetoothManager mBluetoothManager;
        private IBinder _binder;
        private BluetoothDevice _BluetoothDevice;
        private BluetoothGatt _BluetoothGatt;
        private BluetoothGattCharacteristic _writeCharacterisitc;
        private BluetoothGattCharacteristic _notifyCharacteristic;
        private BluetoothGattDescriptor _bluetoothGattNotifyDescriptor;
        /// <summary>
        /// Set by the GATT callback and copied into the caller's out error by Connect and
        /// SendPacket once their waits end.
        /// </summary>
        private DeviceError _error;
        /// <summary>
        /// Cleared before each chunk write and set by OnCharacteristicWrite on a successful write
        /// status.
        /// </summary>
        private bool _writeAckReceived;
        /// <summary>
        /// Reset to false on every send try; while true, WritePacket skips chunks and
        /// OnCharacteristicChanged ignores incoming data.
        /// </summary>
        private bool _IsCancelled;

        /// <summary>
        /// 300-byte buffer that collects notification bytes, with 0xFF marking unused slots;
        /// bytesRead is how many leading bytes are filled.
        /// </summary>
        protected byte[] ReadBufferBytes;
        /// <summary>
        /// Filled with 0xFF by Initialize and used as the template by ResetBuffer, which only fills
        /// buffers shorter than its 500 bytes.
        /// </summary>
        protected byte[] _defaultBuffer = new byte[500];
        protected int bytesRead;
        /// <summary>
        /// Complete frames parsed from notifications, each ending in 0xFD; cleared at the start of
        /// every send try.
        /// </summary>
        protected List<byte[]> responsePackets;
        protected List<byte[]> requestPackets;
        /// <summary>
        /// Request being written; OnCharacteristicChanged compares its byte 3 with a reply's byte
        /// 3.
        /// </summary>
        private byte[] _currentPacket;
        private Messenger mMessenger;
        private HandlerThread mHandlerThread;
        private ResultReceiver mResultReceiver;
        private readonly string TAG = "BLEService";

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Messages are handled on a dedicated looper thread, so the long blocking waits in Connect
        /// and SendPacket run off the main thread.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            responsePackets = new List<byte[]>();
            requestPackets = new List<byte[]>();
            mHandlerThread = new HandlerThread(TAG);
            mHandlerThread.Start();
            mMessenger = new Messenger(new IncomingHandler(this, mHandlerThread.Looper));
        }

        /// <summary>
        /// QuitSafely lets messages already due finish before the looper stops.
        /// </summary>
        public override void OnDestroy()
        {
            mHandlerThread?.QuitSafely();
            base.OnDestroy();
        }

        public override IBinder OnBind(Intent intent)
        {
            // Each bind overwrites the target address and the receiver, while every bind gets the
            // same messenger binder.
            connectedDeviceAddr = intent.GetStringExtra(Request.PayloadBuilder.DEVICE);
            mResultReceiver = intent.GetParcelableExtra(RECEIVER) as ResultReceiver;
            _binder = mMessenger.Binder;
            return _binder;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Holds the monitor while opening the GATT link; Monitor.Wait releases it so
        /// OnServicesDiscovered can store the characteristics and pulse. If no discovery happens
        /// within 60 seconds, the characteristics stay null and the check below reports
        /// SystemError.
        /// </summary>
        private void Connect(out DeviceError error)
        {
            lock (monitor)
            {
                error = null;
                // Returning here leaves error null, so HandleMessage reports success although no
                // link was opened.
                if (mBluetoothManager == null || mBluetoothAdapter == null || connectedDeviceAddr == null)
                {
                    return;
                }

                _BluetoothDevice = mBluetoothAdapter.GetRemoteDevice(connectedDeviceAddr);
                // autoConnect is true, so Android may keep trying to reach the device in the
                // background instead of failing at once.
                _BluetoothGatt = _BluetoothDevice.ConnectGatt(this, true, new BleGattCallback(this),
                    BluetoothTransports.Le);
                var result = _BluetoothGatt.Connect();
                if (result)
                {
                    // Discovery is requested by OnConnectionStateChange once connected.
                    _error = null;
                    Monitor.Wait(monitor, 60000);
                    // Picks up the DeviceNotFound error that OnServicesDiscovered sets when the
                    // expected GATT service is missing.
                    if (error == null)
                        error = _error;

                    if (error == null && (_writeCharacterisitc == null || _notifyCharacteristic == null))
                    {
                        error = new DeviceError {ErrorCode = DeviceErrorCode.SystemError, Data = new Exception("Please reconnect Bluetooth device!")};
                    }
                }
                else
                {
                    error = new DeviceError {ErrorCode = DeviceErrorCode.SystemError, Data = new Exception("Please reconnect Bluetooth device!")};
                }
            }
        }

        /// <summary>
        /// Sends one request and waits up to 10 seconds for a reply, looping until a reply or error
        /// arrives. From the second try on, the link is dropped and rebuilt after the wait; on the
        /// fourth try with no reply the loop ends with DeviceNotFound. Returns the first parsed
        /// reply, or else the 300-byte 0xFF read buffer, and the error.
        /// </summary>
        private byte[] SendPacket(byte[] packet, out DeviceError error)
        {
            var count = 0;
            do
            {
                ++count;
                // Reset per try so frames or partial bytes from an earlier try are not taken as
                // this try's reply.
                responsePackets.Clear();
                ResetReadBuffer();
                _IsCancelled = false;
                DependencyService.Get<ILogger>()
                    .Debug(TAG, "Entering monitor...");
                // The monitor is taken before writing, and the callback pulses only while holding
                // it. A reply that arrives before Wait therefore blocks in the callback until Wait
                // releases the lock, and its pulse is not lost.
                Monitor.Enter(monitor);
                try
                {
                    _error = null;

                    DependencyService.Get<ILogger>()
                        .Debug(TAG, "Writing Packet...");
                    WritePacket(packet, out error);
                    if (error == null)
                    {
                        DependencyService.Get<ILogger>()
                            .Debug(TAG, "waiting on monitor...");
                        // Wait 10 seconds to get response from device
                        Monitor.Wait(monitor, 10000);

                        DependencyService.Get<ILogger>()
                            .Debug(TAG, "Exiting monitor...");
                    }
                }
                finally
                {
                    Monitor.Exit(monitor);
                }
                // Trace: try 1 writes and waits only; tries 2 to 4 also drop and reopen the link
                // after their wait; after try 4 with no reply the DeviceNotFound error ends the
                // loop. An error from Disconnect or Connect also ends it early.
                if (count > 1)
                {
                    lock (_WriteCharacterAck)
                    {
                        Monitor.PulseAll(_WriteCharacterAck);
                    }

                    Disconnect(out error);
                    if (error == null)
                    {
                        Connect(out error);
                    }
                }

                if (error == null && count >= 4)
                {
                    error = new DeviceError {ErrorCode = DeviceErrorCode.DeviceNotFound, Data = new Exception("No response after " + count + "tries")};
                }
            } while (responsePackets.Count <= 0 && error == null);

            // Copies any error the callback recorded when the write and reconnect steps reported
            // none.
            if (error == null)
                error = _error;

            // Only the first parsed frame is returned; any further frames from the same try are
            // dropped.
            if (responsePackets != null && responsePackets.Count > 0)
            {
                return responsePackets[0];
            }
            // With no complete frame this is the partial data still collected, padded with 0xFF.
            return ReadBufferBytes;
        }

        /// <summary>
        /// Sends the packet in 20-byte chunks, waiting for a write acknowledgement before moving
        /// on. For example, 45 bytes become three chunks of 20, 20 and 5. If the GATT object is
        /// null or Connect() returns false, nothing is sent and error stays null. Exceptions are
        /// logged and rethrown to the handler thread.
        /// </summary>
        private void WritePacket(byte[] packet, out DeviceError error)
        {
            error = null;
            if (_BluetoothGatt != null && _BluetoothGatt.Connect())
            {
                try
                {
                    _currentPacket = packet;
                    // Ceiling division: 40 bytes give 2 chunks, 41 bytes give 3.
                    var totalPackets = _currentPacket.Length / 20;
                    if (_currentPacket.Length % 20 != 0)
                        totalPackets++;

                    DependencyService.Get<ILogger>()
                        .Debug(TAG, "total packets to send " + totalPackets);
                    var dataCopy = 0;
                    for (int i = 0; i < totalPackets; i++)
                    {
                        if (_IsCancelled == false)
                        {
                            DependencyService.Get<ILogger>()
                                .Debug(TAG, "Sending packet " + (i + 1) + " of " + totalPackets);
                            var smallPacketSize = 20;
                            if (i == totalPackets - 1)
                            {
                                // last packet may be shorter than 20
                                if (_currentPacket.Length % 20 != 0)
                                    smallPacketSize = _currentPacket.Length % 20;
                            }

                            var smallPacket = new byte[smallPacketSize];
                            Array.Copy(_currentPacket, dataCopy, smallPacket, 0, smallPacketSize);
                            var issuccess = false;
                            var writeTries = 0;
                            // Repeats until the write call succeeds and an ack arrives, at most
                            // four times; with no ack within the 1-second wait the same chunk is
                            // sent again, so the device may see duplicates. A link that stays
                            // silent leaves the packet unsent for SendPacket's retries.
                            while ((issuccess == false || _writeAckReceived == false) && writeTries++ < 4)
                            {
                                lock (_WriteCharacterAck)
                                {
                                    // Send the data
                                    _writeCharacterisitc.SetValue(smallPacket);
                                    // Default write type asks the device for a write response,
                                    // which is what raises OnCharacteristicWrite and sets the ack
                                    // flag.
                                    _writeCharacterisitc.WriteType = GattWriteType.Default;
                                    // Cleared before each write so an acknowledgement from an
                                    // earlier chunk is not counted for this one.
                                    _writeAckReceived = false;
                                    issuccess = _BluetoothGatt.WriteCharacteristic(_writeCharacterisitc);
                                    if (issuccess)
                                    {
                                        WriteToFile("PackagesWrote.txt", smallPacket);
                                    }
                                    else
                                    {
                                        WriteToFile("PackagesWrote.txt", "Failed to write");
                                    }

                                    // If the ack arrives during this sleep, the flag is already
                                    // true and the wait below is skipped; the callback sets the
                                    // flag without the lock and only takes it to pulse.
                                    Thread.Sleep(100);

                                    // Don't allow attempting to write again until data has been received if code reaches here
                                    // We'll only wait for 1 second, will write to device again if it times out
                                    if (_writeAckReceived == false)
                                        Monitor.Wait(_WriteCharacterAck, 1000);
                                }
                            }
                            // Stops sending further chunks; error stays null, so SendPacket still
                            // waits its 10 seconds and then retries.
                            if (issuccess == false || _writeAckReceived == false)
                                break;

                            dataCopy += 20;
                        }
                    }

                    _error = null;
                }
                catch (Exception exception)
                {
                    DependencyService.Get<ILogger>()
                        .Error(TAG, "Exception Writing Packet...", exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Closes the GATT link and forgets the characteristics. The next Connected state change
        /// therefore triggers service discovery again, and Connect reports an error until discovery
        /// refills them. A failure becomes an error carrying only the exception, with no error
        /// code.
        /// </summary>
        internal void Disconnect(out DeviceError error)
        {
            error = null;
            DependencyService.Get<ILogger>()
                .Debug("Zenrerio", "Start Disconnecting");
            try
            {
                _BluetoothGatt.Disconnect();
                _BluetoothGatt.Close();
                _writeCharacterisitc = null;
                _notifyCharacteristic = null;
                Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                DependencyService.Get<ILogger>()
                    .Debug("Zenrerio", "Disconnecting ex = " + e.StackTrace);

                error = new DeviceError {Data = e};
            }
        }

        /// <summary>
        /// Returns false when the Bluetooth system service or its adapter is unavailable; the
        /// manager is fetched once, the adapter on every call.
        /// </summary>
        internal bool Initialize()
        {
            // Filling the default buffer with invalid data 
            for (int index = 0; index < _defaultBuffer.Length; index++)
            {
                _defaultBuffer[index] = 0xFF;
            }

            if (mBluetoothManager == null)
            {
                mBluetoothManager = (BluetoothManager) GetSystemService(BluetoothService);
                if (mBluetoothManager == null)
                {
                    return false;
                }
            }

            mBluetoothAdapter = mBluetoothManager.Adapter;
            return mBluetoothAdapter != null;
        }

        protected void ResetReadBuffer()
        {
            // A new array is allocated each time rather than clearing the old one in place.
            ReadBufferBytes = new byte[300];
            ResetBuffer(ReadBufferBytes);
            bytesRead = 0;
        }

        protected void ResetBuffer(byte[] buffer)
        {
            // Buffers of 500 bytes or more are left untouched, so with a 300-byte buffer all 300
            // slots become 0xFF.
            if (buffer != null && buffer.Length < _defaultBuffer.Length)
            {
                Array.Copy(_defaultBuffer, buffer, buffer.Length);
            }
        }

        private void WriteToFile(String fileName, byte[] smallPacket)
        {
            // Hex pairs joined by hyphens, so bytes 0x01, 0xFD are logged as "01-FD".
            var messageToWrite = BitConverter.ToString(smallPacket);
            WriteToFile(fileName, messageToWrite);
        }

        private void WriteToFile(String fileName, string message)
        {
            DeviceError deviceError;
            var root = DependencyService.Get<IGetNativeResources>()
                .GetResource<string>(ResourceName.DownloadFolder, out deviceError);
            if (deviceError == null)
            {
                // The name is appended to the folder path with plain concatenation, so the path
                // must already end with a separator. Logging is skipped when the folder lookup
                // returns an error.
                var filename = root + fileName;
                using (var writer = new StreamWriter(filename, true))
                {
                    writer.WriteLine(message);
                }
            }
        }
        #endregion

        #region Classes
        
        class BleGattCallback : BluetoothGattCallback
        {
            private BLEService _service;
            private const string ServiceUuid = "0003CDD0-0000-1000-8000-00805f9b0131";
            private List<byte[]> _responsedata = new List<byte[]>();
            private readonly string TAG = "BleGattCallback";
            /// <summary>
            /// Serializes OnCharacteristicChanged calls so notifications are parsed one at a time;
            /// every return path exits it.
            /// </summary>
            private object mutex = new object();

            public BleGattCallback(BLEService service)
            {
                _service = service;
            }
            /// <summary>
            /// Runs while Connect is parked in Monitor.Wait, which frees the monitor for this lock.
            /// The pulse at the end wakes Connect in both the found and missing cases.
            /// </summary>
            public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
            {
                lock (_service.monitor)
                {
                    DependencyService.Get<ILogger>()
                        .Debug(TAG, "Obtaining service...");
                    base.OnServicesDiscovered(gatt, status);

                    var service = gatt.GetService(Java.Util.UUID.FromString(ServiceUuid));
                    if (service != null)
                    {
                        _service._writeCharacterisitc =
                            service.GetCharacteristic(Java.Util.UUID.FromString("0003CDD2-0000-1000-8000-00805f9b0131"));
                        _service._notifyCharacteristic =
                            service.GetCharacteristic(Java.Util.UUID.FromString("0003CDD1-0000-1000-8000-00805f9b0131"));
                        // 0x2902 is the standard Client Characteristic Configuration descriptor;
                        // writing 0x01 to it asks the device to send notifications.
                        _service._bluetoothGattNotifyDescriptor = _service._notifyCharacteristic.GetDescriptor(Java.Util.UUID.FromString("00002902-0000-1000-8000-00805f9b34fb"));
                        var descriptorBuffer = new byte[1];
                        descriptorBuffer[0] = 0x1;
                        _service._bluetoothGattNotifyDescriptor.SetValue(descriptorBuffer);
                        gatt.WriteDescriptor(_service._bluetoothGattNotifyDescriptor);
                        gatt.SetCharacteristicNotification(_service._writeCharacterisitc, true);
                        gatt.SetCharacteristicNotification(_service._notifyCharacteristic, true);
                    }
                    else
                    {
                        _service._error = new DeviceError()
                        {
                            ErrorCode = DeviceErrorCode.DeviceNotFound, Data = new Exception("Unable to find services on this BLE device!")
                        };
                    }
                    Monitor.Pulse(_service.monitor);
                }
            }
            
            /// <summary>
            /// On a successful status, sets the ack flag and wakes WritePacket's one-second wait.
            /// On a failed status nothing is pulsed, so the writer times out and sends the chunk
            /// again.
            /// </summary>
            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic,
                [GeneratedEnum] GattStatus status)
            {
                Thread.Sleep(150);
                if (status == GattStatus.Success)
                {
                    _service._writeAckReceived = true;
                    // Now that we know it was written, we can send the next packet
                    lock (_service._WriteCharacterAck)
                    {
                        Monitor.Pulse(_service._WriteCharacterAck);
                    }
                }

                base.OnCharacteristicWrite(gatt, characteristic, status);
            }

            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                Monitor.Enter(mutex);
                if (_service._IsCancelled)
                {
                    Monitor.Exit(mutex);
                    return;
                }

                DependencyService.Get<ILogger>().Debug(TAG, "Reading response...");
                base.OnCharacteristicChanged(gatt, characteristic);
                var data = characteristic.GetValue();
                if (data == null)
                {
                    Monitor.Exit(mutex);
                    return;
                }

                _service.WriteToFile("PackagesReceived.txt", data);

                // Example: with 290 bytes held, a 20-byte notification does not fit in the
                // remaining 10, so the partial frame is discarded. A notification longer than 300
                // bytes is dropped entirely.
                if (data.Length > _service.ReadBufferBytes.Length - _service.bytesRead)
                {
                    // Incomplete response does not fit into the read buffer, drop what has been collected so far
                    DependencyService.Get<ILogger>().Debug(TAG, "Read buffer full, discarding incomplete response...");
                    _service.ResetReadBuffer();
                    if (data.Length > _service.ReadBufferBytes.Length)
                    {
                        Monitor.Exit(mutex);
                        return;
                    }
                }

                Array.Copy(data, 0, _service.ReadBufferBytes, _service.bytesRead, data.Length);
                _service.bytesRead += data.Length;
                // 0xFD ends a frame, and the buffer is scanned for frames only when this
                // notification carries one.
                if (Array.Exists(data, element => element == 0xFD))
                {
                    int sopIndex = Array.IndexOf(_service.ReadBufferBytes, (byte) 0xfd);
                    int eopIndex = Array.LastIndexOf(_service.ReadBufferBytes, (byte) 0xfd);
                    // One 0xFD in the buffer: the frame is everything up to and including it, so
                    // 01 02 03 04 FD gives a 5-byte frame.
                    if (sopIndex == eopIndex)
                    {
                        // Single response
                        var res = new byte[sopIndex + 1];
                        Array.Copy(_service.ReadBufferBytes, 0, res, 0, sopIndex + 1);
                        _service.responsePackets.Add(res);
                        if (_service._currentPacket != null && _service._currentPacket.Length > 3 &&
                            res.Length > 3 && _service._currentPacket[3] == res[3])
                        {
                            // Pulse needs the lock to be owned, and IsEntered only checks whether
                            // this callback thread already holds it.
                            if (Monitor.IsEntered(_service._WriteCharacterAck))
                            {
                                Monitor.Pulse(_service._WriteCharacterAck);
                            }
                        }

                        _service.WriteToFile("Responses.txt", res);
                    }
                    else
                    {
                        // Multiple Responses
                        var tempBuffer = new byte[300];
                        _service.ResetBuffer(tempBuffer);
                        Array.Copy(_service.ReadBufferBytes, 0, tempBuffer, 0, 300);
                        do
                        {
                            // Get an individual packet
                            var res = new byte[sopIndex + 1];
                            Array.Copy(tempBuffer, 0, res, 0, sopIndex + 1);

                            _service.responsePackets.Add(res);

                            _service.WriteToFile("Responses.txt", res);

                            // Clean temp buffer for next packet, and copy the old buffer packet into temp buffer.
                            var buffer = new byte[300];
                            _service.ResetBuffer(buffer);
                            // 299 - sopIndex is the count of bytes after the cut position in a
                            // 300-byte buffer.
                            Array.Copy(tempBuffer, sopIndex + 1, buffer, 0, 299 - sopIndex);

                            // Set temp buffer back up for next packet
                            tempBuffer = buffer;
                            sopIndex = Array.IndexOf(tempBuffer, (byte) 0xfd);
                            eopIndex = Array.LastIndexOf(tempBuffer, (byte) 0xfd);
                            if (sopIndex == eopIndex)
                            {
                                res = new byte[sopIndex + 1];
                                Array.Copy(tempBuffer, 0, res, 0, sopIndex + 1);
                                _service.responsePackets.Add(res);
                                _service.WriteToFile("Responses.txt", res);
                            }
                        } while (sopIndex != eopIndex);
                        // Resets eopIndex to the last 0xFD in the read buffer for the carry-over
                        // step below.
                        eopIndex = Array.LastIndexOf(_service.ReadBufferBytes, (byte) 0xfd);
                    }

                    DependencyService.Get<ILogger>().Debug(TAG, "Complete response received...");
                    var cleanBuffer = new byte[300];
                    // Clear all valid values in Buffer after packet is found
                    _service.ResetBuffer(cleanBuffer);
                    var count = 0;
                    // Bytes after the last 0xFD, up to the first 0xFF, start the next frame. For
                    // example, FD at index 10 followed by 05 06 FF leaves a buffer starting 05 06
                    // with bytesRead 2. Because 0xFF marks empty slots, a carried byte of 0xFF
                    // ends the copy.
                    while (eopIndex + 1 < _service.ReadBufferBytes.Length && _service.ReadBufferBytes[++eopIndex] != 0xff)
                    {
                        cleanBuffer[count++] = _service.ReadBufferBytes[eopIndex];
                    }

                    _service.ResetReadBuffer();

                    count = 0;
                    while (count < cleanBuffer.Length && cleanBuffer[count] != 0xff)
                    {
                        _service.ReadBufferBytes[count] = cleanBuffer[count];
                        count++;
                    }

                    _service.bytesRead = count;
                }

                // Any stored frame is enough to wake the waiting SendPacket.
                var breakoutNumber = 1;
                if (_service.responsePackets.Count >= breakoutNumber)
                {
                    // IsEntered is true only if this thread already holds the monitor. Otherwise
                    // the lock is taken, which blocks until SendPacket's Wait releases it.
                    if (Monitor.IsEntered(_service.monitor))
                    {
                        DependencyService.Get<ILogger>()
                            .Debug(TAG, "Pulsing monitor...");
                        // breakout
                        Monitor.Pulse(_service.monitor);
                    }
                    else
                    {
                        lock (_service.monitor)
                        {
                            DependencyService.Get<ILogger>()
                                .Debug(TAG, "Pulsing monitor...");
                            Monitor.PulseAll(_service.monitor);
                        }
                    }
                }

                Monitor.Exit(mutex);
            }

            public override void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
            {
                // Every registered client hears each state change before the base handler runs;
                // discovery is requested once connected.
                BLEStatusBoradcaster.Broadcast(gatt, status, newState);
                // Discovery runs only while the characteristics are unknown, that is on first
                // connection or after Disconnect cleared them.
                if (newState == ProfileState.Connected && _service._writeCharacterisitc == null)
                {
                    gatt.DiscoverServices();
                }
                base.OnConnectionStateChange(gatt, status, newState);
            }
        }

        /// <summary>
        /// Created in OnCreate with the service's HandlerThread looper, so messages are handled one
        /// at a time, each blocking until its reply is sent.
        /// </summary>
        class IncomingHandler : Handler
        {
            private BLEService bLEService;
            public IncomingHandler(BLEService bLEService)
            {
                this.bLEService = bLEService;
            }

            public IncomingHandler(BLEService bLEService, Looper looper) : base(looper)
            {
                this.bLEService = bLEService;
            }

            public override void HandleMessage(Message msg)
            {
                var reply = new Bundle();
                if (msg.What == INITIALIZE)
                {
                    var result = bLEService.Initialize();
                    reply.PutBoolean(SUCCESS, result);
                    // The INITIALIZE reply holds only SUCCESS, with no error details.
                    bLEService.mResultReceiver.Send((Result)INITIALIZE_RESPONSE, reply);
                }
                else if (msg.What == CONNECT_TO_DEVICE)
                {
                    DeviceError error;
                    bLEService.Connect(out error);
                    if(error == null)
                    {
                        reply.PutBoolean(SUCCESS, true);
                    }
                    else
                    {
                        reply.PutBoolean(SUCCESS, false);
                        reply.PutString(RESPONSE_DATA, JsonConvert.SerializeObject(error));
                    }
                    // On failure RESPONSE_DATA carries the error as JSON so the other side can
                    // rebuild it.
                    bLEService.mResultReceiver.Send((Result)CONNECT_TO_DEVICE_RESPONSE, reply);
                }
                else if (msg.What == SEND)
                {
                    // The request bytes come from the message's data Bundle under REQUEST_DATA.
                    var requestPayload = msg.Data.GetByteArray(REQUEST_DATA);
                    var responsePacket = bLEService.SendPacket(requestPayload, out var error);
                    // After a failure the error goes back instead of the bytes, as for
                    // CONNECT_TO_DEVICE.
                    reply.PutBoolean(SUCCESS, error == null);
                    if (error == null)
                    {
                        reply.PutByteArray(RESPONSE_DATA, responsePacket);
                    }
                    else
                    {
                        reply.PutString(RESPONSE_DATA, JsonConvert.SerializeObject(error));
                    }
                    bLEService.mResultReceiver.Send((Result)SEND_RESPONSE, reply);
                }
                else
                {
                    base.HandleMessage(msg);
                }
            }
        }
        #endregion
    }
}
