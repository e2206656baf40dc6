/*
 * Frames a UserDefinedBitmap model: the user-defined-bitmap command byte sits at index 0 and the
 * model's bytes follow it, in a buffer sized from the model's length plus one.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetUserDefinedBitmap : ICommand
    {
        public UserDefinedBitmap data;

        public SetUserDefinedBitmap(UserDefinedBitmap request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetUserDefinedBitmapbytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int UserDefinedBitmapIndex = 0;
            SetUserDefinedBitmapbytes[index++] = Constants.CMD_SET_USERDEFINEDBIT;
            // Both the loop bound and the copied byte re-run data.GetBytes(), so the model must
            // return identical bytes on each call.
            while (UserDefinedBitmapIndex < data.GetBytes().Length)
            {
                SetUserDefinedBitmapbytes[index++] = data.GetBytes()[UserDefinedBitmapIndex++];
            }
            return SetUserDefinedBitmapbytes;
        }

        public string GetName()
        {
            return "Set User Defined Bitmap Details";
        }

    }
}
