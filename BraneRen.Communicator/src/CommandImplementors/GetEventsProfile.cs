/*
 * Reads a panel's event log in two batched exchanges with the connected device taken from the
 * payload. The capabilities reply comes first, and its log size sets how many entry requests
 * follow. All of those requests then go out as a second batch. Send keeps only complete,
 * un-escaped reply frames, and replies are told apart by the response code just before
 * Constants.ADDITIONAL_UTIL. Device progress comes back through Report to the caller's listener,
 * so executeCommand sets that listener before any send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using BraneRen.Communicator.Command;

namespace ZenrerioAndroid.Communicator.CommandImplementor
{
    /// <summary>
    /// Reads a Hydra panel's event log: the capabilities reply gives the number of entries, which
    /// are then asked for Constants.LOG_ENTRIES_MAX at a time (0x70, first entry 0). Each 0x71
    /// reply holds 14-byte records; they are returned in the order received, keyed from 0.
    /// </summary>
    public class GetEventsProfile : ICommandImplementor, IProgress<Dictionary<string, object>>
    {
        public static readonly string GET_EVENTS = "BraneRen.CommandImplementor.GET_EVENTS";
        /// <summary>
        /// Set by executeCommand and used by Send and CancelCommand; it is null until the first
        /// call, which is why CancelCommand checks it.
        /// </summary>
        private IConnectedDevice mConnectedDevice;
        private IProgress<object> mProgressListener;

        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            object deviceObject;
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObject);
            mConnectedDevice = deviceObject as IConnectedDevice;
            mProgressListener = progressListener;

            // FirstOrDefault gives null when no reply carries the capability response code, and
            // that case is handled below like a missing reply.
            var capabilities = Send(new List<ICommand> { new GetPanelCapabilities() }, false, out error)
                .FirstOrDefault(frame => frame[Constants.ADDITIONAL_UTIL - 1] == Constants.CMD_RES_GET_PANEL_CAPABILITY);
            if (error != null || capabilities == null)
            {
                // Keeps the device's own error when there is one; a panel that sent nothing usable
                // becomes NoResponse.
                error = error ?? new Error { Data = new Exception("Panel not responding"), ErrorCode = ErrorCode.NoResponse };
                return null;
            }

            int entries = new PanelCapabilities(capabilities).LogEntrySize;
            var requests = new List<ICommand>();
            // Splits the log into batches; e.g. with a batch size of 20 and 45 entries, the
            // requests start at 0, 20 and 40, and the last asks for only 45 - 40 = 5 entries.
            for (int entryNo = 0; entryNo < entries; entryNo += Constants.LOG_ENTRIES_MAX)
            {
                requests.Add(new GetLogEntry(entryNo, Math.Min(Constants.LOG_ENTRIES_MAX, entries - entryNo)));
            }
            var events = new Dictionary<int, EventDetails>();
            // With a log size of 0 nothing more is sent, error is still the null from the
            // capabilities exchange, and an empty dictionary is returned.
            if (requests.Count > 0)
            {
                foreach (byte[] frame in Send(requests, true, out error))
                {
                    if (frame[Constants.ADDITIONAL_UTIL - 1] == Constants.CMD_RES_GET_EVENTLOGENTRIES)
                    {
                        foreach (EventDetails details in new EventLogEntry(frame, Constants.CMD_RES_GET_EVENTLOGENTRIES).EventDetails)
                        {
                            // Keys are the count so far, so they run 0, 1, 2 and on across all
                            // frames and never collide.
                            events.Add(events.Count, details);
                        }
                    }
                }
            }
            // If the batch reports any error, the entries already parsed are dropped and null is
            // returned.
            return error == null ? events : null;
        }

        /// <summary>
        /// Sends the commands as one batch and returns the complete reply frames, un-escaped.
        /// </summary>
        private List<byte[]> Send(List<ICommand> commands, bool isEvent, out Error error)
        {
            var packets = commands.Select(command => new USBPacket(command).GetBytes()).ToList();
            // Frames that lack the response start byte or end byte, or are not longer than
            // Constants.ADDITIONAL_UTIL, are dropped before un-escaping.
            return mConnectedDevice.SendPackets(packets, out error, this, 100, true, isEvent)
                .Where(response => response.Length > Constants.ADDITIONAL_UTIL && response[0] == Constants.STARTBYTE_RESPONSE && response[response.Length - 1] == Constants.ENDBYTE)
                .Select(response => new USBPacket(response).GetBytes()).ToList();
        }

        public void CancelCommand()
        {
            if (mConnectedDevice != null)
            {
                mConnectedDevice.CancelCurrentCommand();
            }
        }

        public void Report(Dictionary<string, object> report)
        {
            object message;
            if (report != null && report.TryGetValue(Constants.MESSAGE, out message))
            {
                mProgressListener.Report(message as string);
            }
        }
    }
}
