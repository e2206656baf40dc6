/*
 * Enumerations for the standard, detector protocol, serial protocol, sensitivity level, second
 * system IO sounder mode and relay card type.
 */
namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    public enum Standard
    {
        UL,
        EN
    }
    public enum Protocol
    {
        MorelyIAS,
        Honeywell,
        SystemSensor,
        Apollo,
        Hochiki,
        Nittan
    }
    public enum serialProtocal
    {
        none,
        TPP,
        Printer
    }

    /// <summary>
    /// Starts at 1, so HeatOnly is 4 and 0 names no level.
    /// </summary>
    public enum SenstivityType
    {
        [MyDescription(Text = "Low")]
        Low = 1,
        [MyDescription(Text = "Medium")]
        Medium,
        [MyDescription(Text = "High")]
        High,
        [MyDescription(Text = "Heat Only")]
        HeatOnly
    }

    public enum SysIOSounder2
    {
        SND = 0,
        AUX,
        /// <summary>
        /// A new job site's general settings start with the second system IO sounder off.
        /// </summary>
        OFF
    }

    /// <summary>
    /// Card types use the fixed codes 0x04 and 0x05 rather than starting at 0.
    /// </summary>
    public enum RelayCard
    {
        [MyDescription(Text = "Alarm Routing Equipment")]
        ARE = 0x04,
        [MyDescription(Text = "Programmable Relay 8")]
        Relay8 = 0x05
    }
}
