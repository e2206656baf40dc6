/*
 * Platform contract to move a file and test whether a path exists.
 */
namespace HydraCrossPlatform.DependencyServices
{
    public interface IFileService
    {
        bool MoveFile(string fromPath, string toPath);

        bool FileExistsAtPath(string path);
    }
}
