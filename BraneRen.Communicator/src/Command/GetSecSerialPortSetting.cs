/*
 * Builds a one-byte request from Constants.CMD_GET_SECSERIALPORTSETNG; the code is private and set
 * once in the constructor, and GetBytes returns a new array per call, so frames are never shared.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Single-byte frame carrying only the command code.
    /// </summary>
    class GetSecSerialPortSetting : ICommand
    {
        private byte commandCode;
        public GetSecSerialPortSetting()
        {
            commandCode = Constants.CMD_GET_SECSERIALPORTSETNG;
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
            // Uses the runtime type name as the command name.
            return this.GetType().Name;

        }
    }
}
