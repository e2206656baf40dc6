/*
 * Builds a four-byte input-point read request from a loop number, a loop address and a
 * sub-address. The bytes are built on each call, so values changed through the public setters
 * before GetBytes runs are the ones sent.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetInputPointDetails : ICommand
    {
        public byte commandCode;
        public GetInputPointDetails(int loopNo,int loopAddress,int subAddress)
        {
            commandCode = Constants.CMD_GET_INPUTPOINTDETAILS;
            nGetLoopNumber = loopNo; 
            nGetAddress = loopAddress;
            nGetSubAddress = subAddress;
        }

        public int nGetLoopNumber { get; set; }
        public int nGetAddress { get; set; }
        public int nGetSubAddress { get; set; }

        public Byte[] GetBytes() 
        {
            byte[] Commandbytes = new byte[100];
            int index = 0;
            Commandbytes[index++] = commandCode;
            // Each value must fit 0–255, or Convert.ToByte throws OverflowException.
            Commandbytes[index++] = Convert.ToByte(nGetLoopNumber);
            Commandbytes[index++] = Convert.ToByte(nGetAddress);
            Commandbytes[index++] = Convert.ToByte(nGetSubAddress);
            // Cuts the 100-byte buffer down to the four bytes written.
            Array.Resize<Byte>(ref Commandbytes, index);
            return Commandbytes;
        }

        public string GetName()
        {
            return this.GetType().Name;
        }
    }
}
