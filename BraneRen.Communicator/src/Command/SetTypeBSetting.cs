/*
 * Frames a TypeBSetting model as the set-type-B command byte followed by the model's bytes. A null
 * model throws NullReferenceException when GetBytes runs, not when the command is built.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetTypeBSetting : ICommand
    {
        public TypeBSetting data;

        public SetTypeBSetting(TypeBSetting request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetTypeBSettingbytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int TypeBSettingIndex = 0;
            SetTypeBSettingbytes[index++] = Constants.CMD_SET_SETTYPEBSETTING;
            // data.GetBytes() is called for each byte copied, so its result must stay the same
            // across calls.
            while (TypeBSettingIndex < data.GetBytes().Length)
            {
                SetTypeBSettingbytes[index++] = data.GetBytes()[TypeBSettingIndex++];
            }
            return SetTypeBSettingbytes;
        }

        public string GetName()
        {
            return "Set TypeB Setting Details";
        }

    }
}
