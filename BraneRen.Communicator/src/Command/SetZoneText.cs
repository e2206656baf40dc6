/*
 * Prefixes Constants.CMD_SET_ZONETEXT to the bytes of the ZoneDetailsModel given to the
 * constructor; data is public, so the model read is whichever one is set when GetBytes runs.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Frame is the command code followed by the serialized zone details, which are computed once.
    /// </summary>
    class SetZoneText : ICommand
    {
        public ZoneDetailsModel data;

        public SetZoneText(ZoneDetailsModel request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] _ZoneDetailsbytes = data.GetBytes();
            int length = _ZoneDetailsbytes.Length;
            byte[] cbytes = new byte[length + 1];
            int index = 0;
            int _ZoneDetailsIndex = 0;
            cbytes[index++] = Constants.CMD_SET_ZONETEXT;
            // Copies byte i of the zone details to index i + 1; two payload bytes yield a
            // three-byte frame, and an empty payload leaves just the code.
            while (_ZoneDetailsIndex < length)
            {
                cbytes[index++] = _ZoneDetailsbytes[_ZoneDetailsIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set Zone Text";
        }

    }
}
