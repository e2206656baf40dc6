/*
 * Turns a raw command result into T, with an Error out parameter.
 */
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response
{
	public interface IResponseParser<T>
	{
		T parseResponse(object result, out Error error);
	}
}
