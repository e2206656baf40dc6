/*
 * Frames a CurrentDateTime model: the set-date-time command byte at index 0, then the model's
 * bytes from index 1 onward. A null model makes GetBytes throw NullReferenceException.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetCurrentDateTime : ICommand
    {
        public CurrentDateTime data;

        public SetCurrentDateTime(CurrentDateTime request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetDateTimebytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int DateTimeindex = 0;
            SetDateTimebytes[index++] = Constants.CMD_SET_CURRENTDATETIME;
            // The loop bound and each copied byte come from fresh data.GetBytes() calls, so the
            // model's output must stay the same across all of them.
            while (DateTimeindex < data.GetBytes().Length)
            {
                SetDateTimebytes[index++] = data.GetBytes()[DateTimeindex++];
            }
            return SetDateTimebytes;
        }

        public string GetName()
        {
            return "Set Current Date Time Text";
        }

    }
}
