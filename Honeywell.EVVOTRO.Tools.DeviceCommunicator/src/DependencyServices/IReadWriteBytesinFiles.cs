/*
 * Reads a file's whole content as bytes, and writes a byte array to a path.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices
{
    public interface IReadWriteBytesinFiles
    {
        byte[] ReadFiles(string filepath);
        void WriteFiles(string filepath, byte[] arrbytes);
    }
}
