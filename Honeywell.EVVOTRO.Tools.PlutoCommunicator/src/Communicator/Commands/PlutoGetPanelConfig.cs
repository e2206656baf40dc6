/*
 * Defines the request for the panel's configuration: GetBytes sends only commandCode, set by the
 * constructor to Constants.CMD__GET_PANEL_CONFIG. The private helpers split a value into bytes.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PlutoGetPanelConfig : ICommand
    {
        #region Fields

        #endregion Fields

        #region Constructors

        public PlutoGetPanelConfig()
        {
            commandCode = Constants.CMD__GET_PANEL_CONFIG;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Settable, so the byte sent is whatever value it holds when GetBytes runs.
        /// </summary>
        public byte commandCode { get; set; }

        #endregion Properties

        #region Methods

        private byte GetMSB(int value)
        {
            // High byte of the low 16 bits: 0x0A0B gives 0x0A.
            return (byte)((value >> 8) & 0xFF);
        }

        private byte GetLSB(int value)
        {
            // Low byte: 0x0A0B gives 0x0B.
            return (byte)((value >> 0) & 0xFF);
        }
        /// <summary>
        /// One-byte request carrying only the command code.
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
            return "Get panel Config";
        }

        #endregion Methods
    }
}
