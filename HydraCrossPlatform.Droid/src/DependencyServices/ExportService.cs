/*
 * Does file work for shared code: raw byte reads and writes at a given path, and writing a text
 * export into the app's folder. WriteToFile asks IGetNativeResources for the app folder, which
 * normally sits on external storage. If anything throws, it logs the message and writes the same
 * content under the app-private Personal folder instead. It returns the path it aimed for, whether
 * or not the write happened.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Plugin.FilePicker;
using Xamarin.Forms;
using Android.OS;
using Plugin.CurrentActivity;
using Android.Support.V4.Content;
using HydraCrossPlatform.Services.Interfaces;
using Android.Content;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Essentials;
using HydraCrossPlatform.Droid.DependencyServices;
using Android.Net;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;

[assembly: Xamarin.Forms.Dependency(typeof(ExportService))]
namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class ExportService : IExportService
    {
        public byte[] ReadFiles(string filepath)
        {
            return File.ReadAllBytes(filepath);
        }

        public void WriteFiles(string filepath, byte[] arrbytes)
        {
            File.WriteAllBytes(filepath, arrbytes);
        }

        public async Task<string> WriteToFile(String content, string fileName)
        {
            try
            {
                Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error;

                var path = DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IGetNativeResources>().GetResource<string>(Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.ResourceName.APPLICATION_FOLDER_PATH, out error);
                // The folder path ends in "/", so the name is appended directly. For example,
                // ".../.App/" plus "log.txt" gives ".../.App/log.txt". If the lookup failed, the
                // path is null and the result is just the file name, which is still returned
                // without writing.
                var finalPath = path + fileName;

                if (error == null)
                {
                    // Creating and closing the file first leaves an empty file on disk before the
                    // writer opens the same path.
                    FileStream file = File.Create(finalPath);
                    file.Close();
                    using (StreamWriter sw = new StreamWriter(finalPath))
                    {
                        await sw.WriteAsync(content);
                        sw.Close();
                    }
                }
                return finalPath;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("EventsExports", ex.Message);
                var finalPath = string.Empty;
                Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error;

                // The second lookup overwrites error, so the check below reflects only the
                // application-name lookup.
                var path = DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IGetNativeResources>().GetResource<string>(Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.ResourceName.APPLICATION_DATA_FILDER_PATH, out error);
                var appName = DependencyService.Get<Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.IGetNativeResources>().GetResource<string>(Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native.ResourceName.APPLICATION_NAME, out error);
                // For example, Personal "/data/x" and name "App" give "/data/x/.App/log.txt". This
                // branch has no catch, so an exception here reaches the caller.
                finalPath = path + "/"+"."+appName + "/"+fileName;


                if (error == null)
                {
                    FileStream file = File.Create(finalPath);
                    file.Close();
                    using (StreamWriter sw = new StreamWriter(finalPath))
                    {
                        await sw.WriteAsync(content);
                        sw.Close();
                    }
                }

                return finalPath;
            }
        }
    }
}
