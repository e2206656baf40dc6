/*
 * String keys that name native connectivity commands: discovery, connect, disconnect, pairing and
 * panel requests.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native
{
    /**
     * Contain all native constants related to device communicator
     **/
    public abstract class NativeCommandConstants
    {
        /// <summary>
        /// Protected constructor on an abstract class, so only derived classes can construct it.
        /// </summary>
        protected NativeCommandConstants()
        {
            
        }

        public static readonly string DISCOVER_DEVICES = "DeviceCommunicator.DependencyServices.Connectivity.Discover.Devices";
        public static readonly string CONNECT_TO_DEVICE = "DeviceCommunicator.DependencyServices.Connectivity.Connect.To.Device";
        /// <summary>
        /// Matched as exact text, so callers should use this field rather than retyping its value.
        /// </summary>
        public static readonly string DISCONNECT_FROM_DEVICE = "DeviceCommunicator.DependencyServices.Connectivity.Disonnect.From.Device";
        public static readonly string PAIR_DEVICE = "DeviceCommunicator.DependencyServices.Connectivity.Pair.Device";
        public static readonly string PANEL_SERIALNUMBER = "DeviceCommunicator.DependencyServices.Connectivity.Panel.SerialNumber";
        public static readonly string PANEL_LEVEL3ACCESS = "DeviceCommunicator.DependencyServices.Connectivity.Panel.Level3Access";
        public static readonly string RECEIVE_COMMISSIONING_PROFILE = "DeviceCommunicator.DependencyServices.Connectivity.Panel.RECEIVE_COMMISSIONING_PROFILE";

    }
}
