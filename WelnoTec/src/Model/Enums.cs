/*
 * Declares the enumerations that the model, general-options and utility namespaces share for
 * devices, patterns, panel settings, scheduling and history-log events. Most members have no
 * explicit value, so they are numbered from 0 in declaration order. Reordering or inserting
 * members changes the numbers any stored or cast values depend on. LoopDriverProtocol, DaysofWeek
 * and HistoryLogEventCode carry Newtonsoft's StringEnumConverter. JSON written for them holds
 * member names instead, so renaming one of their members breaks reading older JSON.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace WelnoTec.Model
{
    /// <summary>
    /// The values are indexes pinned from 0 to 4 in rate order, not the baud figure itself: e9600
    /// is 0, not 9600. The numbering matches GeneralOptions.Baudrate member for member.
    /// </summary>
    public enum BaudRate
    {
        //
        // Summary:
        //     The rate at which communication is 9600 baud.
        e9600 = 0,
        //
        // Summary:
        //     The rate at which communication is 14400 baud.
        e14400 = 1,
        //
        // Summary:
        //     The rate at which communication is 19200 baud.
        e19200 = 2,
        //
        // Summary:
        //     The rate at which communication is 38400 baud.
        e38400 = 3,
        //
        // Summary:
        //     The rate at which communication is 57600 baud.
        e57600 = 4
    }

    /// <summary>
    /// Implicitly numbered 0 to 3, so an unset DevCategory reads as Sensors.
    /// </summary>
    public enum DevCategory
    {
        Sensors,
        InputModules,
        OutputModules,
        IOModules
    }

    /// <summary>
    /// Numbered 0 to 7 in the order shown, so a default PatternMode is ON; new modes belong after
    /// COINCIDENCEX3 to keep existing numbers.
    /// </summary>
    public enum PatternMode
    {
        ON
    ,
        DELAYED,
        COINCIDENCE,
        PULSED,
        OFF,
        PULSE_ON
    ,
        SINGLE_PULSE,
        COINCIDENCEX3
    }
    /// <summary>
    /// Each value is one less than the number in its name: part1 is 0 and part12 is 11. The
    /// trailing comma after part12 is allowed by C#.
    /// </summary>
    public enum BitmapPart
    {
        part1,
        part2,
        part3,
        part4,
        part5,
        part6,
        part7,
        part8,
        part9,
        part10,
        part11,
        part12,
    }
    /// <summary>
    /// As with BitmapPart, the values are offset by one from the names, so part9 is 8.
    /// </summary>
    public enum NotePart
    {
        part1,
        part2,
        part3,
        part4,
        part5,
        part6,
        part7,
        part8,
        part9
    }

    public enum DeviceAction
    {
        Fire,
        PlantWarning
    }

    /// <summary>
    /// The values are pinned and are not bit flags. One is 0, so One | Two gives 1, which is Two,
    /// not OneplusTwo; the combined choice must be set as its own value 2.
    /// </summary>
    public enum Group
    {
        One = 0,

        Two = 1,

        OneplusTwo = 2,

        NotApplicable = 3
    }
}

namespace WelnoTec.Model.GeneralOptions
{
    /// <summary>
    /// None is 0, so an unset FireTx means no fire transmission output.
    /// </summary>
    public enum FireTx
    {
        None,
        OnboardRelay,
        SysIOCardOP
    }

    /// <summary>
    /// Both members are declared on one line: Alert_Alarm is 0 and Alarm_Alert is 1.
    /// </summary>
    public enum StageVales
    {
        Alert_Alarm, Alarm_Alert
    }

    /// <summary>
    /// The value is a position, not a loop count: FourLoop is 2, so casting to int does not give
    /// the number of loops.
    /// </summary>
    public enum Loops
    {
        OneLoop,
        TwoLoop,
        FourLoop
    }

    /// <summary>
    /// Because of StringEnumConverter, Newtonsoft writes this as the member name, such as "Apollo".
    /// Renaming a member therefore changes the JSON, while reordering does not; a default value is
    /// TorvoliaIAS.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LoopDriverProtocol
    {
        TorvoliaIAS,
        Honeywell,
        SystemSensor,
        Apollo,
        Hochiki,
        Nittan
    }

    /// <summary>
    /// Same 0 to 4 numbering as BaudRate in WelnoTec.Model, so a cast between the two keeps the
    /// same rate.
    /// </summary>
    public enum Baudrate
    {
        //
        // Summary:
        //     The rate at which communication is 9600 baud.
        BR9600 = 0,
        //
        // Summary:
        //     The rate at which communication is 14400 baud.
        BR14400 = 1,
        //
        // Summary:
        //     The rate at which communication is 19200 baud.
        BR19200 = 2,
        //
        // Summary:
        //     The rate at which communication is 38400 baud.
        BR38400 = 3,
        //
        // Summary:
        //     The rate at which communication is 57600 baud.
        BR57600 = 4
    }

    /// <summary>
    /// Implicit values 0 to 2, with none as the default.
    /// </summary>
    public enum serialProtocal
    {
        none,
        TPP,
        Printer
    }

    public enum SysIOSounder2
    {
        SND,            //!< Indicates the SND port.
        AUX             //!< Indicates the AUX port.
    }

    /// <summary>
    /// DDMMYYYY is 0 and the default; MMDDYYYY is 1.
    /// </summary>
    public enum DateFormatType
    {
        DDMMYYYY,
        MMDDYYYY
    }
    /// <summary>
    /// Values run consecutively from 65 to 93 in declaration order. Unknown sits in the middle at
    /// 81 rather than at either end, so it cannot be used as a bound when checking a range. A zero
    /// or default PanelLanguage matches no member.
    /// </summary>
    public enum PanelLanguage
    {
        English = 65,
        Swedish = 66,
        Spanish = 67,
        Portuguese = 68,
        Icelandic = 69,
        Italian = 70,
        Polish = 71,
        Hungarian = 72,
        Sloverian = 73,
        Dutch = 74,
        French = 75,
        German = 76,
        Belgium = 77,
        Danish = 78,
        Norwegian = 79,
        Czech = 80,
        Unknown = 81,
        Turkish = 82,
        Russian = 83,
        Romanian = 84,
        Bulgarian = 85,
        Austrian = 86,
        Slovak = 87,
        Croatian = 88,
        Greek = 89,
        Latvian = 90,
        Estonian = 91,
        Lithuanian = 92,
        Indonesian = 93
    }
}

namespace WelnoTec.Utils
{
    /// <summary>
    /// Sunday to Saturday are pinned to 0 to 6, the same numbering as System.DayOfWeek, so a cast
    /// between the two keeps the day. None is 7, outside that range, even though it is declared
    /// first. As a result, default(DaysofWeek) is Sunday, not None. JSON holds the member names
    /// through StringEnumConverter.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DaysofWeek
    {
        // Summary:
        //     Indicates excluded from day of the week.
        None = 7,
        //
        // Summary:
        //     Indicates Sunday.
        Sunday = 0,
        //
        // Summary:
        //     Indicates Monday.
        Monday = 1,
        //
        // Summary:
        //     Indicates Tuesday.
        Tuesday = 2,
        //
        // Summary:
        //     Indicates Wednesday.
        Wednesday = 3,
        //
        // Summary:
        //     Indicates Thursday.
        Thursday = 4,
        //
        // Summary:
        //     Indicates Friday
        Friday = 5,
        //
        // Summary:
        //     Indicates Saturday
        Saturday = 6,

    }

    /// <summary>
    /// Implicit values 0 to 8 in the order shown; Job is the default.
    /// </summary>
    public enum EntityType
    {
        Job,
        Panel,
        Loop,
        Device,
        Zone,
        GeneralOptions,
        Pattern,
        PatternZoneMapping,
        DetectionTimer
    }

    /// <summary>
    /// NoAction is 0 and the default; a new mode added at the end keeps the existing values.
    /// </summary>
    public enum DetectionMode
    {
        NoAction,
        Sensitivity,
        Delayed,
        Verification,
    }

    /// <summary>
    /// None is last, with value 3, so an unset RepeatMode is Daily, not None.
    /// </summary>
    public enum RepeatMode
    {
        Daily,
        MontoFri,
        Custom,
        None
    }

    /// <summary>
    /// Every code is implicitly numbered from 0, with ev_FIRE_ALARM as 0. Inserting a code shifts
    /// the number of every code after it. StringEnumConverter makes JSON use the names, so a rename
    /// breaks reading older JSON, while numeric values stored elsewhere would shift on reordering.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum HistoryLogEventCode
    {
        // Fire Events
        ev_FIRE_ALARM,
        ev_WALK_TEST_FIRE_ALARM,
                                    // Plant Warning Events
        ev_PLANT_ALARM,
        ev_WALK_TEST_PLANT_ALARM,
        ev_PRE_ALARM,
        // Fire Control Events
        ev_EVACUATE,

        ev_SILENCE,
        ev_RESOUND,
        ev_MUTE,
        ev_RESET,
        ev_WALK_TEST_SOUNDERS_START,
        ev_WALK_TEST_NO_SOUNDERS_START,
        ev_WALK_TEST_AUTO_RESET,
        ev_WALK_TEST_END,
        ev_WALK_TEST_END_ALL,
        ev_DISABLE_ZONE,
        ev_ENABLE_ZONE,
        ev_DISABLE_DEVICE,
        ev_ENABLE_DEVICE,
        ev_DISABLE_SOUNDERS,
        ev_ENABLE_SOUNDERS,
        ev_DISABLE_RELAYS,
        ev_ENABLE_RELAYS,
        ev_DISABLE_DELAYS,
        ev_ENABLE_DELAYS,
        ev_NO_REPLY_FROM_DEVICE,
        ev_DEVICE_ADDED,
        ev_DOUBLE_ADDRESS,
        ev_DEVICE_TYPE_CHANGED,
        ev_BAD_REPLY_FROM_DEVICE,
        ev_INPUT_OPEN_CIRCUIT,
        ev_INPUT_SHORT_CIRCUIT,
        ev_OUTPUT_OPEN_CIRCUIT,
        ev_OUTPUT_SHORT_CIRCUIT,
        ev_LOOP_OPEN_CIRCUIT,
        ev_LOOP_SHORT_CIRCUIT,
        ev_LOOP_PARTIAL_SHORT,
        ev_CPU_FAULT,
        ev_LOST_MAINS_SUPPLY,
        ev_MAINS_BROWNOUT,
        ev_EARTH_FAULT,
        ev_BATTERY_CHARGER_LOW,
        ev_BATTERY_LOW,
        ev_BATTERY_MISSING,
        ev_BATTERY_DEEP_DISCHARGE,
        ev_LOOP_DRIVER_BAD_REPLY,
        ev_PROGRAM_MEMORY_FAILED,
        ev_CONFIG_MEMORY_FAILED,
        ev_DEVICE_MAINTENANCE,
        ev_DEVICE_LEVEL_FAULT,
        ev_AUTO_HIGH_TEST_FAILURE,
        ev_RETURN_FROM_PLANT_ALARM,
        ev_AUX_SUPPLY_FAULT,
        ev_DISABLE_TD,
        ev_ENABLE_TD,
        ev_DISABLE_EXT_SYSTEMS,
        ev_ENABLE_EXT_SYSTEMS,
        ev_DISABLE_FAULT_RELAYS,
        ev_ENABLE_FAULT_RELAYS,
        ev_DISABLE_FIRE_CONTROL,
        ev_ENABLE_FIRE_CONTROL,
        ev_ES_SYSTEM_FAULT,
        ev_DEVICE_FAILED_INITIALISATION,
        ev_DEVICE_INTERNAL_FAULT,
        ev_DEVICE_CONTAMINATED,
        ev_DEVICE_FAILED_CALIBRATION,
        ev_ACCEPT,
        ev_RETURN_FROM_FIRE_ALARM,
        ev_DISABLE_ISOL_GRP,
        ev_ENABLE_ISOL_GRP,
        ev_BOMB_ALERT,
        ev_RETURN_FROM_BOMB_ALERT,
        ev_SECURITY_ALERT,
        ev_RETURN_FROM_SECURITY_ALERT,
        ev_TRANSPARENT,
        ev_RETURN_FROM_TRANSPARENT,

        ev_CLASS_CHANGE_START,
        ev_CLASS_CHANGE_FINISH,
        ev_DET_MODE_START,
        ev_DET_MODE_FINISH,
        ev_REM_ACCESS_START,
        ev_REM_ACCESS_FINISH,

        ev_FAULT_INPUT_TRIGGERED,
        ev_FAULT_INPUT_REMOVED,

        ev_EXT_PSU_FAULT,
        ev_RETURN_FROM_EXT_PSU_FAULT,
        ev_MEM_LOCK_OPEN,
        ev_DISABLE_LOCAL_IP,
        ev_ENABLE_LOCAL_IP,

        ev_DEVICE_NOT_SUPPORTED,
        ev_DEVICE_INPUT_WIRING_FAULT,

        ev_NO_ACTION,

        ev_PC_EVENT_1,
        ev_PC_EVENT_2,
        ev_PC_EVENT_3,
        ev_PC_EVENT_4,
        ev_PC_EVENT_5,
        ev_PC_EVENT_6,
        ev_PC_EVENT_7,
        ev_PC_EVENT_8,
        ev_BATTERY_WIRING_FAULT,
        ev_PD_READ_FAULT,
        ev_AUX_SUPPLY_DISCONNECT,
        ev_ZEC_ABSENSE_FAULT,
        ev_PSU_MODULE_FAULT,
        ev_POWER_FAULT_ID2NET_BOOSTER_N,
        ev_BACKUP_FIRE_LINE_ACTIVATED,
        ev_ID2NET_PRIMARY_CPU_FAULT,
        ev_ID2NET_SECONDARY_CPU_FAULT,
        ev_ID2NET__CHANNEL_1_LINK_FAULT,
        ev_ID2NET__CHANNEL_2_LINK_FAULT,
        ev_COMMS_FAIL,
        ev_ID2NET__NETWORK_RUNTIME_FAULT,
        ev_ID2NET__NETWORK_CARD_MISSING,
        ev_ID2NET_MESSAGE_DELIVERY_FAILURE,
        ev_EXTEND_DELAY,
        ev_START_OUTPUT_TEST,
        ev_STOP_OUTPUT_TEST,
        ev_NETWORK_PANEL_ADDED,
        ev_NETWORK_PANEL_MISSING,
        ev_MAX_LOOPS_EXCEEDED,
        ev_PANEL_STATUS_MISMATCH,
        ev_PANEL_CONFIG_MISMATCH,
        ev_ZEC_ADDED_FAULT,
        ev_TP_WORKSTATION_MISSING,
        ev_RS232_LINK_FAULT,
        ev_NEW_AUX_SUPPLY,
        ev_ALL_CLEAR,
        ev_START_SYSTEM_TEST,
        ev_STOP_SYSTEM_TEST,
        ev_SYSTEM_IO_CARD_ABSENCE_FAULT,
        ev_SYSTEM_IO_CARD_ADDED_FAULT,
        ev_SYSTEM_IO_OUTPUT_OPEN_CIRCUIT,
        ev_SYSTEM_IO_OUTPUT_SHORT_CIRCUIT,
        ev_SYSTEM_IO_VERSION_MISMATCH,
        ev_SYSTEM_IO_CARD_RESTART,
        ev_SYSTEM_IO_CARD_COMMS_FAIL,
        ev_FAT_FBF_COMMS_FAIL,
        ev_FAT_FBF_MISSING,
        ev_DISABLE_EXT_SYSTEMS_FBF,
        ev_ENABLE_EXT_SYSTEMS_FBF,
        ev_DISABLE_TD_FBF,
        ev_ENABLE_TD_FBF,
        ev_DISABLE_SOUNDERS_FBF,
        ev_ENABLE_SOUNDERS_FBF,
        ev_EXT_SYS_WIRING_FAULT,
        ev_SYSTEM_IO_CARD_EXT_SYS_FAULT,
        ev_FIRE_TRANSM_TEST_START,
        ev_FIRE_TRANSM_TEST_END,
        ev_EXT_SYS_TEST_START,
        ev_EXT_SYS_TEST_END,
        ev_FIRE_TRANSM_RETURN_ACTIVE,
        ev_FIRE_TRANSM_ACTIVATE,
        ev_EXT_SYS_ACTIVATE,
        ev_EXT_SYS_RELEASED,
        ev_SUPPRESS_BUZZER,
        ev_ENABLE_BUZZER,
        ev_REDUNDANT_RING_FAIL,
        ev_RETURN_FROM_REDUNDANT_RING_FAIL,
        ev_AUX_SUPPLY_OP_FAULT,
        ev_NO_VALID_TPP_LICENCE,
        ev_NO_VALID_NF400TPP_LICENCE,
        ev_FAAST_LOW_FLOW,
        ev_FAAST_HIGH_FLOW,
        ev_FAAST_ASPIRATION_FAULT,
        ev_FAAST_CUSTOM_FAULT,
        ev_FIRE_TX_FAULT,
        ev_DISABLE_KEYSAFE,
        ev_ENABLE_KEYSAFE,


        /// <summary>
        /// Because no member has an explicit value, MAX_EVENTS equals the count of the codes before
        /// it. That makes it usable as an array size or loop bound over all codes, which only holds
        /// if new codes are added above it.
        /// </summary>
        MAX_EVENTS,
    }

    /// <summary>
    /// Implicit values from 0 in the order shown, so ev_cat_FIRE_ALARM is 0 and the default. These
    /// are separate from HistoryLogEventCode numbers, and no mapping between the two exists in this
    /// enum.
    /// </summary>
    public enum EventCategory
    {
        ev_cat_FIRE_ALARM,
        ev_cat_PRE_ALARM,
        ev_cat_FAULT,
        ev_cat_WARNING,
        ev_cat_PLANT_ALARM,
        ev_cat_DISABLEMENT,
        ev_cat_ENABLEMENT,
        ev_cat_OPERATOR,
        ev_cat_WALK_TEST,
        ev_cat_FIRE_STAGE1,
        ev_cat_FIRE_STAGE2,
        ev_cat_BOMB_ALERT,
        ev_cat_SECURITY,
        ev_cat_TRANSPARENT,
        ev_cat_FAULT_INPUT,
        ev_cat_CLASS_CHANGE,
        ev_cat_DET_MODE_TRIGGER,
        ev_cat_REM_ACCESS_TRIGGER,
        ev_cat_EXT_PSU_FAULT,
        ev_cat_EVACUATE,
        ev_cat_RESET,
        ev_cat_SILENCE,
        ev_cat_PC,
        ev_cat_ALL_CLEAR,
        ev_cat_SYSTEM_TEST,
        ev_cat_OUTPUT_ACTIVE
    }
}
