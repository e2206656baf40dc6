/*
 * Builds a request payload as a dictionary, as raw bytes or as JSON text.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request
{
	public interface IPayloadBuilder
	{
		System.Collections.Generic.Dictionary<string, object> getPayload();

		byte[] getBinaryPayload();

		string getJsonPayload();
	}
}
