/*
 * COntains all the constats and commands that might need to be implemented on the native side.
 * For each phone/device, by operating system might vary.
 * Each phone/device   by operating system will implement interfaces defined in my ICommandImplementor
 * for the desided platform(Andriod, iOS, Win, etc.)
 */
namespace DeviceCommunicator.DependencyServices.Native
{
    /// <summary>
    /// Holds only action keys for platform implementations; the protected constructor stops direct
    /// instantiation and leaves inheritance open.
    /// </summary>
    public abstract class NativeCommandConstants
    {
        protected NativeCommandConstants()
        { }

        //USB device discovery
        public static readonly string DISCOVER_DEVICES = "DeviceCommunicator.DependencyServices.Connectivity.Discover.Devices";

        //USB device connection
        public static readonly string CONNECT_TO_DEVICE = "DeviceCommunicator.DependencyServices.Connectivity.Connect.To.Device";

        //USB device disconnection
        public static readonly string DISCONNECT_FROM_DEVICE = "DeviceCommunicator.DependencyServices.Connectivity.Disonnect.From.Device";

        //Pair device 
        public static readonly string PAIR_DEVICE = "DeviceCommunicator.DependencyServices.Connectivity.Pair.Device";

        //Panel Serial Number (for CIE)
        public static readonly string PANEL_SERIALNUMBER = "DeviceCommunicator.DependencyServices.Connectivity.Panel.SerialNumber";
       
        //Level3 access status (for discovery)
        public static readonly string PANEL_LEVEL3ACCESS = "DeviceCommunicator.DependencyServices.Connectivity.Panel.Level3Access";

        /// <summary>
        /// Action keys are compared as full strings, so the spelling inside the value, not the
        /// field name, is what platform code must match.
        /// </summary>
        public static readonly string RECEIVE_COMMISSIONING_PROFILE = "DeviceCommunicator.DependencyServices.Connectivity.Panel.RECEIVE_COMMISSIONING_PROFILE";
    }
}
