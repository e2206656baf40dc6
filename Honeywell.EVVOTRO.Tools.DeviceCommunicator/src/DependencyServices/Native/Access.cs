/*
 * Device capabilities that IConnectivity checks and requests permission for, numbered 0 to 3.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native
{
    /**
     * Here define all accessibilities.
     **/
    public enum Access
    {
        BLUETOOTH=00,
        EXTERNAL_STORAGE=01,
        CAMERA=02,
        INTERNET= 03
    }
}
