/*
 * Frames general options for the panel: GeneralOptionsDataModel serializes itself using the
 * PanelSoftware given at construction, and the result is sent after the set-general-settings
 * command byte.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System.Text;

namespace BraneRen.Communicator.Command
{
    public class SetGeneralSettings : ICommand
    {
        public GeneralOptionsDataModel mGenOptions;
        PanelSoftware mPs;
        public SetGeneralSettings(GeneralOptionsDataModel request, PanelSoftware ps)
        {
            mGenOptions = request;
            this.mPs = ps;
        }

        public byte[] GetBytes()
        {
            // The options are serialized on each GetBytes call, so changes made to them after
            // construction are still picked up when the frame is built.
            byte[] cGetbytes = mGenOptions.GetBytes(mPs);
            int length = cGetbytes.Length;
            byte[] cbytes = new byte[length + 1];
            int index = 0;
            int _GetIndex = 0;
            cbytes[index++] = Constants.CMD_SET_GENERAL_SETITINGS;
            while (_GetIndex < length)
            {
                cbytes[index++] = cGetbytes[_GetIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set general settings";
        }

    }
}
