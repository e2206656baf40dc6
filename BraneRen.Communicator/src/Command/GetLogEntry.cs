/*
 * Builds a fixed four-byte request for a run of event-log entries: the command code, the starting
 * entry number split across two bytes by Utilities.GetMSB and then GetLSB, and the entry count as
 * one byte.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    public class GetLogEntry:ICommand
    {
        private byte commandCode;
        public int getLogEntryNo{get;private set;}
        public int getLogNoEntries{get;private set;}
        public GetLogEntry(int LogEntryNo, int NoLogEntries)
        {
            commandCode = Constants.CMD_GET_EVENTLOGENTRIES;
            getLogEntryNo = LogEntryNo;
            getLogNoEntries = NoLogEntries;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new Byte[4];

            Commandbytes[0] = commandCode;
            Commandbytes[1] = Utilities.GetMSB(getLogEntryNo);
            Commandbytes[2] = Utilities.GetLSB(getLogEntryNo);
            // The count must be 0–255, or Convert.ToByte throws OverflowException.
            Commandbytes[3] = Convert.ToByte(getLogNoEntries);

            return Commandbytes;
        }

        public string GetName()
        {
           return this.GetType().Name;
        }
    }
}
