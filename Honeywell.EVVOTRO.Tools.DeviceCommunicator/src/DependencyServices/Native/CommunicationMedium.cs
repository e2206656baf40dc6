namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native
{
    /**
     * Available communication mediums for the panel
     **/
    public enum CommunicationMedium{
        /// <summary>
        /// Only the first two values are explicit; the rest continue from 2.
        /// </summary>
        BLUETOOTH = 00,
        BLE = 01,
        WiFi,
        USB,
        SERIAL,
        USB_OTG,
        CELLULAR,
        FILE
    }
}
