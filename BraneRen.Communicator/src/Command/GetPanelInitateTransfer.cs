/*
 * Builds a three-byte initiate-transfer request: the command code followed by the passcode as a
 * high byte and then a low byte, split by the class's own GetMSB and GetLSB.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    public class GetPanelInitateTransfer : ICommand
    {
        public byte commandCode;
        public int passcode;
        public GetPanelInitateTransfer(int Passcode=9898)
        {
            commandCode = Constants.CMD_GET_PANEL_INITIATETRANS;
            passcode = Passcode;
        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[3];

            int index = 0;
            Commandbytes[index] = commandCode;
            // Pre-increment moves index to 1 and then to 2 before each write, so slot 0 keeps the
            // command code.
            Commandbytes[++index] = GetMSB(passcode);
            Commandbytes[++index] = GetLSB(passcode);
            
            return Commandbytes;
        }

        private byte GetMSB(int value)
        {
            // Takes bits 8–15 of the value. For example, 0x1234 gives 0x12 here and 0x34 from
            // GetLSB. Bits above 15 are dropped.
            return (Byte)((value >> 8) & 0xFF);
        }

        private byte GetLSB(int value)
        {
            return (Byte)(value & 0xFF);
        }

        public string GetName()
        {
            return "Initiate transfer to panel";
        }
    }
}
