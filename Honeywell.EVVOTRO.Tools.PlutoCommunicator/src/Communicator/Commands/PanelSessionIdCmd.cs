/*
 * Defines the request that asks the panel for a session id: a single command byte 0x94 with no
 * payload, and GetName gives its label.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PanelSessionIdCmd : ICommand
    {
        #region Vars

        public readonly byte CMD_REQUEST_SESSION_ID = 0x94;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new one-byte array each call; nothing about the session is sent.
        /// </summary>
        public byte[] GetBytes()
        {
            return new byte[]
            {
                CMD_REQUEST_SESSION_ID
            };
        }

        public string GetName()
        {
            return "Get panel Session ID";
        }

        #endregion
    }
}
