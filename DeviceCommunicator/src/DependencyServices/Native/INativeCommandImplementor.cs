using Zenrerio.Hydra.ExceptionHandling;

/*
 * This file includes the interface for the native commands and resources 
 * that are needed to be resected and implemented on the native level, platform
 * specific. Each interface should describe all of the necessaru commands that need
 * to be implemented.
 */
namespace DeviceCommunicator.DependencyServices.Native
{
    //Defines all of the commands implementors for each platform 
    public interface INativeCommandImplementor
    {
        /// <summary>
        /// Failure is reported through error; additionalParameters lets each platform take extra
        /// arguments for a command without changing this signature.
        /// </summary>
        ICommandImplementor GetCommandImplementor(string command, out Error error, params object[] additionalParameters);
    }
}
