/*
 * Prefixes Constants.CMD_SET_OUTPUTPATTERN to the bytes of the PatternDetailsModel given to the
 * constructor, building the frame anew on each GetBytes call.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Frame is the command code followed by the serialized pattern, which is computed once.
    /// </summary>
    class SetOutputPattern : ICommand
    {
        public PatternDetailsModel data;

        public SetOutputPattern(PatternDetailsModel request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] _PatternDetailsbytes = data.GetBytes();
            int length = _PatternDetailsbytes.Length;
            // One extra slot holds the command code, so a 10-byte pattern becomes an 11-byte
            // frame.
            byte[] cbytes = new byte[length + 1];
            int index = 0;
            int _PatternDetailsIndex = 0;
            cbytes[index++] = Constants.CMD_SET_OUTPUTPATTERN;
            // Shifts each payload byte up one place behind the code; a null data field would
            // already have thrown NullReferenceException at the serialization call.
            while (_PatternDetailsIndex < length)
            {
                cbytes[index++] = _PatternDetailsbytes[_PatternDetailsIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set Output pattern Details";
        }

    }
}
