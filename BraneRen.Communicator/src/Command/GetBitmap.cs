/*
 * Builds a two-byte bitmap read request: the command code followed by bBitmapx as a single byte.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetBitmap:ICommand
    {
        private byte commandCode;
        public bool bBitmapx {get; private set;}
        public GetBitmap()
        {
            commandCode = Constants.CMD_GET_BITMAP;
        }
        
        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[3];

            int index = 0;
            Commandbytes[index++] = commandCode;
            Commandbytes[index++] = Convert.ToByte(bBitmapx);
            // Trims the three-byte buffer to the two bytes written; Convert.ToByte gives 1 for
            // true and 0 for false.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;

        }

        public string GetName()
        {
            return this.GetType().Name;

        }
    }
}
