/*
 * Builds a two-byte loop-parameter request: the command code 0x84, set directly and not taken from
 * Constants, followed by nLoopNo as one byte.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;

namespace BraneRen.Communicator.Command
{
    class GetLoopParameters:ICommand
    {
        public int nLoopNo { get; private set; }
        private byte commandCode;
        public GetLoopParameters()
        {
            commandCode = 0x84;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[2];

            int index = 0;
            Commandbytes[index++] = commandCode;
            // index is not advanced after this write because this is the last slot of the two-byte
            // array.
            Commandbytes[index] = Convert.ToByte(nLoopNo);

            return Commandbytes;
        }

        public string GetName()
        {
           return this.GetType().Name;
        }
    }
}
