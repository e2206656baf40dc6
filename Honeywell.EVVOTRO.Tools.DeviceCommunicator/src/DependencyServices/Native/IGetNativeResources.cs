/*
 * Fetches a platform resource by ResourceName as type T, with an Error out parameter.
 */
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native{
	public interface IGetNativeResources
	{
		T GetResource<T>(ResourceName name, out Error error);
	}
}
