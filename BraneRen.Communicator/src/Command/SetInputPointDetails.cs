/*
 * Frames input-point details: the set-input-point command byte followed by the bytes from
 * DeviceDetailModel.GetBytesInputPointDetails, which is called once per frame.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace BraneRen.Communicator.Command
{
    class SetInputPointDetails : ICommand
    {
        public DeviceDetailModel data;

        public SetInputPointDetails(DeviceDetailModel request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] _InputPointDetailsbytes = data.GetBytesInputPointDetails();
            int size=_InputPointDetailsbytes.Length;
            // One extra slot holds the command code, so a 12-byte payload yields a 13-byte frame
            // with the payload at indexes 1 to 12.
            byte[] cbytes = new byte[size + 1];
            int index = 0;
            int _InputPointDetailsIndex = 0;
            cbytes[index++] = Constants.CMD_SET_INPUTPOINT;
            while (_InputPointDetailsIndex < size)
            {
                cbytes[index++] = _InputPointDetailsbytes[_InputPointDetailsIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set Input Point Details";
        }

    }
}
