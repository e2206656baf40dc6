/*
 * Builds a one-byte request that carries only the network-settings command code, with no
 * parameters after it.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetPanelNetworkSetting : ICommand
    {
        public byte commandCode;
        public GetPanelNetworkSetting(bool dummy)
        {
            commandCode = Constants.CMD_GET_NETWORKSETTINGS;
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
            return "Get panel network settings";
        }
    }
}
