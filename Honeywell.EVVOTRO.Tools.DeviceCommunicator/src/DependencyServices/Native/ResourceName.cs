/*
 * Keys for platform resources requested through IGetNativeResources.GetResource, such as the data
 * folder path ConnectedDevice logs to.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native{
	public enum ResourceName{
		ROOT_CONTEXT = 00,
		VIEW = 01,
		TELEPHONY_MANAGER = 02,
		CAMERA_MANAGER = 03,
        LOCATION_MANAGER = 04,
        FILE_ACCESS_MANAGER = 05,
        DOCUMENT_FOLDER_PATH = 06,
        APPLICATION_FOLDER_PATH =07,
		APPLICATION_DATA_FILDER_PATH=08,
		EXTERNAL_DRIVE_PATH=09,
        APPLICATION_NAME=10,
		/// <summary>
		/// Members without a number continue from 10, so Activity is 11 and ActivityCacheDirectory
		/// is 16.
		/// </summary>
		Activity,
		AndroidFilePath,
		ApplicationSharedPreference,
		ActivitySharedPreference,
		ApplicationCacheDirectory,
		ActivityCacheDirectory
	}
}
