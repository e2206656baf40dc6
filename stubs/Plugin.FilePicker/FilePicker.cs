// Stand-in for Plugin.FilePicker: the files in the phone's Download folder are listed in a dialog;
// the user's choice is read and returned, Cancel or Back returns null.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData : IDisposable
    {
        public FileData(string filePath, string fileName)
        {
            FilePath = filePath;
            FileName = fileName;
        }

        public string FilePath { get; }

        public string FileName { get; }

        public byte[] DataArray => File.ReadAllBytes(FilePath);

        public Stream GetStream()
        {
            return File.OpenRead(FilePath);
        }

        public void Dispose()
        {
        }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();
    }

    class FilePickerImplementation : IFilePicker
    {
        /// <summary>
        /// allowedTypes is ignored: every file in the Download folder is offered, whereas
        /// Plugin.FilePicker passes the types to Android's system picker as a filter.
        /// </summary>
        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var tcs = new TaskCompletionSource<FileData>();
            var activity = AndroidHost.CurrentActivity;
            activity.RunOnUiThread(() =>
            {
                var files = Directory.Exists(AndroidHost.DownloadPath)
                    ? Directory.GetFiles(AndroidHost.DownloadPath).OrderBy(f => f, StringComparer.Ordinal).ToArray()
                    : new string[0];
                var dialog = new AlertDialog.Builder(activity).SetTitle("Download")
                    .SetItems(files.Select(Path.GetFileName).ToArray(), (s, e) => tcs.TrySetResult(new FileData(files[e.Which], Path.GetFileName(files[e.Which]))))
                    .SetNegativeButton("Cancel", (s, e) => tcs.TrySetResult(null))
                    .Create();
                dialog.CancelEvent += (s, e) => tcs.TrySetResult(null);
                dialog.Show();
            });
            return tcs.Task;
        }
    }
}
