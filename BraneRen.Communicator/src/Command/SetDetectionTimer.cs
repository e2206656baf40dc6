/*
 * Prefixes Constants.CMD_SET_DETECTIONTIMER to the bytes of the DetectionTimer model passed to the
 * constructor.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    /// <summary>
    /// Prefixes the serialized timer with the command code; serialization runs only once, so the
    /// length and contents stay consistent.
    /// </summary>
    class SetDetectionTimer : ICommand
    {
        /// <summary>
        /// Public, so the model can be swapped before GetBytes runs.
        /// </summary>
        public DetectionTimer data;

        public SetDetectionTimer(DetectionTimer request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            // A null data field throws NullReferenceException here; an empty serialization gives a
            // frame holding only the command code.
            byte[] _DetectionTimerbytes = data.GetBytes();
            byte[] cbytes = new byte[_DetectionTimerbytes.Length + 1];
            int index = 0;
            int _DetectionTimerIndex = 0;
            cbytes[index++] = Constants.CMD_SET_DETECTIONTIMER;
            // Copies payload byte i to index i + 1; a three-byte timer gives a four-byte frame.
            while (_DetectionTimerIndex < _DetectionTimerbytes.Length)
            {
                cbytes[index++] = _DetectionTimerbytes[_DetectionTimerIndex++];
            }
            return cbytes;
        }

        public string GetName()
        {
            return "Set Detection Timer Text";
        }

    }
}
