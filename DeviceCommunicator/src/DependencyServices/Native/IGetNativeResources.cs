using Zenrerio.Hydra.ExceptionHandling;
namespace DeviceCommunicator.DependencyServices.Native
{
    /*
     * This file includes the interface for the native commands and resources 
     * that are needed to be resected and implemented on the native level, platform
     * specific. Each interface should describe all of the necessaru commands that need
     * to be implemented.
     */

    /*
     * Provides access to native resources. The resources have to be opened and closed on
     * native level.
     */
    public interface IGetNativeResources
    {
        /// <summary>
        /// Any failure is reported through error; the caller chooses T and must ask for the type
        /// the platform returns for that name.
        /// </summary>
        T GetResource<T>(ResourceName name, out Error error);
    }

    /*
     * The resources to be accessed on the device natively.
     */
    public enum ResourceName
    {
        /// <summary>
        /// Resources the platform layer opens and closes natively; this library only requests them
        /// by name.
        /// </summary>
        ROOT_CONTEXT,
        VIEW,
        TELEPHONY_MANAGER,
        CAMERA_MANAGER,
        LOCATION_MANAGER,
        FILE_ACCESS_MANAGER,
        DOCUMENT_FOLDER_PATH, 
        APPLICATION_FOLDER_PATH,
        APPLICATION_DATA_FILDER_PATH,
        EXTERNAL_DRIVE_PATH,
        APPLICATION_NAME
    }
}
