/*
 * Native device identity that ConnectedDevice reads Name, Address and Status from.
 */
namespace  Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native
{
	public interface IBluetoothDevice
    {
		string Name();
        string Address();
        string Status();
    }
}
