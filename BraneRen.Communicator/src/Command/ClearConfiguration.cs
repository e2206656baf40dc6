/*
 * Builds the three-byte clear-configuration request: the command code, then the parameter to clear
 * and the loop number, each cast to a byte.
 */
using System;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class ClearConfiguration : ICommand
    {
        public byte commandCode;
        int parameterToClear;
        int loopNo;
        public ClearConfiguration(int pclear,int lNo)
        {
            commandCode = Constants.CMD_CLEAR_CONFIGURATION;
            parameterToClear = pclear;
            loopNo = lNo;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[3];

            int index = 0;
            Commandbytes[index++] = commandCode;
            // The (Byte) casts keep only the low eight bits, so a parameter of 260 is sent as 4
            // and raises no error.
            Commandbytes[index++] = (Byte)parameterToClear;
            Commandbytes[index++] = (Byte)loopNo;
            return Commandbytes;
        }

        public string GetName()
        {
            return "Clear configuration from panel";
        }
    }
}
