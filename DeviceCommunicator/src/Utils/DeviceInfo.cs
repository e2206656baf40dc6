namespace DeviceCommunicator.Utils
{
    /// <summary>
    /// Ordinals run from 0 for UNASSIGNED upward; inserting or reordering members changes every
    /// value after that point.
    /// </summary>
    public enum BaseType
    {
        UNASSIGNED,
        TMP,      // beam detection
        OPT,      // infrared
        ION,      // Ionisation
        MCP,      // call point - Intrinsically safe
        AUX,      // A2P1, Expansion - I/O device
        MON,      // Monitor unit
        SND,      // sounder
        RLY,      // relay
        CTL,      // control point
        ZMX,      // zone marker
        MLT,      // multisensor
        AVS,      // Addressable visual sounder
        AVR,      // Addressable visual sounder
        ESM,      // Evac. Sounder module
        EST,      // Evac. Sounder strobe
        DKM,      // Deck alarm module
        LSR,      // Laser sensor
        IO,       // Input module
        CO,       // CO :  CO only sensor (carbon monoxide)
        FLM,      // Flame sensor
        MMH,      // Multi Sensor with Heat
        FST,      // Single fire strobe
    };

    /// <summary>
    /// Ordinals start at 0 for S90; reordering changes the stored numbers.
    /// </summary>
    public enum DeviceFamily
    {
        S90,
        XP95,
        APSounderFamily_XPLORER,
        Discovery
    }
}
