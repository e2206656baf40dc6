/*
 * Defines the panel software version request: a single command byte 0xC8 with no payload, and
 * GetName gives the label shown for it.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PanelSoftwareVersion : ICommand
    {
        #region Vars

        public readonly byte CMD_GET_PANEL_SOFTWARE_VERSION = 0xC8;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new one-byte array each call.
        /// </summary>
        public byte[] GetBytes()
        {
            return new byte[]
            {
                CMD_GET_PANEL_SOFTWARE_VERSION
            };
        }

        public string GetName()
        {
            return "Get panel software";
        }

        #endregion
    }
}
