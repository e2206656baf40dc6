/*
 * Checks whether a file exists and moves files, reporting a failed move as false instead of an
 * exception.
 */
using HydraCrossPlatform.DependencyServices;
using IO = System.IO;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class FileService: IFileService
	{
		public bool FileExistsAtPath (string path)
		{
			return IO.File.Exists (path);
		}

        public bool MoveFile(string fromPath, string toPath)
        {
            try
            {
                // Any exception ends in false, for example when the destination already exists or
                // the source is missing.
                IO.File.Move(fromPath, toPath);
                return true;
            }
            catch
			{
                return false;
			}
        }
    }
}
