/*
 * Produces a one-byte request from Constants.CMD_GET_PANEL_GENERAL_SETTINGS; GetBytes allocates a
 * new array per call, and since commandCode is public, a caller changing it changes the byte sent
 * next.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Single-byte frame carrying only the command code, which reads the panel's general settings.
    /// </summary>
    class GetPanelGeneralSettings:ICommand
    {
        public byte commandCode;
        public GetPanelGeneralSettings()
        {
            commandCode = Constants.CMD_GET_PANEL_GENERAL_SETTINGS;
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
            // Fixed display text, unlike the commands that report their type name.
            return "Get panel general settings";
        }
    }
}
