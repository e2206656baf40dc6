/*
 * Builds a two-byte request from Constants.CMD_GET_REMOTEPANELDATA and nRemotePanelData, which
 * Convert.ToByte checks against the 0 to 255 range.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Two-byte frame; nRemotePanelData is never assigned here, so the second byte is always 0.
    /// </summary>
    class GetRemotePanelData : ICommand
    {
        public int nRemotePanelData { get; private set; }
        private byte commandCode;
        public GetRemotePanelData()
        {
            commandCode = Constants.CMD_GET_REMOTEPANELDATA;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[3];

            int index = 0;
            Commandbytes[index++] = commandCode;
            Commandbytes[index++] = Convert.ToByte(nRemotePanelData);

            // Trims the three-slot buffer to the two bytes written, so no trailing zero byte is
            // sent.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;
        }

        public string GetName()
        {
            // Names the command after its runtime type.
            return this.GetType().Name;
        }
    }
}
