/*
 * Collects log files into a zip and hands it to an email intent. GetLogsPackage zips the Logs.db3
 * database from the app folder plus every file in the Logs and CommunicationLogs folders, and
 * returns the archive path. SendLogsAsync builds that package on a background task, attaches it to
 * a send intent, and starts the activity on the main thread. ClearPackage deletes the same archive
 * path.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using XamStorage;
using AndroidNetUri = Android.Net.Uri;
using Java.Util.Zip;
using Plugin.CurrentActivity;
using StandardFile = System.IO.File;
using XamFolder = XamStorage.IFolder;
using HydraCrossPlatform.DependencyServices;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Uri = System.Uri;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    class LogExporter : ILogExporter
	{
		/// <summary>
		/// Request code passed to StartActivityForResult for the email intent.
		/// </summary>
		const int LOG_EXPORT_REQUEST = 100;

		public void Writelog(string log)
		{
            // Writes to the Android log at Error priority with the tag "Error".
            Android.Util.Log.Error("Error", log);
		}

        public void ClearPackage()
        {
            XamStorage.IFolder appFolder = Xamarin.Forms.DependencyService.Get<IFolderProvider>().AppFolder();
            string packagePath = appFolder.Path + "/LogsBackUp.zip";
            StandardFile.Delete(packagePath);
        }

        public string GetLogsPackage()
        {
            var folderProvider = Xamarin.Forms.DependencyService.Get<IFolderProvider>();

            string defaultFile = folderProvider.AppFolder().Path + "/Logs.db3";
            string path = folderProvider.AppFolder().Path + "/LogsBackUp.zip";
            // ReplaceExisting discards any earlier archive, so each package holds only the current
            // logs.
            var file = folderProvider.BackupFolder().CreateFileAsync(path, CreationCollisionOption.ReplaceExisting).Result;
            Stream filestream = file.OpenAsync(XamStorage.FileAccess.ReadAndWrite).Result;
            // Entries are written sequentially into the file stream through the Java zip writer.
            ZipOutputStream zipStream = new ZipOutputStream(filestream);

            // The database file is optional; the archive is still produced without it.
            if (StandardFile.Exists(defaultFile))
            {
                AppendLogEntry(zipStream, defaultFile);
            }

            var logsResult = folderProvider.LogsFolder().GetFilesAsync().Result;

            foreach (XamStorage.IFile item in logsResult)
            {
                AppendLogEntry(zipStream, item);
            }

            var commLogsResult = folderProvider.CommunicationLogsFolder().GetFilesAsync().Result;

            foreach (XamStorage.IFile item in commLogsResult)
            {
                AppendLogEntry(zipStream, item);
            }

            // Finish writes the zip central directory without closing the underlying stream, and
            // the flush pushes the bytes to disk before the path is returned.
            zipStream.Finish();
            filestream.FlushAsync().Wait();

            return path;
        }

        private void AppendLogEntry(ZipOutputStream stream, string filePath)
        {
            var file = XamStorage.FileSystem.Current.GetFileFromPathAsync(filePath).Result;
            this.AppendLogEntry(stream, file);
        }

        private void AppendLogEntry(ZipOutputStream stream, XamStorage.IFile file)
        {
            Java.IO.FileInputStream in_stream = new Java.IO.FileInputStream(file.Path);
            try
            {
                byte[] buffer = new byte[1024];
                var result = file.OpenAsync(XamStorage.FileAccess.Read).Result;
                // Entries are named by file name alone, so names must be unique across all three
                // sources, because ZipOutputStream rejects a duplicate entry name.
                Java.Util.Zip.ZipEntry entry = new Java.Util.Zip.ZipEntry(file.Name);
                stream.PutNextEntry(entry);
                int count;
                // The file is copied in 1024-byte chunks until Read reports no more bytes.
                while ((count = in_stream.Read(buffer)) > 0)
                {
                    stream.Write(buffer, 0, count);
                }
            }
            finally
            {
                in_stream.Close();
                stream.CloseEntry();
            }
        }

        /// <summary>
        /// Writes a string as its own zip entry; characters outside ASCII are encoded as '?'.
        /// </summary>
        private void AppendLogEntry(ZipOutputStream stream, string data, string entryName)
        {
            byte[] buffer = new byte[1024];
            var in_stream = new Java.IO.ByteArrayInputStream(Encoding.ASCII.GetBytes(data));
            try
            {
				var entry = new Java.Util.Zip.ZipEntry(entryName);
                stream.PutNextEntry(entry);
                int count;
                while ((count = in_stream.Read(buffer)) > 0)
                {
                    stream.Write(buffer, 0, count);
                }
            }
            catch
			{
                throw;
            }
            finally
            {
                in_stream.Close();
                stream.CloseEntry();
            }
        }

        public void SendLogsAsync()
        {
            // The package is built on a thread-pool thread so zipping does not block the UI, but
            // starting the activity must return to the main thread.
            Task.Run(() =>
            {
                var intent = new Intent(Intent.ActionSend);

                // Below API 21 an email-specific MIME type is used; newer versions use the
                // standard message type.
                if ((int)Android.OS.Build.VERSION.SdkInt < 21) // Lollipop
                {
                    intent.SetType("vnd.android.cursor.dir/email");
                }
                else
                {
                    intent.SetType("message/rfc822");
                }

                // A missing devsupportemail setting leaves the recipient empty rather than
                // failing.
                string email = PCLAppConfig.ConfigurationManager.AppSettings["devsupportemail"] ?? "";
                intent.PutExtra(Intent.ExtraEmail, new[] { email });
                intent.PutExtra(Intent.ExtraStream, AndroidNetUri.FromFile(new Java.IO.File(this.GetLogsPackage())));

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, LOG_EXPORT_REQUEST);
                });
            });
        }
	}
}
