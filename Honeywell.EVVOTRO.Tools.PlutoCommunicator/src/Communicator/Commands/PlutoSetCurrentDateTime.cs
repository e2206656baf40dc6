/*
 * Serialises a date-time request as a fixed leading byte, 102, followed by the bytes of the
 * wrapped PlutoCurrentDateTime.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands
{
    public class PlutoSetCurrentDateTime : ICommand
    {
        public PlutoCurrentDateTime data;

        public PlutoSetCurrentDateTime(PlutoCurrentDateTime request)
        {
            data = request;
        }


        public byte[] GetBytes()
        {
            // Example: 7 data bytes give an 8-byte array, with 102 first and then the 7 bytes in
            // order.
            var dataBytes = new byte[data.GetBytes().Length + 1];
            int i = 0,j=0;

            dataBytes[j++] = 102;

            // data.GetBytes() is called again on every pass, so it must return the same bytes each
            // time.
            while (i < data.GetBytes().Length)
            {
                dataBytes[j++] = data.GetBytes()[i++];
            }
            return dataBytes;
        }

        public string GetName()
        {
            return "Set Current Date Time Text";
        }
    }
}
