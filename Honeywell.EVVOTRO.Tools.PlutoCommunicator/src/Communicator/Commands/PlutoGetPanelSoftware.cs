/*
 * Defines the request for the panel software: a single byte taken from the public commandCode
 * field, which the constructor sets to Constants.CMD_GET_PANEL_SOFTWARE.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System;
namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PlutoGetPanelSoftware : ICommand
    {
        #region Fields

        /// <summary>
        /// Public and writable, so GetBytes sends its current value.
        /// </summary>
        public byte commandCode;

        #endregion Fields

        #region Constructors

        public PlutoGetPanelSoftware()
        {
            commandCode = Constants.CMD_GET_PANEL_SOFTWARE;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns a new one-element array holding commandCode.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] cmdByte = new byte[1];

            int byteCount = 0;
            cmdByte[byteCount] = commandCode;
            return cmdByte;
        }

        public String GetName()
        {
            return "Get panel software";
        }

        #endregion Methods
    }
}
