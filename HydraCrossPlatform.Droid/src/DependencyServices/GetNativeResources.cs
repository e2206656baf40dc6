/*
 * Answers shared code's requests for Android resources through one generic lookup keyed by
 * ResourceName. Callers get the value cast to T plus an Error that is null on success. Unsupported
 * names leave the result at default(T) and set a ResourceNotFound error. Other services here use
 * it for the current Activity, for folder paths and for the app label, and the
 * APPLICATION_FOLDER_PATH case also creates that folder on disk.
 */
using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Android;
using Android.Content;
using Android.Webkit;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Android.App;
using System.IO;
using Plugin.CurrentActivity;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(HydraCrossPlatform.Droid.DependencyServices.GetNativeResources))]
namespace HydraCrossPlatform.Droid.DependencyServices
{
    internal class GetNativeResources : IGetNativeResources
    {
        /// <summary>
        /// Callers must pick a T that matches the resource, since the (T)(object) casts are checked
        /// only at run time. Asking for Activity as string throws InvalidCastException instead of
        /// setting error.
        /// </summary>
        public T GetResource<T>(ResourceName name, out Error error)
        {
            T resource = default(T);
            error = null;
            switch (name)
            {
                case ResourceName.ROOT_CONTEXT:
                    resource = (T)(object)Android.App.Application.Context;
                    break;
                case ResourceName.Activity:
                    resource = (T)(object)CrossCurrentActivity.Current.Activity;
                    break;
                // These four resources aren't supplied on this platform; each sets
                // ResourceNotFound with an exception in Data and returns default(T).
                case ResourceName.ApplicationSharedPreference:
                    error = new Error();
                    error.ErrorCode = ErrorCode.ResourceNotFound;
                    error.Data = new Exception("Resource not found!");
                    break;
                case ResourceName.ActivitySharedPreference:
                    error = new Error();
                    error.ErrorCode = ErrorCode.ResourceNotFound;
                    error.Data = new Exception("Resource not found!");
                    break;
                case ResourceName.ApplicationCacheDirectory:
                    error = new Error();
                    error.ErrorCode = ErrorCode.ResourceNotFound;
                    error.Data = new Exception("Resource not found!");
                    break;
                case ResourceName.ActivityCacheDirectory:
                    error = new Error();
                    error.ErrorCode = ErrorCode.ResourceNotFound;
                    error.Data = new Exception("Resource not found!");
                    break;
                case ResourceName.APPLICATION_DATA_FILDER_PATH:
                    // The data-folder and document-folder names both resolve to the same Personal
                    // folder.
                    resource = (T)(object)System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    break;
                case ResourceName.DOCUMENT_FOLDER_PATH:
                    resource = (T)(object)System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    break;
                case ResourceName.EXTERNAL_DRIVE_PATH:
                    resource = (T)(object)Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                    break;
                case ResourceName.APPLICATION_NAME:
                    // The label is read through the current activity's PackageManager, so this
                    // case depends on an activity being current.
                    resource =(T)(object) Application.Context.ApplicationInfo.LoadLabel((CrossCurrentActivity.Current.Activity as Activity).PackageManager);
                    break;
                case ResourceName.APPLICATION_FOLDER_PATH:
                    // This builds a hidden folder at the external storage root named after the app
                    // label. For example, "/storage/emulated/0" with label "App" gives
                    // "/storage/emulated/0/.App/".
                    var folderpath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                    var appName = Application.Context.ApplicationInfo.LoadLabel((CrossCurrentActivity.Current.Activity as Activity).PackageManager);
                    var finalPath = folderpath + "/" + "." + appName + "/";

                    try
                    {
                        // CreateDirectory does nothing when the folder already exists, so repeated
                        // lookups are harmless.
                        Directory.CreateDirectory(finalPath);
                    }
                    catch(Exception ex)
                    {
                        // When creating the folder on external storage fails, it logs and falls
                        // back to the same hidden folder under Personal. A failure there throws
                        // out of GetResource.
                        Xamarin.Forms.DependencyService.Get<ILogger>().Error("GetNativeResources", ex.Message);

                        finalPath= System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/" + "." + appName + "/";
                        Directory.CreateDirectory(finalPath);
                    }
                    // The path keeps its trailing "/", so callers append file names directly.
                    resource = (T)(object)finalPath;

                    break;

                default:
                    error = new Error();
                    error.ErrorCode = ErrorCode.ResourceNotFound;
                    error.Data = new Exception("Resource not found!");
                    break;
            }
            return resource;
        }
    }
}
