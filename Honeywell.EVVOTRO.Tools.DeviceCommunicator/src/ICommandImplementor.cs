using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator
{
	/// <summary>
	/// One handler per named action, used to run that action and to cancel it.
	/// </summary>
	public interface ICommandImplementor
	{
		/**
         * executes the command.
         *
         * @param payload Payload and other data including bytes to be excuted
         * @param error  any errors while executing the command
         * @return response of the command (bytes)
         */
		object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error);
		void CancelCommand();

	}
}
