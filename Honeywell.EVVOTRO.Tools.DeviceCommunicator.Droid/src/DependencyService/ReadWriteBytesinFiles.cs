/*
 * Reads and writes whole files as byte arrays through System.IO.File, giving shared code file
 * access on Android.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices;
using System.IO;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.DependencyService
{
    /// <summary>
    /// Android R/W bytes in files
    /// </summary>
    public class ReadWriteBytesinFiles : IReadWriteBytesinFiles
    {
        #region Read R/W bytes in files
        public byte[] ReadFiles(string filepath)
        {
            // Loads the whole file into memory at once.
            return File.ReadAllBytes(filepath);
        }
        #endregion
        #region Write R/W bytes in files
        public void WriteFiles(string filepath, byte[] arrbytes)
        {
            // WriteAllBytes creates the file or completely overwrites an existing one.
            File.WriteAllBytes(filepath, arrbytes);
        }
        #endregion
    }
}
