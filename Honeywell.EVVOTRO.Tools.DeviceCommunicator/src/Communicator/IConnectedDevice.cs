/*
 * Contract for a connected device. It connects, disconnects and cancels, sends one request or a
 * list of requests and returns the replies with an Error, and writes logs.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator
{
    public interface IConnectedDevice
    {
        byte[] SendPacket(byte[] packet, out Error error, bool divideTo20BytePackets = true);
        /// <summary>
        /// Default arguments come from the static type. Called through this interface, SendPackets1
        /// gets delay 0; through a ConnectedDevice reference it gets 100.
        /// </summary>
        List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool IsEventCommand = false);
        List<byte[]> SendPackets1(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool IsEventCommand = false);

        string Name { get; }
        string Address { get; }
        string Status { get; }

        bool Connect(out Error error);
        bool Disconnect(out Error error);
        void CancelCurrentCommand();
        int RetryCount { get; set; }
        int TimeoutMilliSeconds { get; set; }
        void WriteToFile(string fileName, byte[] smallPacket);
        void WriteToFile(string fileName, string str);
    }
}
