namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{
    /// <summary>
    /// Pairs a device address with its display text.
    /// </summary>
    public class DeviceDecription
    {
        /// <summary>
        /// Device address
        /// </summary>
        public int Address;

        /// <summary>
        /// Device Description
        /// </summary>
        public string Description;
    }
}
