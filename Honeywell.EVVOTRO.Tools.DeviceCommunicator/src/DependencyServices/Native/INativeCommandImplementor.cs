using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native
{
	/**
	 * Major Interface defenition for underline native service controller.all native command implementors(class)
	 * should be implementing this interface mandatorily.
	 **/
	public interface INativeCommandImplementor
	{
		/**
		 * Return the proper command implementor
		 * @param command The command name.
		 * @param additionalParameters Additional parameters if any.
		 * @return Proper command implementor.
		 */
		ICommandImplementor GetCommandImplementor(string command, out Error error, params object[] additionalParameters);
	}
}
