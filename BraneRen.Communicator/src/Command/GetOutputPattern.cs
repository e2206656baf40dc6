/*
 * Builds a four-byte request from Constants.CMD_GET_OUTPUTPATTERN and three public, settable
 * values that GetBytes reads at call time, so changes made after construction reach the next
 * frame.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Four-byte frame: pattern number, start zone and zone count, each 0 to 255.
    /// </summary>
    class GetOutputPattern : ICommand
    {
        public byte commandCode;
        public GetOutputPattern(int patternNo,int startZone,int noOfZone)
        {
            commandCode = Constants.CMD_GET_OUTPUTPATTERN;
            nGetPatternNo = patternNo;
            nGetstartZone = startZone;
            nGetNoOfZones = noOfZone;

        }
        public int nGetPatternNo { get; set; }
        public int nGetstartZone { get; set; }
        public int nGetNoOfZones { get; set; }

        public Byte[] GetBytes() 
        {
            byte[] Commandbytes = new byte[100];
            int index = 0;
            // The code always sits at index 0, ahead of the three values.
            Commandbytes[index++] = commandCode;
            // Convert.ToByte throws OverflowException for values above 255 or below 0.
            Commandbytes[index++] = Convert.ToByte(nGetPatternNo);
            Commandbytes[index++] = Convert.ToByte(nGetstartZone);
            Commandbytes[index++] = Convert.ToByte(nGetNoOfZones);

            // Trims the 100-byte scratch buffer to the four bytes written; for pattern 3, start
            // zone 10 and 5 zones the frame is the code, 3, 10, 5.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;
        }

        public string GetName()
        {
            return this.GetType().Name;
        }
    }
}
