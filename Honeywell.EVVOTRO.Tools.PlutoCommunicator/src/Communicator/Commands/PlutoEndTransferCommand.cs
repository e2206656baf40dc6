/*
 * Defines the request that ends a transfer to the panel: one byte holding commandCode, which the
 * constructor sets to Constants.CMD_END_TRANSFER.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PlutoEndTransferCommand : ICommand
    {
        #region Fields


        #endregion Fields

        #region Constructors

        public PlutoEndTransferCommand()
        {
            commandCode = Constants.CMD_END_TRANSFER;
        }

        #endregion Constructors

        #region Properties

         /// <summary>
         /// Public and settable, so GetBytes sends whatever value it holds at call time rather than
         /// the constructor's default.
         /// </summary>
         public byte commandCode { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a one-element array; byteCount only indexes position 0.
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
            return "End transfer to panel";
        }

        #endregion Methods
    }
}
