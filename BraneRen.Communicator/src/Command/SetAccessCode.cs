/*
 * Frames an AccessCode model for sending: the set-access-code command byte comes first, then every
 * byte the model's GetBytes returns, so the result is one byte longer than the model's data.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetAccessCode : ICommand
    {
        public AccessCode data;

        public SetAccessCode(AccessCode request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetCodebytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int Codeindex = 0;
            SetCodebytes[index++] = Constants.CMD_SET_ACCESSCODE;
            // data.GetBytes() is called again on each pass, so the model must return the same
            // bytes on every call for the copy to match the array size.
            while (Codeindex < data.GetBytes().Length)
            {
                SetCodebytes[index++] = data.GetBytes()[Codeindex++];
            }
            return SetCodebytes;
        }

        public string GetName()
        {
            return "Set Access Code Text";
        }

    }
}
