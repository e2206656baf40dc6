/*
 * Defines the panel capabilities request, whose whole payload is the single command byte 0xCA;
 * GetName gives the label shown for it.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
   public class PanelCapabilities: ICommand
    {
        #region Vars

        public readonly byte CMD_GET_PANEL_CAPABILITY = 0xCA;
       
        #endregion

        #region Methods

        /// <summary>
        /// No parameters and no session data: every call returns a new one-byte array.
        /// </summary>
        public byte[] GetBytes()
        {
            return new byte[]
            {
                CMD_GET_PANEL_CAPABILITY
            };
        }

        public string GetName()
        {
            return "Get panel capabilities";
        }

        #endregion
    }
}
