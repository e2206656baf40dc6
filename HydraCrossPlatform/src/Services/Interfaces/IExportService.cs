using System.Threading.Tasks;

namespace HydraCrossPlatform.Services.Interfaces
{
    /// <summary>
    /// Platform contract for writing text to a file for export; returns the file's path.
    /// </summary>
    public interface IExportService
    {
        Task<string> WriteToFile(string content, string fileName);
    }
}
