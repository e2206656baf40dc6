// Stand-in for the XamStorage package, which no registry serves: only the members the app calls,
// each handed on to System.IO.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace XamStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public enum FileAccess { Read, ReadAndWrite }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
        Task WriteAllTextAsync(string contents);
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        Task<IList<IFile>> GetFilesAsync();
    }

    public interface IFileSystem
    {
        Task<IFolder> GetFolderFromPathAsync(string path);
        Task<IFile> GetFileFromPathAsync(string path);
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DiskFileSystem();
    }

    class DiskFileSystem : IFileSystem
    {
        public Task<IFolder> GetFolderFromPathAsync(string path) =>
            Task.FromResult<IFolder>(Directory.Exists(path) ? new DiskFolder(path) : null);

        public Task<IFile> GetFileFromPathAsync(string path) =>
            Task.FromResult<IFile>(File.Exists(path) ? new DiskFile(path) : null);
    }

    class DiskFolder : IFolder
    {
        public DiskFolder(string path) { Path = path; }
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Path { get; }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            string path = UniquePath(System.IO.Path.Combine(Path, desiredName), option, Directory.Exists);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new DiskFolder(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = UniquePath(System.IO.Path.Combine(Path, desiredName), option, File.Exists);
            if (option != CreationCollisionOption.OpenIfExists || !File.Exists(path))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                File.WriteAllBytes(path, new byte[0]);
            }
            return Task.FromResult<IFile>(new DiskFile(path));
        }

        public Task<IList<IFile>> GetFilesAsync() =>
            Task.FromResult<IList<IFile>>(Directory.GetFiles(Path).OrderBy(f => f).Select(f => (IFile)new DiskFile(f)).ToList());

        static string UniquePath(string path, CreationCollisionOption option, System.Func<string, bool> exists)
        {
            if (exists(path) && option == CreationCollisionOption.FailIfExists)
            {
                throw new IOException(path + " exists");
            }
            string unique = path;
            for (int n = 2; option == CreationCollisionOption.GenerateUniqueName && exists(unique); n++)
            {
                unique = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path),
                    System.IO.Path.GetFileNameWithoutExtension(path) + " (" + n + ")" + System.IO.Path.GetExtension(path));
            }
            return unique;
        }
    }

    class DiskFile : IFile
    {
        public DiskFile(string path) { Path = path; }
        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess) =>
            Task.FromResult<Stream>(fileAccess == FileAccess.Read
                ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite));

        public Task WriteAllTextAsync(string contents) => File.WriteAllTextAsync(Path, contents);
    }
}
