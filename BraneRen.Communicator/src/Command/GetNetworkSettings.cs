/*
 * Builds a one-byte frame from Constants.CMD_GET_NETWORKSETTINGS, the same code
 * GetPanelNetworkSetting sends, returning a new array on each call.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Single-byte frame carrying only the command code.
    /// </summary>
    class GetNetworkSettings : ICommand
    {
        private byte commandCode;
        public GetNetworkSettings()
        {
            commandCode = Constants.CMD_GET_NETWORKSETTINGS;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[1];

            int index = 0;
            // The frame length is fixed by the array size, not by index, so the frame stays one
            // byte long.
            Commandbytes[index++] = commandCode;
            return Commandbytes;

        }

        public string GetName()
        {
            return this.GetType().Name;

        }
    }
}
