/*
 * Sends requests to a Bluetooth LE device in small chunks and blocks the calling thread until a
 * Pulse on the shared monitor wakes it. SendPacket writes one request and waits with no time
 * limit. SendPackets and SendPackets1 write a list of requests while holding the lock, report
 * progress for each request, then wait with a time limit. WritePacket cuts data into plain 20-byte
 * chunks; WritePacketWithId sends a count chunk first, then 18-byte pieces behind a two-byte chunk
 * id. Results are read back from inherited fields, _error, ReadBufferBytes and responsePackets,
 * which other code fills while the sender waits.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth
{
    public abstract partial class ConnectedBleDevice : ConnectedDevice
    {
        /// <summary>
        /// Writes one chunk to the device; the platform's connected device does the write.
        /// </summary>
        protected abstract void WritePacketImpl(int length, byte[] packet);

        private readonly string TAG = "ConnectedBLEDevice";
        /// <summary>
        /// Chunk length used by WritePacket. WritePacketWithId uses its own local value of 18
        /// instead.
        /// </summary>
        int packetSize = 20;
        /// <summary>
        /// Holds the request that WritePacket is currently splitting; each call replaces it.
        /// </summary>
        private byte[] _currentPacket;
        public ConnectedBleDevice(IBluetoothDevice bluetoothDevice) : base(bluetoothDevice)
        {
        }

        public override byte[] SendPacket(byte[] packet, out Error error, bool divideTo20BytePackets = true)
        {
            // Cleared at the start of each send, so a cancel left over from an earlier command
            // does not stop this one's chunk loop.
            _IsCancelled = false;
            DependencyService.Get<ILogger>().Debug(TAG, "Entering monitor...");
            System.Threading.Monitor.Enter(monitor);
            try
            {

            // Cleared while holding the lock, so only errors raised during this send are returned,
            // such as the timeout set by MReadTimer_Elapsed.
            _error = null;

            DependencyService.Get<ILogger>().Debug(TAG, "Writing Packet...");
            // Called with WritePacket's default arguments, so the request goes out in 20-byte
            // chunks with a 100 ms pause after each.
            WritePacket(packet, out error);

            if (error == null)
            {
                DependencyService.Get<ILogger>().Debug(TAG, "waiting on monitor...");
                // Wait releases monitor until another thread calls Pulse on it, as
                // MReadTimer_Elapsed does once retries run out. It has no time limit, so this
                // returns only after a Pulse.
                System.Threading.Monitor.Wait(monitor);
                DependencyService.Get<ILogger>().Debug(TAG, "Exiting monitor...");
            }
            }
            finally
            {
                System.Threading.Monitor.Exit(monitor);
            }

            // A write error takes precedence. Otherwise the caller gets the error left by the
            // waking side, which is null on success.
            if (error == null)
            {
                error = _error;
            }

            // Returns the shared ReadBufferBytes array itself, not a copy.
            return ReadBufferBytes;
        }
        /// <summary>
        /// Splits packet into chunks and hands each to WritePacketImpl, pausing delay ms after
        /// every write.
        /// </summary>
        private void WritePacket(byte[] packet, out Error error, int delay = 100, bool divideTo20BytePackets = true)
        {
            error = null;
            if (divideTo20BytePackets)
            {
                try
                {
                    _currentPacket = packet;
                    _error = error;
                    // The chunk count is the length divided by packetSize, rounded up. For 45
                    // bytes: 45 / 20 = 2, plus 1 for the 5-byte remainder, giving chunks of 20, 20
                    // and 5. An empty packet gives 0 chunks and writes nothing.
                    int totalLenght = _currentPacket.Length / packetSize;
                    if (_currentPacket.Length % packetSize != 0)
                    {
                        totalLenght++;
                    }
                    int firstIndex = 0;
                    for (int i = 0; i < totalLenght; i++)
                    {
                        // Checked before each chunk, so a cancel takes effect after the chunk in
                        // progress and leaves the request only partly written.
                        if (_IsCancelled) break;

                        int size = packetSize;
                        if (i == (totalLenght - 1) && _currentPacket.Length % packetSize != 0)
                        {
                            //send last small packet
                            size = _currentPacket.Length % packetSize;
                        }
                        var buffer = new Byte[size];
                        Array.Copy(_currentPacket, firstIndex, buffer, 0, size);

                        WritePacketImpl(buffer.Length, buffer);
                        // Blocking pause after each chunk. With 100 ms, a 45-byte request takes
                        // about 300 ms to write.
                        Task.Delay(delay).Wait();
                        firstIndex += packetSize;
                    }
                    _error = null;
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error(TAG, "Exception Writing Packet...", ex);
                    error = new Error() { Data = ex };
                    // Rethrown after logging, so the send that called this ends with the
                    // exception.
                    throw;
                }

            }
            else
            {
                // Unsplit path: the whole packet goes in one write, whatever its length.
                WritePacketImpl(packet.Length, packet);
                Task.Delay(delay).Wait();
            }
        }
     

        /// <summary>
        /// Sends packet as numbered chunks. Chunk 0 announces the chunk count, and each later chunk
        /// is a 2-byte id followed by up to 18 data bytes.
        /// </summary>
        private void WritePacketWithId(byte[] packet, out Error error, int delay = 100, bool divideTo20BytePackets = true)
        {
            // This local hides the 20-byte field: 18 data bytes plus the 2-byte id fill a 20-byte
            // chunk.
            int packetSize = 18;
            ushort packetId = 0;
            error = null;
            if (divideTo20BytePackets)
            {
                try
                {
                    var packetToBeSend = packet;
                    _error = error;
                    int totalLenght = packetToBeSend.Length / packetSize;
                    if (packetToBeSend.Length % packetSize != 0)
                    {
                        totalLenght++;
                    }
                    // Adds one chunk for the leading count chunk, which carries no data.
                    totalLenght++;
                    int firstIndex = 0;
                    for (int i = 0; i < totalLenght; i++)
                    {
                        if (_IsCancelled) break;

                        int size = packetSize;
                        if (i == (totalLenght - 1) && packetToBeSend.Length % packetSize != 0)
                        {
                            //send last small packet
                            size = packetToBeSend.Length % packetSize;
                        }
                        var buffer = new Byte[size + 2];
                        // The id is written as packetId / 239 and packetId % 239. For example, id
                        // 240 becomes the bytes 1, 1.
                        buffer[0] = (byte)(packetId / 239);
                        buffer[1] = (byte)(packetId % 239);
                        // Chunk 0 writes only 4 bytes: the id, then the total chunk count with the
                        // high byte first. For 40 bytes: 40/18 = 2, plus 1 for the 4-byte
                        // remainder, plus 1 for this chunk, gives 4. So chunk 0 is 0,0,0,4, and
                        // ids 1 to 3 carry 18, 18 and 4 bytes.
                        if (packetId == 0)
                        {
                            buffer[2] = (byte)(totalLenght >> 8);
                            buffer[3] = (byte)(totalLenght);
                            WritePacketImpl(4, buffer);
                            Task.Delay(delay).Wait();
                        }
                        else
                        {
                            Array.Copy(packetToBeSend, firstIndex, buffer, 2, size);
                            WritePacketImpl(buffer.Length, buffer);
                            Task.Delay(delay).Wait();
                            // Advances only on data chunks, since chunk 0 uses none of the packet.
                            firstIndex += packetSize;
                        }
                        packetId++;
                    }
                    _error = null;
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error(TAG, "Exception Writing Packet...", ex);
                    error = new Error() { Data = ex };
                    throw;
                }

            }
            else
            {
                WritePacketImpl(packet.Length, packet);
                Task.Delay(delay).Wait();
            }
        }

        /// <summary>
        /// Same steps as SendPackets, except each request goes through WritePacketWithId and the
        /// final wait is 180000 ms whether or not IsEventCommand is set.
        /// </summary>
        public override List<byte[]> SendPackets1(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 100, bool divideTo20BytePackets = true, bool IsEventCommand = false)
        {
            _IsCancelled = false;
            this._progress = progress;
            // Fixed 500 ms blocking pause before anything is written.
            Task.Delay(500).Wait();
            _error = error = null;
            responsePackets = new List<byte[]>();
            // Stays true until the send finishes and responsePackets is handed back.
            multiplePackets = true;
            requestPackets = packets;
            Dictionary<string, object> data = new Dictionary<string, object>();
            lock (monitor)
            {
                ResetReadBuffer();
                int count = 0;
                foreach (var item in packets)
                {
                    if (_IsCancelled) break;

                    count++;
                    data.Clear();
                    // Percent of requests sent, using integer division: the 3rd request of 8
                    // reports 3*100/8 = 37%.
                    data.Add(Constants.MESSAGE, "Sending " + ((count * 100) / packets.Count).ToString() + "%");
                    data.Add(Constants.DATA, item);
                    _progress.Report(data);
                    // Reads byte 3, so each request needs at least 4 bytes. Once a request with 58
                    // in that position is seen, delay stays at 200 ms for it and for every later
                    // request in the call.
                    if (58 == item[3])
                    {
                        delay = 200;
                    }
                    WritePacketWithId(item, out error, delay, divideTo20BytePackets);
                }
                if (!_IsCancelled)
                {
                    // Enter re-enters the lock already held by lock(monitor). Wait then releases
                    // it fully so another thread can take it and Pulse, and reacquires it before
                    // returning.
                    System.Threading.Monitor.Enter(monitor);
                    if (IsEventCommand)
                    {
                        // The timeout result is not checked. If no Pulse comes in time, the call
                        // still returns whatever responsePackets and _error hold at that point.
                        System.Threading.Monitor.Wait(monitor, 3 * 60 * 1000);
                    }
                    else
                    {
                        System.Threading.Monitor.Wait(monitor, 3 * 60 * 1000);
                    }
                    System.Threading.Monitor.Exit(monitor);
                }
            }

            // A write error comes first. Otherwise the caller gets the waking side's error, which
            // is cleared so it cannot carry into the next command.
            if (error == null)
            {
                error = _error;
                _error = null;
            }
            multiplePackets = false;

            // Hands back the collected list and installs a fresh one, so later arrivals cannot
            // change the caller's list.
            var returnResponse = responsePackets;
            responsePackets = new List<byte[]>();
            return returnResponse;
        }
        /// <summary>
        /// Writes each request in plain 20-byte chunks through WritePacket, then waits for a Pulse:
        /// up to 210000 ms for an event command, 10000 ms otherwise.
        /// </summary>
        public override List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 100, bool divideTo20BytePackets = true, bool IsEventCommand = false)
        {
            _IsCancelled = false;
            this._progress = progress;
            Task.Delay(500).Wait();
            _error = error = null;
            responsePackets = new List<byte[]>();
            multiplePackets = true;
            requestPackets = packets;
            Dictionary<string, object> data = new Dictionary<string, object>();
            lock (monitor)
            {
                ResetReadBuffer();
                int count = 0;
                foreach (var item in packets)
                {
                    if (_IsCancelled) break;

                    count++;
                    data.Clear();
                    data.Add(Constants.MESSAGE, "Sending " + ((count * 100) / packets.Count).ToString() + "%");
                    data.Add(Constants.DATA, item);
                    _progress.Report(data);
                    if (58 == item[3])
                    {
                        delay = 200;
                    }
                    WritePacket(item, out error, delay, divideTo20BytePackets);
                }
                if (!_IsCancelled)
                {
                    System.Threading.Monitor.Enter(monitor);
                    if (IsEventCommand)
                    {
                        System.Threading.Monitor.Wait(monitor, 3 * 60 * 1000 + 30000);
                    }
                    else
                    {
                        System.Threading.Monitor.Wait(monitor, 10 * 1000);
                    }
                    System.Threading.Monitor.Exit(monitor);
                }
            }

            if (error == null)
            {
                error = _error;
                _error = null;
            }
            multiplePackets = false;

            var returnResponse = responsePackets;
            responsePackets = new List<byte[]>();
            return returnResponse;
        }
    }
}
