/*
 * Platform file access: pick a file asynchronously as bytes, then write or read bytes by path.
 */
using System.Threading.Tasks;

namespace HydraCrossPlatform.Services.Interfaces
{
    public interface IFilePicker
    {
        Task<byte[]> PickFile();

        void WriteFiles(string filepath, byte[] arrbytes);

        byte[] ReadFiles(string filepath);
    }
}
