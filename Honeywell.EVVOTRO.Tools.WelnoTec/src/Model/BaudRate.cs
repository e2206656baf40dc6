namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Different defined Baud rates to be used in the DxDeviceModel
    /// </summary>
    public enum BaudRate
    {
        /// <summary>
        /// Values are implicit ordinals 0 to 4, not the rates themselves.
        /// </summary>
        e9600,
        e14400,
        e19200,
        e38400,
        e57600
    }
}
