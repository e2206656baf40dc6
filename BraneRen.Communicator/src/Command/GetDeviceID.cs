/*
 * Builds a device-ID read request from a loop number, an address and a flag, which
 * Utilities.Insert places in the fourth byte with bit range 7–8.
 */
using System;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetDeviceID : ICommand
    {
        public byte commandCode;
        public int LoopNumber;
        public int Address;
        private bool isDeviceDetailsRequested;

        public GetDeviceID(int loopNo, int addr, Boolean isDevDetailsRequested)
        {
            commandCode = Constants.CMD_GET_DEVICE_ID_POINT_TEXT;
            LoopNumber = loopNo;
            Address = addr;
            this.isDeviceDetailsRequested = isDevDetailsRequested;

        }

        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[100];

            int index = 0;
            Commandbytes[index++] = commandCode;
            // Convert.ToByte throws OverflowException for values outside 0–255, so a loop or
            // address of 256 fails here instead of wrapping.
            Commandbytes[index++] = Convert.ToByte(LoopNumber);
            Commandbytes[index++] = Convert.ToByte(Address);

            Byte ExtendedDevice = 0;
            ExtendedDevice = (Byte)Utilities.Insert<Boolean>((Int16)ExtendedDevice, isDeviceDetailsRequested, 7, 8);

            Commandbytes[index++] = ExtendedDevice;

            // Resizing to index + 1 keeps one byte past the four written, so the frame is five
            // bytes long and its last byte is zero.
            Array.Resize<Byte>(ref Commandbytes, index + 1);
            return Commandbytes;

        }

        public string GetName()
        {
            return "Get Get DeviceID from panel";
        }
    }
}
