/*
 * Produces the one-byte frame for Constants.CMD_END_TRANSFER; the constructor sets the code, and
 * GetBytes copies it into a new array on every call, so returned arrays are never shared.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Single-byte frame holding only the command code.
    /// </summary>
    public class EndTransferCommand : ICommand
    {
        public byte commandCode;
        public EndTransferCommand()
        {
            commandCode = Constants.CMD_END_TRANSFER;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[1];

            int index = 0;
            // Index stays 0 because only one byte is written.
            Commandbytes[index] = commandCode;

            return Commandbytes;
        }

        public string GetName()
        {
            return "End transfer to panel";
        }
    }
}
