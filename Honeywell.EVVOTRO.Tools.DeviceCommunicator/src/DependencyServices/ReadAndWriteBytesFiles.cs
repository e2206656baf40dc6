/*
 * Declares an empty class with only a parameterless constructor and no other members.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices
{
    public class   ReadAndWriteBytesFiles
    {


        public ReadAndWriteBytesFiles()
        {
        }
    }
}
