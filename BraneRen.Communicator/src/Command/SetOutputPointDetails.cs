/*
 * Frames output-point details: DeviceDetailModel.GetBytesOutputPointDetails is called once, and
 * its bytes follow the set-output-point command byte in a new array one byte longer than the
 * payload.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace BraneRen.Communicator.Command
{
    class SetOutputPointDetails : ICommand
    {
        public DeviceDetailModel data;

        public SetOutputPointDetails(DeviceDetailModel request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] _OutputPointDetailsbytes =data.GetBytesOutputPointDetails();
            int length = _OutputPointDetailsbytes.Length;
            byte[] cbytes = new byte[length + 1];
            int index = 0;
            int _OutputPointDetailsIndex = 0;
            // Index 0 is reserved for the command code, so payload byte i lands at i + 1. An empty
            // payload yields just the command byte.
            cbytes[index++] = Constants.CMD_SET_OUTPUTPOINT;
            while (_OutputPointDetailsIndex < length)
            {
                cbytes[index++] = _OutputPointDetailsbytes[_OutputPointDetailsIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set Output Point Details";
        }

    }
}
