/*
 * Checks whether a raw command result is acceptable, returning true or false.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response
{
	public interface IResponseValidator
	{
        bool ValidateResponse(object result);
	}
}
