namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    /// <summary>
    /// Static Class to hold the constant values.
    /// </summary>
    public static class CommConstants
    {
        #region Constants 
        /// <summary>
        /// Maximum number of events
        /// </summary>
        public const int MAX_NO_EVENTS = 200;
        /// <summary>
        /// Number of event inputs
        /// </summary>
        public const int NO_OF_EVENT_INPUTS = 10;
        /// <summary>
        /// Maximum possible zones
        /// </summary>
        public const int MAX_POSSIBLE_ZONES = 160;
        /// <summary>
        /// Maximum loops
        /// </summary>
        public const int MAX_LOOPS = 4;
        /// <summary>
        /// Maximum panels
        /// </summary>
        public const int MAX_PANELS = 16;
        /// <summary>
        /// Maximum loops on system
        /// </summary>
        public const int MAX_LOOPS_ON_SYSTEM = 16;
        /// <summary>
        /// Maximum remote panels pluto2
        /// </summary>
        public const int MAX_REMOTE_PANELS = 15;
        /// <summary>
        /// Maximum panel id
        /// </summary>
        public const int MAX_PANEL_ID = 99;
        /// <summary>
        /// Maximum programmable timers
        /// </summary>
        public const int MAX_PROGRAMMABLE_TIMERS = 14;
        /// <summary>
        /// Maximum devices per loop
        /// </summary>
        public const int MAX_DEVICES_PER_LOOP = 200;
        /// <summary>
        /// Pertains to device and zone text
        /// </summary>
        public const int DEVICE_OR_ZONE_TEXT_LENGTH = 21;
        /// <summary>
        /// Panel name length
        /// </summary>
        public const int PANEL_NAME_LENGTH = 21;
        /// <summary>
        /// Project number length
        /// </summary>
        public const int PROJECT_NO_LENGTH = 16;
        /// <summary>
        /// Maximum CBE rules
        /// </summary>
        public const int MAX_CBE_RULES = 900;
        /// <summary>
        /// Quantity off level 2 users
        /// </summary>
        public const int QTY_LEVEL_2_USERS = 10;
        /// <summary>
        /// Bit map size
        /// </summary>
        public const int BIT_MAP_SIZE = 1290;
        /// <summary>
        /// Maximum zones per rule
        /// </summary>
        public const int MAX_ZONES_PER_RULE = 160;
        /// <summary>
        /// Max logic zones - pluto2
        /// </summary>
        public const int Max_Logic_Zones = 100;
        /// <summary>
        /// Max logic zone inputs - pluto2
        /// </summary>
        public const int Max_Logic_Zone_Inputs = 4;
        /// <summary>
        /// Notes size
        /// </summary>
        public const int NOTES_SIZE = 101;
        /// <summary>
        /// File type event log
        /// </summary>
        public const byte FILE_TYPE_EVENT_LOG = 191;
        /// <summary>
        /// File type configuration
        /// </summary>
        public const byte FILE_TYPE_CONFIG = 207;
        /// <summary>
        /// End of impex-file marker
        /// </summary>
        public const byte END_OF_IMPEX_FILE = 239;
        /// <summary>
        /// Product identifier
        /// </summary>
        public const ushort PRODUCT_ID = 4660;
        /// <summary>
        /// Impex file format version
        /// </summary>
        public const int IMPEX_FILE_FORMAT_VERSION = 2;
        /// <summary>
        /// Old impex file format version
        /// </summary>
        public const int OLD_IMPEX_FILE_FORMAT_VERSION = 1;
        /// <summary>
        /// General options data length - file version 2
        /// </summary>
        public const int GENERAL_OPTIONS_DATA_LENGTH = 353;
        /// <summary>
        /// Maximum modules per loop based on firmware
        /// </summary>
        public const int MAX_MODULES_PER_LOOP_FIRMWARE = 159;
        /// <summary>
        /// Last sensor address based on firmware
        /// </summary>
        public const int LAST_SENSOR_ADDRESS_FIRMWARE = 159;
        /// <summary>
        /// Last sensor address australian based on firmware
        /// </summary>
        public const int LAST_SENSOR_ADDRESS_FIRMWARE_AUS = 99;
        /// <summary>
        /// Pattern number for sounder1
        /// </summary>
        public const int PATTERN_NO_SOUNDER1 = 801;
        /// <summary>
        /// Pattern number for sounder2
        /// </summary>
        public const int PATTERN_NO_SOUNDER2 = 802;
        /// <summary>
        /// Pattern number for prog relay
        /// </summary>
        public const int PATTERN_NO_PROGRELAY = 805;
        /// <summary>
        /// Pattern number for are
        /// </summary>
        public const int PATTERN_NO_ARE = 811;
        /// <summary>
        /// Pattern number for relay
        /// </summary>
        public const int PATTERN_NO_RELAY8 = 815;
        /// <summary>
        /// Service name length
        /// </summary>
        public const int SERVICE_NAME_LENGTH = 21;
        #endregion Constants
    }
}
