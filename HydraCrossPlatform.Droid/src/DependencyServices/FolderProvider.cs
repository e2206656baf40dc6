using System;
using Android.OS;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Plugin.CurrentActivity;
using XamStorage;
using Xamarin.Forms;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    /// <summary>
    /// Use XamarinStorage plugin to get and manage files inside created
    /// folders.
    /// </summary>
    public class FolderProvider : IFolderProvider
    {   
        /// <summary>
        /// Get export folder inside app created folder.
        /// </summary>
        /// <returns>App folder / export folder.</returns>
        public IFolder ExportFolder()
        {
            // OpenIfExists reuses the folder, so repeated calls return the same folder.
            return AppFolder().CreateFolderAsync("Export", CreationCollisionOption.OpenIfExists).Result;
        }

        /// <summary>
        /// Get app default folder.
        /// </summary>
        /// <returns>App folder.</returns>
		public XamStorage.IFolder AppFolder()
        {
            // Uses a hidden folder named "." plus the app name on shared external storage.
            try
            {
                var appName = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APPLICATION_NAME, out Error error);
                return SharedFolder().CreateFolderAsync("." + appName, CreationCollisionOption.OpenIfExists).Result;
            }
            catch (Exception)
            {
                // If the shared storage location cannot be used, the same hidden folder is created
                // in internal storage instead.
                var appName = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APPLICATION_NAME, out Error error);

                return InternalFolder().CreateFolderAsync("." + appName, CreationCollisionOption.OpenIfExists).Result;
            }
        }

        /// <summary>
        /// Get app default folder.
        /// </summary>
        /// <returns>App folder.</returns>
        public XamStorage.IFolder InternalAppFolder()
        {
            // Always uses internal storage and skips the shared storage attempt.
            var appName = DependencyService.Get<IGetNativeResources>().GetResource<string>(ResourceName.APPLICATION_NAME, out Error error);
            return InternalFolder().CreateFolderAsync("." + appName, CreationCollisionOption.OpenIfExists).Result;
        }

        /// <summary>
        /// Get backup folder inside app created folder.
        /// </summary>
        /// <returns>App folder / backup folder.</returns>
        public XamStorage.IFolder BackupFolder()
        {
            // LogExporter writes its zip through this folder.
            return AppFolder().CreateFolderAsync("Backup", CreationCollisionOption.OpenIfExists).Result;
        }

        /// <summary>
        /// Get database folder inside app created folder.
        /// </summary>
        /// <returns>App folder.</returns>
        public XamStorage.IFolder DatabaseFolder()
        {
            // The database lives directly in the app folder, so it follows the same
            // shared-or-internal choice.
            return AppFolder();
        }

        /// <summary>
        /// Get database folder inside app created folder.
        /// </summary>
        /// <returns>App folder.</returns>
        public XamStorage.IFolder InternalDatabaseFolder()
        {
            return InternalAppFolder();
        }

        /// <summary>
        /// Return shared app folder.
        /// </summary>
        /// <returns>Shared folder.</returns>
        public XamStorage.IFolder SharedFolder()
        {
            // Resolves the root of external storage to an XamStorage folder and blocks until it is
            // done.
            return XamStorage.FileSystem.Current.GetFolderFromPathAsync(this.SharedPath()).Result;
        }

        /// <summary>
        /// Returns internal app folder.
        /// </summary>
        /// <returns>Internal folder.</returns>
        public XamStorage.IFolder InternalFolder()
        {
            return XamStorage.FileSystem.Current.GetFolderFromPathAsync(this.InternalPath()).Result;
        }

        /// <summary>
        /// Get path string of the shared folder.
        /// </summary>
        /// <returns>Shared folder path.</returns>
        string SharedPath()
        {
            return global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
        }

        /// <summary>
        /// Get path string of the internal folder.
        /// </summary>
        /// <returns>Internal folder path.</returns>
        string InternalPath()
        {
            // Personal maps to the app's private files directory on Xamarin.Android.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

        /// <summary>
        /// Get logs folder inside app created folder.
        /// </summary>
        /// <returns>App folder / logs folder.</returns>
        public XamStorage.IFolder LogsFolder()
        {
            // LogExporter adds every file here to the exported zip.
            return AppFolder().CreateFolderAsync("Logs", CreationCollisionOption.OpenIfExists).Result;
        }

        /// <summary>
        /// Get communication logs folder inside app created folder.
        /// </summary>
        /// <returns>App folder / communication logs folder.</returns>
        public XamStorage.IFolder CommunicationLogsFolder()
        {
            // These files are also included in the log zip.
            return AppFolder().CreateFolderAsync("CommunicationLogs", CreationCollisionOption.OpenIfExists).Result;
        }
    }
}
