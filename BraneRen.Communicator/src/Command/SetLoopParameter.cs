/*
 * Frames a LoopParameter model as the set-loop-parameter command byte followed by the model's
 * bytes, copied one at a time into a buffer one byte longer than they are.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetLoopParameter : ICommand
    {
        public LoopParameter data;

        public SetLoopParameter(LoopParameter request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetLoopParameterbytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int LoopParameterIndex = 0;
            SetLoopParameterbytes[index++] = Constants.CMD_SET_SETLOOPPARAMETER;
            // The model's GetBytes runs on every pass, so it must give the same length and content
            // on each call for the frame to match the buffer.
            while (LoopParameterIndex < data.GetBytes().Length)
            {
                SetLoopParameterbytes[index++] = data.GetBytes()[LoopParameterIndex++];
            }
            return SetLoopParameterbytes;
        }

        public string GetName()
        {
            return "Set Loop Parameter";
        }

    }
}
