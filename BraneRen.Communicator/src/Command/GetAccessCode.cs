/*
 * Builds a two-byte access-code read request: the command code, then one byte that packs the code
 * number and a user-code flag through Utilities.Insert with bit ranges 0–7 and 7–8.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetAccessCode : ICommand
    {
        public byte commandCode;
        short codeNumber;
        short UserCode;
        public GetAccessCode(short CodeNumber,bool IsUserCode)
        {
            commandCode = Constants.CMD_GET_ACCESSCODE;
            codeNumber = CodeNumber;
            // The flag is stored as 1 or 0 so that it can be passed to Insert as a short.
            UserCode = (short)(IsUserCode ? 1 : 0);
        }
        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[100];

            int index = 0;
            Commandbytes[index++] = commandCode;

            Byte getNumAndUser = 0;
            getNumAndUser = (Byte)Utilities.Insert<Int16>((short)getNumAndUser, codeNumber, 0, 7);
            getNumAndUser = (Byte)Utilities.Insert<Int16>((short)getNumAndUser, UserCode, 7, 8);
            Commandbytes[index++] = getNumAndUser;

            // Shrinks the 100-byte work buffer to the bytes actually written, which here is two.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;

        }

        public string GetName()
        {
            return this.GetType().Name;

        }
    }
}
