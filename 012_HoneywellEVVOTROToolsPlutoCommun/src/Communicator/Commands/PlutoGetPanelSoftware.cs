using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System;
namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PlutoGetPanelSoftware : ICommand
    {
        #region Fields

        public byte commandCode;

        #endregion Fields

        #region Constructors

        public PlutoGetPanelSoftware()
        {
            commandCode = (byte)0xC8;
        }

        #endregion Constructors

        #region Methods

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
