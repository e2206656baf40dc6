/*
 * Receives a request's outcome by request id, success with a typed response or failure with an
 * Error, and also accepts progress reports.
 */
using System;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request
{
	public interface IRequestor<T>: IProgress<object>
	{
	    void onSuccess(int requestId, T response);
		void onFailure(int requestId, Error error);
	}
}
