/*
 * Builds a four-byte event-text request: the command code, the event code as one byte, then two
 * zero bytes left from the array's default values.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace BraneRen.Communicator.Command
{
    class GetEventText:ICommand
    {
        private byte commandCode;
        public int getEventCode{get; private set;}
        public GetEventText(int eventcode)
        {
            commandCode = Constants.CMD_GET_EVENTTEXT;
            getEventCode = eventcode;

        }
         
         public Byte[] GetBytes()
        {
            Byte[] Commandbytes = new byte[4];

           
            Commandbytes[0] = commandCode;
            // Event codes above 255 or below 0 make Convert.ToByte throw OverflowException.
            Commandbytes[1] =  Convert.ToByte(getEventCode);

            return Commandbytes;
        }

        public string GetName()
        {
            return this.GetType().Name;
        }
    }
}
