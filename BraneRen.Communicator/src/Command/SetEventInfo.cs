/*
 * Frames an EventInfo model as the set-event-info command byte followed by all of the model's
 * bytes. For a model that returns 10 bytes, the frame is 11 bytes.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetEventInfo : ICommand
    {
        public EventInfo data;

        public SetEventInfo(EventInfo request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetEventInfobytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int EventInfoIndex = 0;
            SetEventInfobytes[index++] = Constants.CMD_SET_EVENTINFO;
            // Each pass calls data.GetBytes() again, both for the bound and for the copied byte,
            // so its output must not change between calls.
            while (EventInfoIndex < data.GetBytes().Length)
            {
                SetEventInfobytes[index++] = data.GetBytes()[EventInfoIndex++];
            }
            return SetEventInfobytes;
        }

        public string GetName()
        {
            return "Set Event Info Details";
        }

    }
}
