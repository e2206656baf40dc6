/*
 * Runs an Android bound service that talks to one BLE device over GATT. A client drives it with
 * Messenger messages. OnBind stores the device address and a ResultReceiver from the bind intent.
 * IncomingHandler then dispatches INITIALIZE, CONNECT_TO_DEVICE and SEND, and answers each through
 * that receiver with the matching response code and a Bundle. Request handling and the GATT
 * callbacks meet on the shared monitor object: Connect and SendPacket wait on it, and
 * BleGattCallback pulses it after service discovery or once a reply packet ending in byte 253 has
 * been reassembled into responsePackets. Outgoing data is split into 20-byte chunks, and each
 * chunk's write acknowledgement is handed over through the separate _WriteCharacterAck lock.
 * Connect does nothing until Initialize has set the manager and adapter, and SendPacket writes
 * through the characteristics that Connect's discovery fills in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Android.Util;
using Newtonsoft.Json;
using Xamarin.Forms;
using Object = Java.Lang.Object;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth
{
    using DependencyService = Xamarin.Forms.DependencyService;
    [Service]
    class BLEService : Service
    {
        /// <summary>
        /// Intent extra key under which the binding client passes its ResultReceiver; OnBind reads
        /// it.
        /// </summary>
        internal static readonly string RECEIVER = "BLEService.Receiver";
        /// <summary>
        /// Each request code is odd, and its reply code is the request code plus one (INITIALIZE
        /// 5001 is answered with 5002); IncomingHandler uses these when calling
        /// ResultReceiver.Send.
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
        /// Bundle keys: SUCCESS is a bool in every reply, REQUEST_DATA carries the bytes of a SEND,
        /// and RESPONSE_DATA carries either the reply bytes or a JSON-serialized Error.
        /// </summary>
        public const string SUCCESS = "BLEService.SUCCESS";
        public const string REQUEST_CODE = "BLEService.REQUEST.CODE";
        public const string REQUEST_DATA = "BLEService.REQUEST.DATA";
        public const string RESPONSE_DATA = "BLEService.RESPONSE.DATA";

        /// <summary>
        /// Taken from the bind intent; while it is null, Connect returns without connecting and
        /// without an error.
        /// </summary>
        private String connectedDeviceAddr;
        private BluetoothAdapter mBluetoothAdapter;
        private BluetoothManager mBluetoothManager;

        private IBinder _binder;
        private BluetoothDevice _BluetoothDevice;
        private BluetoothGatt _BluetoothGatt;
        private BluetoothGattCharacteristic _writeCharacterisitc;
        private BluetoothGattCharacteristic _notifyCharacteristic;
        private BluetoothGattDescriptor _bluetoothGattNotifyDescriptor;
        /// <summary>
        /// Written by the GATT callbacks while they hold the monitor lock. Connect and SendPacket
        /// read it after their waits and use it only when they have no error of their own.
        /// </summary>
        private Error _error;
        /// <summary>
        /// Cleared before each chunk write and set by OnCharacteristicWrite on a successful status;
        /// WritePacket checks it both before and after waiting.
        /// </summary>
        private bool _writeAckReceived;
        /// <summary>
        /// Reset at the start of every SendPacket attempt; while it is true, WritePacket stops
        /// sending chunks and OnCharacteristicChanged drops notifications.
        /// </summary>
        private bool _IsCancelled;
        /// <summary>
        /// Accumulates notification bytes until a 253 closes a packet; bytesRead is the fill level
        /// and is also the offset where the next notification is copied, and unused bytes hold 255.
        /// </summary>
        protected byte[] ReadBufferBytes;
        protected int bytesRead;
        /// <summary>
        /// Complete reply packets, each ending with its 253; SendPacket clears the list for each
        /// attempt and returns only its first entry.
        /// </summary>
        protected List<byte[]> responsePackets;
        protected List<byte[]> requestPackets;
        /// <summary>
        /// The request currently being written; OnCharacteristicChanged compares its byte 3 with
        /// byte 3 of a reassembled reply.
        /// </summary>
        private byte[] _currentPacket;
        /// <summary>
        /// Lock and condition shared by the request thread and the GATT callbacks for both service
        /// discovery and reply arrival.
        /// </summary>
        private object monitor = new object();
        /// <summary>
        /// Separate lock and condition for per-chunk write acknowledgements, so a chunk's ack wait
        /// does not interfere with the reply wait on monitor.
        /// </summary>
        private object _WriteCharacterAck = new object();
        /// <summary>
        /// Template that Initialize fills with 255; ResetBuffer copies it to mark buffers as empty.
        /// </summary>
        protected byte[] _defaultBuffer = new byte[500];
        private readonly string TAG = "BLEService";
        private Messenger mMessenger;
        private ResultReceiver mResultReceiver;

        public override void OnCreate()
        {
            base.OnCreate();
            responsePackets = new List<byte[]>();
            requestPackets = new List<byte[]>();
            // The Handler is created without a Looper argument, so it uses the looper of the
            // thread running OnCreate; Connect and SendPacket block that thread while they wait
            // for callbacks.
            this.mMessenger = new Messenger(new IncomingHandler(this));
        }

        /// <summary>
        /// Clients reach the service only through the returned Messenger binder, and the address
        /// and receiver read here are used by every later request.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            this.connectedDeviceAddr = intent.GetStringExtra(PayloadBuilder.DEVICE);
            this.mResultReceiver = intent.GetParcelableExtra(RECEIVER) as ResultReceiver;
            _binder = this.mMessenger.Binder;
            return _binder;
        }

        /// <summary>
        /// Runs under the monitor lock. It opens an auto-connecting LE GATT link to the stored
        /// address and then waits up to 60 seconds for OnServicesDiscovered to pulse. The result is
        /// a null error only when both characteristics were found; otherwise it is the callback's
        /// _error or ConnectionFailed.
        /// </summary>
        private void Connect(out Error error)
        {
            lock (monitor)
            {
                // Both errors are cleared, so a failure left over from an earlier attempt cannot
                // be reported for this one.
                error = null;
                _error = null;
                // Before Initialize, or with no address, this returns with a null error, so the
                // caller reports success.
                if (this.mBluetoothManager == null || this.mBluetoothAdapter == null || this.connectedDeviceAddr == null)
                {
                    return;
                }
                _BluetoothDevice = this.mBluetoothAdapter.GetRemoteDevice(this.connectedDeviceAddr);
                _BluetoothGatt = _BluetoothDevice.ConnectGatt(this, true, new BleGattCallback(this), transport: BluetoothTransports.Le);
                if (_BluetoothGatt.Connect())
                {
                    // Discovery is requested by OnConnectionStateChange once connected.
                    // A timeout here is not reported separately: if discovery never finishes, both
                    // characteristics stay null and the check below reports ConnectionFailed.
                    System.Threading.Monitor.Wait(monitor, 60 * 1000);
                    // error is still null here, so any error the discovery callback set becomes
                    // the result.
                    if (error == null)
                    {
                        error = _error;
                    }

                    if (error == null && (_writeCharacterisitc == null || _notifyCharacteristic == null))
                    {
                        error = new Error();
                        error.ErrorCode = ErrorCode.ConnectionFailed;
                        error.Data = new Exception("Please reconnect Bluetooth device!");
                        return;
                    }
                }
                else
                {
                    error = new Error();
                    error.ErrorCode = ErrorCode.ConnectionFailed;
                    error.Data = new Exception("Please reconnect Bluetooth device!");
                }
            }
        }

        /// <summary>
        /// Sends one request and waits for the reply, making up to 4 attempts. From the second
        /// attempt on, the link is dropped and rebuilt before retrying. It returns the first
        /// reassembled packet, or the raw read buffer if no packet was delimited, and the error.
        /// </summary>
        private byte[] SendPacket(byte[] packet, out Error error)
        {
            // Counts attempts; the exit check at four attempts and the reconnect from the second
            // attempt on are both based on it.
            int count = 0;
            do
            {
                count++;
                // Each attempt starts with no packets and a fresh read buffer, so bytes from an
                // earlier attempt cannot be taken as this reply.
                responsePackets.Clear();
                ResetReadBuffer();
                _IsCancelled = false;
                DependencyService.Get<ILogger>().Debug(TAG, "Entering monitor...");
                // The lock is held across the write and the wait. OnCharacteristicChanged needs
                // the lock to pulse, and Wait releases it, so a reply arriving during the write is
                // handled only once this thread is waiting.
                System.Threading.Monitor.Enter(monitor);
                try
                {
                    _error = null;
                    DependencyService.Get<ILogger>().Debug(TAG, "Writing Packet...");
                    WritePacket(packet, out error);

                    if (error == null)
                    {
                        DependencyService.Get<ILogger>().Debug(TAG, "waiting on monitor...");
                        // Waits up to 10 seconds and returns early when a reassembled packet
                        // pulses the monitor; the return value is ignored because
                        // responsePackets.Count decides whether to loop.
                        System.Threading.Monitor.Wait(monitor, 10000);
                        DependencyService.Get<ILogger>().Debug(TAG, "Exiting monitor...");
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(monitor);
                }
                // The reconnect follows this attempt's write and wait. Attempts 1 and 2 use the
                // original link, attempt 2 ends by reconnecting, and attempts 3 and 4 write on
                // rebuilt links.
                if (count > 1)
                {

                    // Wakes any thread still waiting for a chunk acknowledgement before the link
                    // it was writing on is closed.
                    lock (_WriteCharacterAck)
                    {
                        System.Threading.Monitor.PulseAll(_WriteCharacterAck);
                    }

                    // A failing Disconnect or Connect sets error, and that ends the loop with this
                    // error.
                    this.Disconnect(out error);
                    if (error == null)
                    {
                        Connect(out error);
                    }
                }

                // With no other error, reaching the fourth attempt sets ContentError, and that
                // stops the loop.
                if (error == null && count >= 4)
                {
                    error = new Error();
                    error.ErrorCode = ErrorCode.ContentError;
                    error.Data = new Exception("No response after "+count.ToString()+"tries");
                }
            }
            while (responsePackets.Count <= 0 && error == null);

            // A _error set by a callback, such as a cancel, only surfaces when no local error
            // occurred.
            if(error == null)
            {
                error = this._error;
            }
            // Packets after the first in the same reply are dropped.
            if (responsePackets != null && responsePackets.Count > 0) {
                return responsePackets[0];
            }
            else
            {
                // When no 253 arrived, the caller gets the whole 2000-byte buffer: any partial
                // reply comes first, followed by 255 filler.
                return this.ReadBufferBytes;
            }
        }

        /// <summary>
        /// Splits the packet into 20-byte chunks and writes each one with an acknowledged (default)
        /// write. It waits for the acknowledgement before moving on. Example: 45 bytes gives 45 /
        /// 20 = 2 with a remainder of 5, so three chunks of 20, 20 and 5 bytes.
        /// </summary>
        private void WritePacket(byte[] packet, out Error error)
        {
            error = null;

            // With no GATT object, or when Connect returns false, nothing is written and error
            // stays null, so SendPacket goes on to its 10-second wait.
            if (_BluetoothGatt != null && _BluetoothGatt.Connect())
            {
                try
                {
                    // Stored on the service so the notification callback can match the reply's
                    // byte 3 against the request.
                    _currentPacket = packet;
                    const int maximumLength = 20;
                    int packetSplitNumber = _currentPacket.Length / maximumLength;
                    if (_currentPacket.Length % maximumLength != 0) packetSplitNumber++;
                    DependencyService.Get<ILogger>().Debug(TAG, "total packets to send " + packetSplitNumber);

                    var dataIndex = 0;
                    for (var i = 0; i < packetSplitNumber; ++i)
                    {
                        if (_IsCancelled)
                        {
                            break;
                        }

                        DependencyService.Get<ILogger>().Debug(TAG, "Sending packet " + (i + 1) + " of " + packetSplitNumber);
                        var smallPacketLength = maximumLength;
                        // Exact multiples of 20 keep a full last chunk; otherwise the last chunk
                        // holds the remainder.
                        if (i == packetSplitNumber - 1 && _currentPacket.Length % maximumLength != 0)
                            smallPacketLength = _currentPacket.Length % maximumLength;
                        var smallPacket = new byte[smallPacketLength];
                        Array.Copy(_currentPacket, dataIndex, smallPacket, 0, smallPacketLength);

                        var writed = false;
                        var writeTries = 0;
                        // Retries the same chunk until WriteCharacteristic accepts it and
                        // OnCharacteristicWrite reports success, at most four times; a link that
                        // stays silent leaves the packet unsent, and SendPacket's wait and
                        // reconnecting retries take over.
                        do
                        {
                            lock(_WriteCharacterAck)
                            {
                                // The value and write type are set again on every try, because the
                                // same characteristic object is reused for every chunk.
                                _writeCharacterisitc.SetValue(smallPacket);
                                _writeCharacterisitc.WriteType = GattWriteType.Default;
                                _writeAckReceived = false;
                                writed = _BluetoothGatt.WriteCharacteristic(_writeCharacterisitc);
                                // The flag is checked before waiting because OnCharacteristicWrite
                                // sets it before taking the lock. If the ack arrived during the
                                // sleep, waiting would only block for the full second.
                                System.Threading.Thread.Sleep(100);
                                if (!_writeAckReceived)
                                {
                                    // The wait releases the lock, so OnCharacteristicWrite can
                                    // acquire it and pulse; it returns after at most one second
                                    // either way.
                                    System.Threading.Monitor.Wait(_WriteCharacterAck, 1000);
                                }
                            }                            
                        } while ((!writed || !_writeAckReceived) && ++writeTries < 4);
                        // Remaining chunks are skipped but error stays null, so the failure
                        // surfaces only as a missing reply in SendPacket.
                        if (!writed || !_writeAckReceived)
                        {
                            break;
                        }
                        // Each full chunk advances the offset by 20; a short final chunk is never
                        // followed by another.
                        dataIndex += maximumLength;
                    }
                    _error = null;
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error(TAG, "Exception Writing Packet...", ex);
                    // The exception is rethrown rather than turned into an Error, so it propagates
                    // out of SendPacket and up through HandleMessage.
                    throw ex;
                }

            }
        }

        /// <summary>
        /// Closes the GATT link and forgets both characteristics. If there is no GATT object yet,
        /// the resulting exception becomes an Error whose Data is the exception, with no ErrorCode
        /// set.
        /// </summary>
        internal void Disconnect(out Error error)
        {
            error = null;
            DependencyService.Get<ILogger>().Debug("Fabrikam", "Start Disconnecting");
            try
            {
                this._BluetoothGatt.Disconnect();
                this._BluetoothGatt.Close();
                // Clearing the write characteristic lets OnConnectionStateChange request discovery
                // again on the next connection.
                _writeCharacterisitc = null;
                _notifyCharacteristic = null;
                // Pauses for one second after Close before a caller such as SendPacket reconnects.
                System.Threading.Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Debug("Fabrikam", "Disconnecting ex = " + ex.StackTrace);
                error = new Error() { Data = ex, };
            }
        }

        /// <summary>
        /// Fills the buffer template with 255, looks up the BluetoothManager once, and reads the
        /// adapter on every call. It returns false when either one is missing, and the result
        /// becomes INITIALIZE_RESPONSE's SUCCESS value.
        /// </summary>
        internal bool Initialize()
        {
            for (var i = 0; i < _defaultBuffer.Length; i++)
            {
                _defaultBuffer[i] = 255;
            }

            if (this.mBluetoothManager == null)
            {
                this.mBluetoothManager = (BluetoothManager)GetSystemService(Context.BluetoothService);

                if (this.mBluetoothManager == null)
                {
                    return false;
                }
            }

            this.mBluetoothAdapter = this.mBluetoothManager.Adapter;

            return this.mBluetoothAdapter != null;
        }

        protected void ResetReadBuffer()
        {
            // 2000 bytes of 255.
            ReadBufferBytes = new byte[2000];
            this.ResetBuffer(ReadBufferBytes);
            bytesRead = 0;
        }

        /// <summary>
        /// Example: a 300-byte buffer receives the first 300 template bytes, while a 2000-byte
        /// buffer receives all 500 and then 255 for bytes 500 through 1999.
        /// </summary>
        protected void ResetBuffer(byte[] buffer)
        {
            if (buffer != null)
            {
                // Copies at most the template length, and fills any bytes past it with 255.
                Array.Copy(_defaultBuffer, buffer, Math.Min(buffer.Length, _defaultBuffer.Length));
                for (var i = _defaultBuffer.Length; i < buffer.Length; i++)
                {
                    buffer[i] = 255;
                }
            }
        }

        /// <summary>
        /// BitConverter.ToString renders the bytes as dash-separated hex pairs, one line per call.
        /// </summary>
        private void WriteToFile(string fileName, byte[] smallPacket)
        {
            string message = BitConverter.ToString(smallPacket);
            this.WriteToFile(fileName, message);
        }

        /// <summary>
        /// Appends one line to a file whose path is the native resource string followed directly by
        /// fileName; when the resource lookup returns an error, nothing is written.
        /// </summary>
        private void WriteToFile(string fileName, string message)
        {
            Error error;
            var resource = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.AndroidFilePath, out error);

            if (error == null)
            {
                using (StreamWriter outputFile = new StreamWriter(@resource + fileName, true))
                {
                    outputFile.WriteLine(message);
                }
            }
        }

        /// <summary>
        /// GATT callbacks hand their results to the service by writing its fields, and they wake
        /// the waiting request thread through the service's monitor and _WriteCharacterAck.
        /// </summary>
        private class BleGattCallback : BluetoothGattCallback
        {
            private BLEService _service;
            private const string ServiceUuid = "0003CDD0-0000-1000-8000-00805f9b0131";

            private List<byte[]> _responsedata = new List<byte[]>();
            private readonly string TAG = "BleGattCallback";
            /// <summary>
            /// Serializes OnCharacteristicChanged calls, so notifications are appended and split
            /// one at a time; every return path in that method releases it.
            /// </summary>
            private object mutex = new object();
            public BleGattCallback(BLEService service)
            {
                this._service = service;
            }


            /// <summary>
            /// Runs under the monitor lock, so Connect reads the characteristics and _error only
            /// after they are set. On success it stores the write and notify characteristics,
            /// writes 0x01 to the notify characteristic's descriptor and enables notifications. In
            /// either case the pulse at the end wakes Connect.
            /// </summary>
            public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
            {
                lock (_service.monitor)
                {
                    DependencyService.Get<ILogger>().Debug(TAG, "Obtaining service...");
                    base.OnServicesDiscovered(gatt, status);
                    var service = gatt.GetService(Java.Util.UUID.FromString(ServiceUuid));
                    if (service != null)
                    {
                        _service._writeCharacterisitc = service.GetCharacteristic(Java.Util.UUID.FromString("0003CDD2-0000-1000-8000-00805f9b0131"));
                        _service._notifyCharacteristic = service.GetCharacteristic(Java.Util.UUID.FromString("0003CDD1-0000-1000-8000-00805f9b0131"));

                        _service._bluetoothGattNotifyDescriptor = _service._notifyCharacteristic.GetDescriptor(Java.Util.UUID.FromString("00002902-0000-1000-8000-00805f9b34fb"));
                        var b = new byte[1];
                        b[0] = 0x01;
                        _service._bluetoothGattNotifyDescriptor.SetValue(b);
                        gatt.WriteDescriptor(_service._bluetoothGattNotifyDescriptor);

                        gatt.SetCharacteristicNotification(_service._writeCharacterisitc, true);
                        gatt.SetCharacteristicNotification(_service._notifyCharacteristic, true);
                    }
                    else
                    {
                        _service._error = new Error();
                        _service._error.ErrorCode = ErrorCode.ContentError;
                        _service._error.Data = new Exception("Unable to find services on this BLE device!");
                    }
                    System.Threading.Monitor.Pulse(_service.monitor);
                }
            }

            /// <summary>
            /// Only a Success status sets the flag and pulses, so for any other status
            /// WritePacket's one-second wait times out and it retries the chunk.
            /// </summary>
            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
            {
                System.Threading.Thread.Sleep(150);
                if (status == GattStatus.Success)
                {
                    _service._writeAckReceived = true;

                    lock (_service._WriteCharacterAck)
                    {
                        System.Threading.Monitor.Pulse(_service._WriteCharacterAck);
                    }
                }

                base.OnCharacteristicWrite(gatt, characteristic, status);
            }

            /// <summary>
            /// Reassembles replies from notifications. Each notification's bytes are appended at
            /// bytesRead, and when a 253 arrives the buffer is cut into packets ending at each 253.
            /// Leftover bytes after the last 253 are moved to the front of a fresh buffer, and the
            /// request thread is pulsed.
            /// </summary>
            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                System.Threading.Monitor.Enter(mutex);
                if (_service._IsCancelled)
                {
                    System.Threading.Monitor.Exit(mutex);
                    return;
                }
                DependencyService.Get<ILogger>().Debug(TAG, "Reading response...");
                base.OnCharacteristicChanged(gatt, characteristic);
                var responseBytes = characteristic.GetValue();
                if (responseBytes == null)
                {
                    System.Threading.Monitor.Exit(mutex);
                    return;
                }

                // A notification that does not fit discards everything buffered, including any
                // partial reply. Example: with bytesRead 1990, a 20-byte notification exceeds the
                // 10 free bytes, so the buffer is reset.
                if (_service.ReadBufferBytes == null || _service.bytesRead < 0 || responseBytes.Length > _service.ReadBufferBytes.Length - _service.bytesRead)
                {
                    DependencyService.Get<ILogger>().Debug(TAG, "Response exceeds read buffer, discarding...");
                    _service.ResetReadBuffer();
                    System.Threading.Monitor.Exit(mutex);
                    return;
                }

                Array.Copy(responseBytes, 0, _service.ReadBufferBytes, _service.bytesRead, responseBytes.Length);
                _service.bytesRead += responseBytes.Length;

                // Only the new bytes are searched, because any 253 received earlier has already
                // been cut out of the buffer.
                if (Array.Exists(responseBytes, element => element == 253))
                {
                    int lowerBound = Array.IndexOf(_service.ReadBufferBytes, (byte)253);
                    int upperIndex = Array.LastIndexOf(_service.ReadBufferBytes, (byte)253);
                    // Equal first and last indexes mean exactly one 253. Example: buffer 1, 2,
                    // 253, 4, 255… yields the packet {1, 2, 253}, and the 4 is carried to the
                    // front.
                    if (lowerBound == upperIndex)
                    {
                        var packet = new byte[lowerBound + 1];
                        Array.Copy(_service.ReadBufferBytes, 0, packet, 0, lowerBound + 1);
                        _service.responsePackets.Add(packet);
                        // Pulse requires owning the lock, so IsEntered guards it; the ack lock is
                        // pulsed only when this thread already holds it and the reply's byte 3
                        // matches the request's.
                        if (_service._currentPacket != null && _service._currentPacket.Length > 3 && packet.Length > 3 && _service._currentPacket[3] == packet[3] && System.Threading.Monitor.IsEntered(_service._WriteCharacterAck))
                        {
                            System.Threading.Monitor.Pulse(_service._WriteCharacterAck);
                        }
                    }
                    else
                    {
                        // Repeatedly cuts the prefix up to the first 253 and shifts the rest to
                        // the front, padded with 255, until at most one 253 remains. Example: 1,
                        // 253, 2, 253, 3 yields {1, 253}, then 2, 253, 3 has a single 253 and
                        // yields {2, 253}.
                        var bufferLength = _service.ReadBufferBytes.Length;
                        var tempBuffer = new byte[bufferLength];

                        _service.ResetBuffer(tempBuffer);
                        Array.Copy(_service.ReadBufferBytes, 0, tempBuffer, 0, bufferLength);
                        //response with more than 1 packet
                        do
                        {
                            var packet = new byte[lowerBound + 1];
                            Array.Copy(tempBuffer, 0, packet, 0, lowerBound + 1);
                            _service.responsePackets.Add(packet);

                            //copy the remaining bytes to a new buffer
                            var bufferForNextPacket = new byte[bufferLength];

                            _service.ResetBuffer(bufferForNextPacket);
                            Array.Copy(tempBuffer, lowerBound + 1, bufferForNextPacket, 0, bufferLength - 1 - lowerBound);
                            tempBuffer = bufferForNextPacket;

                            lowerBound = Array.IndexOf(tempBuffer, (byte)253);
                            upperIndex = Array.LastIndexOf(tempBuffer, (byte)253);
                            if (lowerBound == upperIndex)
                            {
                                packet = new byte[lowerBound + 1];
                                Array.Copy(tempBuffer, 0, packet, 0, lowerBound + 1);
                                _service.responsePackets.Add(packet);
                            }
                        }
                        while (lowerBound != upperIndex);
                        // Recomputed on the unsplit buffer, so the carry-over below starts after
                        // the last 253.
                        upperIndex = Array.LastIndexOf(_service.ReadBufferBytes, (byte)253);

                    }
                    DependencyService.Get<ILogger>().Debug(TAG, "Complete response received...");

                    //move the first un-read character at the front
                    var readPacket = new byte[300];

                    _service.ResetBuffer(readPacket);
                    var j = 0;
                    while (j < readPacket.Length && ++upperIndex < _service.ReadBufferBytes.Length && _service.ReadBufferBytes[upperIndex] != 255)
                    {
                        readPacket[j++] = _service.ReadBufferBytes[upperIndex];
                    }
                    _service.ResetReadBuffer();
                    j = 0;
                    while (j < readPacket.Length && j < _service.ReadBufferBytes.Length && readPacket[j] != 255)
                    {
                        _service.ReadBufferBytes[j] = readPacket[j];
                        j++;
                    }
                    // The next notification is appended right after the carried bytes.
                    _service.bytesRead = j;
                }

                var minimumresponsePackageExpected = 1;
                if (_service.responsePackets.Count >= minimumresponsePackageExpected && _service.responsePackets.Count >= minimumresponsePackageExpected)
                {
                    // Pulse needs ownership of the monitor lock: if this thread already holds it,
                    // it pulses directly, and otherwise it takes the lock and wakes all waiters.
                    if (System.Threading.Monitor.IsEntered(_service.monitor))
                    {
                        DependencyService.Get<ILogger>().Debug(TAG, "Pulsing monitor...");

                        System.Threading.Monitor.Pulse(_service.monitor);
                    }
                    else
                    {
                        lock (_service.monitor)
                        {
                            DependencyService.Get<ILogger>().Debug(TAG, "Pulsing monitor...");

                            System.Threading.Monitor.PulseAll(_service.monitor);
                        }
                    }
                }
                System.Threading.Monitor.Exit(mutex);
            }

            public override void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
            {
                // Connection state changes are broadcast, and discovery is requested once
                // connected; no waiter here is pulsed on disconnect.
                BLEStatusBoradcaster.Broadcast(gatt, status, newState);
                // Discovery runs only while no write characteristic is known, and Disconnect
                // clears it before the next link is opened.
                if (newState == ProfileState.Connected && _service._writeCharacterisitc == null)
                {
                    gatt.DiscoverServices();
                }
                base.OnConnectionStateChange(gatt, status, newState);
            }
        }

        /// <summary>
        /// Maps each request code to a service method and always replies through mResultReceiver
        /// with the response code cast to Result.
        /// </summary>
        class IncomingHandler : Handler
        {
            BLEService bLEService;

            public IncomingHandler(BLEService bLEService)
            {
                this.bLEService = bLEService;
            }
            public override void HandleMessage(Message msg)
            {
                Bundle bundle = new Bundle();
                if (msg.What == BLEService.INITIALIZE)
                {
                    var success = this.bLEService.Initialize();
                    bundle.PutBoolean(BLEService.SUCCESS, success);
                    this.bLEService.mResultReceiver.Send((Result) BLEService.INITIALIZE_RESPONSE, bundle);
                } 
                else if(msg.What == BLEService.CONNECT_TO_DEVICE)
                {
                    // The error is serialized as JSON under RESPONSE_DATA, so the client can
                    // rebuild it from a string.
                    this.bLEService.Connect(out var error);
                    if(error == null)
                    {
                        bundle.PutBoolean(SUCCESS, true);
                    }
                    else
                    {
                        bundle.PutBoolean(SUCCESS, false);
                        bundle.PutString(RESPONSE_DATA, JsonConvert.SerializeObject(error));
                    }
                    this.bLEService.mResultReceiver.Send((Result)BLEService.CONNECT_TO_DEVICE_RESPONSE, bundle);
                } else if(msg.What == BLEService.SEND)
                {
                    // SEND answers with SEND_RESPONSE: the reply bytes, or after a failure the
                    // error, as CONNECT_TO_DEVICE does.
                    byte[] data = msg.Data.GetByteArray(REQUEST_DATA);
                    var resp = this.bLEService.SendPacket(data, out var error);
                    bundle.PutBoolean(SUCCESS, error == null);
                    if (error == null)
                    {
                        bundle.PutByteArray(RESPONSE_DATA, resp);
                    }
                    else
                    {
                        bundle.PutString(RESPONSE_DATA, JsonConvert.SerializeObject(error));
                    }
                    this.bLEService.mResultReceiver.Send((Result)BLEService.SEND_RESPONSE, bundle);
                }
                else
                {
                    // Other codes, including DISCOVER and DISCONNECT_DEVICE, go to the base
                    // handler and get no reply.
                    base.HandleMessage(msg);
                }
            }
        }
    }
}
