/*
 * Frames a RemotePanelData model for sending: the set-remote-panel-data command byte, then each
 * byte from the model's GetBytes, so a 20-byte payload gives a 21-byte frame.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetRemotePanelData : ICommand
    {
        public RemotePanelData data;

        public SetRemotePanelData(RemotePanelData request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetRemotePanelDatabytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int RemotePanelDataIndex = 0;
            SetRemotePanelDatabytes[index++] = Constants.CMD_SET_REMOTE_PANEL_DATA;
            // The bound is read from a fresh GetBytes call on each pass, so the model must return
            // a fixed length for the copy to stay inside the array sized from the first call.
            while (RemotePanelDataIndex < data.GetBytes().Length)
            {
                SetRemotePanelDatabytes[index++] = data.GetBytes()[RemotePanelDataIndex++];
            }
            return SetRemotePanelDatabytes;
        }

        public string GetName()
        {
            return "Set Remote Panel Data Text";
        }

    }
}
