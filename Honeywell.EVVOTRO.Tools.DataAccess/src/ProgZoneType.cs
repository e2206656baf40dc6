namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    /// <summary>
    /// Members count up from ON = 0, so inserting one changes the value of every later member.
    /// </summary>
    public enum ProgZoneType
    {
        ON,
        PULSE,
        DELAYED,
        COINCIDENCE,
        COINCIDENCEX3,
        OFF,
        /// <summary>
        /// Set by the fan groups (Custom), the relay card reset (DONOTUSE) and logic zones (Zone).
        /// </summary>
        Custom,
        DONOTUSE,
        Zone
    }
}
