namespace DeviceCommunicator.DependencyServices.Native
{
    /*
     * This contracts has to be resected byh all mobile device model,
     * with which DXC can communicate through different communication media.
     */
    public interface IConnectivity
    {
        //Check if DXC has the necessary permission to access a resource
        bool CheckPermission(Access access);

        //Asks for a specific permission
        void GetPermission(Access access, string name);

        //Enables bluetooth on the device
        void EnableBluetooth();

        //Disables bluetooth on the device
        void DisableBluetooth();

    }

    /*
     * The resourcesses that DXC might need to access on the mobile device
     * in order to be able to send or receive a command
     */
    public enum Access
    {
        /// <summary>
        /// Permission kinds passed to CheckPermission and GetPermission.
        /// </summary>
        BLUETOOTH,
        EXTERNAL_STORAGE,
        CAMERA,
        INTERNET
    }

    /*
     * The physical mediums(resources)
     */
    public enum CommunicationMedium
    {
        /// <summary>
        /// BLUETOOTH and BLE are listed separately, so the two are treated as distinct mediums.
        /// </summary>
        BLUETOOTH,
        BLE,
        WiFi,
        USB,
        SERIAL
    }
}
