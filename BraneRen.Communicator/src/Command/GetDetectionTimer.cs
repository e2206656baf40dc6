/*
 * Builds a two-byte request frame from Constants.CMD_GET_DETECTIONTIMER and a timer number; the
 * number is kept in a public property and read only when GetBytes runs, so changes made after
 * construction take effect.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Two-byte frame: command code, then the timer number.
    /// </summary>
    class GetDetectionTimer : ICommand
    {
        public byte commandCode;

        public GetDetectionTimer(int timerNumber)
        {
            commandCode = Constants.CMD_GET_DETECTIONTIMER;
            nGetTimerNumber = timerNumber;
        }

        public int nGetTimerNumber { get; set; }
       
        public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[100];

            int index = 0;
            Commandbytes[index++] = commandCode;
            // Convert.ToByte throws OverflowException for values outside 0 to 255, rather than
            // wrapping.
            Commandbytes[index++] = Convert.ToByte(nGetTimerNumber);
            // Shrinks the 100-byte buffer to the two bytes written; for timer 4 the result is the
            // code followed by 4.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;

        }
       
        public string GetName()
        {
            return this.GetType().Name;

        }
        
    }
}
