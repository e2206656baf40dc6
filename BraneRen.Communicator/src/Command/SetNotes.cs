/*
 * Frames a Notes model: the set-notes command byte, then the bytes the model returns, so the frame
 * length is the model's byte count plus one.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Text;

namespace BraneRen.Communicator.Command
{
    class SetNotes : ICommand
    {
        public Notes data;

        public SetNotes(Notes request)
        {
            data = request;
        }

        public byte[] GetBytes()
        {
            byte[] SetNotesbytes = new byte[data.GetBytes().Length + 1];
            int index = 0;
            int NotesIndex = 0;
            SetNotesbytes[index++] = Constants.CMD_SET_NOTES;
            // Repeated data.GetBytes() calls must agree in length with the one used to size the
            // array.
            while (NotesIndex < data.GetBytes().Length)
            {
                SetNotesbytes[index++] = data.GetBytes()[NotesIndex++];
            }
            return SetNotesbytes;
        }

        public string GetName()
        {
            return "Set Notes Details";
        }

    }
}
