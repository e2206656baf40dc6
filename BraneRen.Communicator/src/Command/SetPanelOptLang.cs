/*
 * Builds a two-byte panel-option-language frame: the command code followed by a zero byte left
 * from the array default. The PanelOptionLang passed in is held in data.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace BraneRen.Communicator.Command
{
    class SetPanelOptLang : ICommand
    {
        public PanelOptionLang data;
        public SetPanelOptLang(PanelOptionLang request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {

            byte[] SetPanelOptLangbytes = new byte[2];
            int index = 0;
            SetPanelOptLangbytes[index++] = Constants.CMD_SET_SETPANELOPTIONLANG;
            return SetPanelOptLangbytes;
        }

        public string GetName()
        {
            return "Set Panel Optional Lang";
        }

    }
}
