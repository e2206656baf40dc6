/*
 * Builds a two-byte zone-text request: the command code and the zone number as one byte. The
 * number is read from nZoneNumber when GetBytes runs, so a later change to the property changes
 * the next frame.
 */
using System;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetZoneText : ICommand
    {
        public byte commandCode;
        public int nZoneNumber { get; set; }
        public GetZoneText(int nZoneNo)
        {
            commandCode = Constants.CMD_GET_ZONE_TEXT;
            nZoneNumber = nZoneNo;
        }

        public Byte[] GetBytes() 
        {
            byte[] Commandbytes = new byte[100];
            int index = 0;
            Commandbytes[index++] = commandCode ;
            // Zone numbers outside 0–255 make Convert.ToByte throw OverflowException.
            Commandbytes[index++] = Convert.ToByte(nZoneNumber);
            Array.Resize<Byte >(ref Commandbytes, index);
            return Commandbytes;
        }

        public string GetName()
        {
            return "Get Zone Text from panel";
        }

    }
}
