/*
 * Builds a two-byte request from Constants.CMD_GET_NOTES and the bNotesPartx flag, which
 * Convert.ToByte turns into 0 for false or 1 for true.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Two-byte frame; bNotesPartx is never assigned here, so the second byte is always 0.
    /// </summary>
    class GetNotes : ICommand
    {
        private byte commandCode;
        public bool bNotesPartx { get; private set; }
        public GetNotes()
        {
            commandCode = Constants.CMD_GET_NOTES;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[3];

            int index = 0;
            Commandbytes[index++] = commandCode;
            Commandbytes[index++] = Convert.ToByte(bNotesPartx);

            // Cuts the three-slot buffer to the two bytes written; without this the frame would
            // carry a trailing zero byte.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;

        }

        public string GetName()
        {
            return this.GetType().Name;

        }
    }
}
