namespace Honeywell.EVVOTRO.Tools.ExceptionHandling
{
    /// <summary>
    /// Kinds of error the communicators, the Bluetooth layer and the app report. None is the
    /// value of an Error whose code was not set.
    /// </summary>
    public enum ErrorCode
    {
        None,
        UnkonwError,
        UNKNOWN_ERROR,
        SystemException,
        ArgumentException,
        InvalidParameter,
        INVALID_VALUE,
        NOT_SUPPORTED,
        ResourceNotFound,
        ContentError,
        DataAccessError,
        NoResponse,
        ConnectionFailed,
        COMMAND_CANCELED,
        USER_CANCELLED,
        ECC_USER_CANCELLED_CMD,
        ERROR_USER_APPLICATION_CANCEL,
        BLUETOOTH_NOT_ENABLED,
        BLUETOOTH_ADAPTER_NOT_AVAILABLE,
        NO_DEVICES_FOUND,
        NO_DEVICES_NEARBY,
        VERIFY_PANEL_LICENSE_KEY_FAILURE,

        /// <summary>
        /// The names the homes and the panel list read for Bluetooth being off, which discovery
        /// reports as BLUETOOTH_NOT_ENABLED.
        /// </summary>
        BluetoothOff = BLUETOOTH_NOT_ENABLED,
        BLUETOOTH_OFF = BLUETOOTH_NOT_ENABLED,
        BLUETOOTH_DISABLED = BLUETOOTH_NOT_ENABLED
    }
}
