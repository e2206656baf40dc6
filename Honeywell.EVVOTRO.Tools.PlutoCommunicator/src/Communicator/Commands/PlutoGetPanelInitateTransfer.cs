/*
 * Defines the request that starts a file transfer to the panel. The frame holds the command code,
 * a file type byte and the caller's size bytes in the order given.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PlutoGetPanelInitateTransfer : ICommand
    {
        #region Fields


        #endregion Fields

        #region Constructors

        /// <summary>
        /// Keeps the caller's array, not a copy, so changing it before GetBytes changes what is
        /// sent.
        /// </summary>
        public PlutoGetPanelInitateTransfer(byte type, byte[] configfilesize)
        {
            commandCode = Constants.CMD_GET_PANEL_INITIATETRANS;
            fileType = type;
            fileSize = configfilesize;
        }

        #endregion Constructors

        #region Properties

        public byte commandCode { get; set; }
        public byte fileType { get; set; }
        public byte[] fileSize { get; set; }

        #endregion Properties

        #region Methods

        public byte[] GetBytes()
        {
            // Fixed 7 bytes: code, type, then up to five size bytes. A shorter fileSize leaves
            // trailing zeros, a longer one throws IndexOutOfRangeException, and null throws when
            // Length is read.
            byte[] cmdByte = new byte[7];
            int byteCount = 0;
            cmdByte[byteCount] = commandCode;
            cmdByte[++byteCount] = fileType;
            for (int i = 0; i < fileSize.Length; i++)
            {
                cmdByte[++byteCount] = fileSize[i];
            }

            return cmdByte;
        }

        private byte GetMSB(int value)
        {
            // High byte of the low 16 bits: 0x0102 gives 0x01.
            return (byte)((value >> 8) & 0xFF);
        }

        private byte GetLSB(int value)
        {
            // Low byte: 0x0102 gives 0x02.
            return (byte)((value >> 0) & 0xFF);
        }

        public String GetName()
        {
            return "Initiate transfer to panel";
        }

        #endregion Methods
    }
}
