/*
 * Native permission checks and requests for each Access kind, plus turning Bluetooth on or off.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native
{

    public interface IConnectivity
    {
        bool CheckPermission(Access access);

        void GetPermission(Access access, string name);

		void EnableBluetooth();

		void DisableBluetooth();
    }
}
