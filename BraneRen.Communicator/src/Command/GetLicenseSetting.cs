/*
 * Builds a one-byte request whose code is a literal set in the constructor rather than taken from
 * Constants; it is private, so every frame from any instance carries the same byte.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Single-byte frame carrying only the command code.
    /// </summary>
    class GetLicenseSetting:ICommand
    {
        private byte commandCode;
        public GetLicenseSetting()
        {
            commandCode = 0x80;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[1];

            int index = 0;
            Commandbytes[index] = commandCode;
            return Commandbytes;

        }

        public string GetName()
        {
            return this.GetType().Name;

        }
    }
}
