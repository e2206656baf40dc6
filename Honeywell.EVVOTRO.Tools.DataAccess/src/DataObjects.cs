/*
 * Declares the value sets the data-access layer uses for panel configuration. They cover onboard
 * inputs and outputs and the actions they can take, loop protocols and loop types, panel models
 * and languages, logic operators and categories, history-log event codes and categories, and the
 * steps of a panel communication profile. Every type here is an enum. Members without an explicit
 * value count up by one from the previous member, or from 0 for the first. Several sets name the
 * same thing with different numbers, for example StartXUL in the three panel enums, so a value
 * must be moved between sets by name rather than by casting the integer.
 */
namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    #region Enums

    /// <summary>
    /// Zero-based: Keyswitch is 0, Monitored_Input_1 is 1 and Monitored_Input_2 is 2. Each is one
    /// less than the matching OnBoardInput member, so an integer moved between the two sets must be
    /// shifted by one or matched by name.
    /// </summary>
    public enum OnboardInputsUI
    {
        Keyswitch,
        Monitored_Input_1,
        Monitored_Input_2
    }

    /// <summary>
    /// Zero-based from Sounder1 = 0 to Alarm_Routing_Equipment = 5. Sounder1, Sounder2 and
    /// Prog_Relay are 0, 1 and 2 here but 1, 2 and 3 in OnBoardOutput, and the last three members
    /// have no OnBoardOutput counterpart.
    /// </summary>
    public enum OnboardOutputsUI
    {
        Sounder1,
        Sounder2,
        Prog_Relay,
        FaulT_Relay,
        Fire_Relay,
        Alarm_Routing_Equipment
    }
    #region Mongoose

    /// <summary>
    /// Numbering starts at 1, so MonitoredInput1 is 2, MonitoredInput2 is 3, I4 is 4 and ReQRemove
    /// is 5. No member is 0, so a default or unset OnBoardInput holds a value that matches no name.
    /// </summary>
    public enum OnBoardInput
    {
        [MyDescription(Text = "KeySwitch")]
        KeySwitch = 1,

        [MyDescription(Text = "Monitored Input 1")]
        MonitoredInput1,

        [MyDescription(Text = "Monitored Input 2")]
        MonitoredInput2,
        /// <summary>
        /// Inputs the Pluto screens name for other panel models.
        /// </summary>
        I4,
        /// <summary>
        /// ReQRemove takes 5 and, like I4, carries no MyDescription text, unlike the first three
        /// members.
        /// </summary>
        ReQRemove
    }

    /// <summary>
    /// Values are pinned to 1 through 3, so each equals the matching OnboardOutputsUI value plus
    /// one. Like OnBoardInput it has no 0 member, so default(OnBoardOutput) names no output.
    /// </summary>
    public enum OnBoardOutput
    {
        [MyDescription(Text = "Sounder 1")]
        Sounder1 = 1,

        [MyDescription(Text = "Sounder 2")]
        Sounder2 = 2,

        [MyDescription(Text = "ProgRelay")]
        ProgRelay = 3
    }

    /// <summary>
    /// NoAction is pinned to 0, so a default OnboardIOAction is a named member. The rest count up
    /// to Isolated_Read_Only = 9; for example Fire is 3 and Silence is 4. Inserting a member in the
    /// middle renumbers every member after it.
    /// </summary>
    public enum OnboardIOAction
    {
        [MyDescription(Text = "No Action")]
        NoAction = 0,

        [MyDescription(Text = "Level 2 Access")]
        Level2Access,

        [MyDescription(Text = "Supervisory")]
        Supervisory,

        [MyDescription(Text = "Fire")]
        Fire,

        /// <summary>
        /// Actions the Pluto onboard input screen offers and saves.
        /// </summary>
        [MyDescription(Text = "Silence")]
        Silence,

        [MyDescription(Text = "Evacuation")]
        Evacuation,

        [MyDescription(Text = "Bridge")]
        Bridge,

        [MyDescription(Text = "Fault")]
        Fault,

        [MyDescription(Text = "Fire Trip Latching")]
        Fire_Trip_Latching,

        [MyDescription(Text = "Isolated Read Only")]
        Isolated_Read_Only,
    }

    /// <summary>
    /// Zero-based, so a member's value is its part number minus one: part1 is 0 and part9 is 8.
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

    #endregion Mongoose

    /// <summary>
    /// Zero-based: OneLoop is 0 and FourLoop is 3, so each value is one less than the loop count
    /// its name gives.
    /// </summary>
    public enum Loops
    {
        OneLoop,
        TwoLoop,
        ThreeLoop,
        FourLoop
    }

    /// <summary>
    /// Module is pinned to 0 and the rest follow: OnBoard 1, Relay 2, OpenCollector 3.
    /// </summary>
    public enum OutputType
    {
        Module = 0,
        OnBoard,
        Relay,
        /// <summary>
        /// The default mapping the panel tests give onboard outputs and relay modules.
        /// </summary>
        OpenCollector,
    }

    /// <summary>
    /// Counts from 0 at MorelyIAS up to MIAS_UL = 6, so MAX_MFRS_PROTOCOLS is 7, the number of
    /// members declared before it.
    /// </summary>
    public enum LoopDriverProtocol
    {
        [MyDescription(Text = "Morely IAS")]
        MorelyIAS,

        [MyDescription(Text = "Honeywell")]
        Honeywell,

        [MyDescription(Text = "System Sensor")]
        SystemSensor,

        [MyDescription(Text = "Apollo")]
        Apollo,

        [MyDescription(Text = "Hochiki")]
        Hochiki,

        [MyDescription(Text = "Nittan")]
        Nittan,

        [MyDescription(Text = "MIAS UL")]
        MIAS_UL,

        [MyDescription(Text = "MAX MFRS Protocols")]
        MAX_MFRS_PROTOCOLS,
    }

    /// <summary>
    /// Zero-based from Restricted_CLIP = 0 to Advance_99_99 = 4. The description texts are not the
    /// member names, so Enum.Parse cannot turn a shown text back into a member.
    /// </summary>
    public enum LoopType
    {
        [MyDescription(Text = "Restricted Loop")]
        Restricted_CLIP,

        [MyDescription(Text = "Norma CLIP")]
        Normal_CLIP,

        [MyDescription(Text = "Extended CLIP")]
        Extended_CLIP,

        [MyDescription(Text = "Advance159 159)")]
        Advance_159_159,

        [MyDescription(Text = "Advance99 99")]
        Advance_99_99,
    }

    /// <summary>
    /// NotApplicable is 0, Group1 1, Group2 2 and Both 3. The value 3 numerically equals Group1 |
    /// Group2, although the enum carries no Flags attribute.
    /// </summary>
    public enum IsolationGroup
    {
        NotApplicable,
        Group1,
        Group2,
        Both
    }

    /// <summary>
    /// Zero-based from Auxiliaries = 0 to NetworkModule = 4.
    /// </summary>
    public enum OnBoardIODevice
    {
        Auxiliaries,
        OnBoardSounderC1,
        OnBoardSounderC2,
        CommunicationModule,
        NetworkModule
    }

    /// <summary>
    /// Zero-based: Input_Modules 0, Output_Modules 1, IO_Modules 2.
    /// </summary>
    public enum ModuleCategory
    {
        Input_Modules,
        Output_Modules,
        IO_Modules
    }

    /// <summary>
    /// Zero-based up to ExtinguishingSystem = 10. ProgramRelay is 4 here, while the program relay
    /// is 2 in OnboardOutputsUI and 3 in OnBoardOutput, so these three sets cannot be exchanged by
    /// value.
    /// </summary>
    public enum OutputPointAction
    {
        Sounder1,
        Sounder2,
        FaultRelay,
        FireTelay,
        ProgramRelay,
        FunctionLED1,
        FunctionLED2,
        SystemIOSounder1,
        SystemIOSounder2,
        FireTransmission,
        ExtinguishingSystem
    }

    /// <summary>
    /// AND is 1 and OR is 2, and no member is 0, so default(OperatorType) names no operator. Each
    /// member carries the same text on both of its attributes.
    /// </summary>
    public enum OperatorType
    {
        [MyDescription(Text = "AND")]
        [StringValue("AND")]
        AND = 1,

        [MyDescription(Text = "OR")]
        [StringValue("OR")]
        OR = 2,
    }

    /// <summary>
    /// Zero-based: Zone 0, Device 1, LogicZone 2. The StringValue text for LogicZone contains a
    /// space, so it differs from the member name that Enum.Parse would expect.
    /// </summary>
    public enum InputCategoryType
    {
        [StringValue("Zone")]
        Zone,
        [StringValue("Device")]
        Device,
        [StringValue("Logic Zone")]
        LogicZone,
    }

    /// <summary>
    /// Zero-based from LoopDevice 0 to RelayIOCardOutput 3. Every StringValue text here differs
    /// from its member name by spaces, a slash or letter case.
    /// </summary>
    public enum OutputCategoryType
    {
        [StringValue("Loop Device")]
        LoopDevice,
        [StringValue("Onboard Output")]
        OnboardOutput,
        [StringValue("Fan Control")]
        FanControl,
        [StringValue("Relay I/O Card Output")]
        RelayIOCardOutput,
    }

    /// <summary>
    /// None is 0 and MorleyDXc 1, and the described variants run to SmartXFireConnexAUS = 8. From
    /// CLXL = 9 to MXPTS_PLUS_PANEL = 25, no member has a description text.
    /// </summary>
    public enum PanelVariant
    {

        [MyDescription(Text = "None")]
        None,

        [MyDescription(Text = "DXc")]
        MorleyDXc,

        /// <summary>
        /// StartXRUL is 2, one below StartXUL, and the two have different description texts.
        /// </summary>
        [MyDescription(Text = "STX(98 devices)")]
        StartXRUL,

        /// <summary>
        /// StartXUL is 3 here but 1 in PanelType and 0 in PlutoPanelVariant, so conversion between
        /// the three panel enums has to go by name.
        /// </summary>
        [MyDescription(Text = "STX")]
        StartXUL,

        [MyDescription(Text = "STX(EN)")]
        StartXEN,

        [MyDescription(Text = "SMX")]
        SmartXUL,

        [MyDescription(Text = "SMX(EN)")]
        SmartXEN,

        [MyDescription(Text = "SMX-AUS")]
        SmartXAUS,

        [MyDescription(Text = "FireConnex SMX-AUS")]
        SmartXFireConnexAUS,

        /// <summary>
        /// Variants the app's screens test for that no Pluto panel reports (other panel models).
        /// </summary>
        CLXL,
        HIS10,
        HIS4,
        HIST2,
        HISX2,
        FourLoop,
        FourLoopPlus,
        General,
        GeneralPlus,
        VOne,
        VOne4Loop,
        HCP300S,
        MCP300S,
        HOT300SA,
        HOT300SB,
        MXPTM_PLUS_PANEL,
        MXPTS_PLUS_PANEL
    }

    /// <summary>
    /// Zero-based with no None member: StartXUL 0, SmartXUL 1, StartXEN 2, SmartXEN 3,
    /// AUS_Honeywell 4, AUS_FireSense 5. A default value is therefore StartXUL. The UL/EN order
    /// differs from PanelType, where StartXEN comes before SmartXUL.
    /// </summary>
    public enum PlutoPanelVariant
    {

        [MyDescription(Text = "Start-X (UL)")]
        StartXUL,

        [MyDescription(Text = "Smart-X (UL)")]
        SmartXUL,

        [MyDescription(Text = "Start-X (EN)")]
        StartXEN,

        [MyDescription(Text = "Smart-X (EN)")]
        SmartXEN,

        /// <summary>
        /// AUS_Honeywell and AUS_FireSense have description texts unrelated to their member names,
        /// so the shown text cannot be mapped back by name.
        /// </summary>
        [MyDescription(Text = "CAB 650")]
        AUS_Honeywell,

        [MyDescription(Text = "CAB 950)")]
        AUS_FireSense,
    }

    /// <summary>
    /// Zero-based: MorleyDXc 0, StartXUL 1, StartXEN 2, SmartXUL 3, SmartXEN 4, SmartXAUS 5,
    /// PanelTypeA512 6. MorleyDXc is 0 here but 1 in PanelVariant, where 0 is None.
    /// </summary>
    public enum PanelType
    {
        [StringValue("Morley DXc")]
        MorleyDXc,

        [StringValue("StartX-(UL)")]
        StartXUL,

        [StringValue("StartX-(EN)")]
        StartXEN,

        [StringValue("SmartX-(UL)")]
        SmartXUL,

        [StringValue("SmartX-(EN)")]
        SmartXEN,

        [StringValue("SmartX-(AUS)")]
        SmartXAUS,

        /// <summary>
        /// Named by the home page when it loads the panel list.
        /// </summary>
        PanelTypeA512
    }

    /// <summary>
    /// English is pinned to 65 and each later member adds one, ending at Serbian = 103. Unknown
    /// sits in the middle at 81 rather than at an end. Casting an integer outside 65 to 103 gives a
    /// value with no name, and no language is 0, so default(PanelLanguage) names none.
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
        Indonesian = 93,
        /// <summary>
        /// Further languages the panel settings page offers.
        /// </summary>
        Chinese = 94,
        Finnish = 95,
        Japanese = 96,
        Arabic = 97,
        Farsi = 98,
        Hebrew = 99,
        Urdu = 100,
        Vietnamese = 101,
        Macedonian = 102,
        Serbian = 103,
    }

    /// <summary>
    /// Zero-based, so each code's value is its position in the list: ev_FIRE_ALARM is 0,
    /// ev_PC_EVENT_8 is 99 and ev_ENABLE_KEYSAFE is 168. Inserting or reordering members renumbers
    /// every later code.
    /// </summary>
    public enum HistoryLogEventCode
    {
        ev_FIRE_ALARM,
        ev_WALK_TEST_FIRE_ALARM,
        ev_PLANT_ALARM,
        ev_WALK_TEST_PLANT_ALARM,
        ev_PRE_ALARM,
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
        /// <summary>
        /// Value 100. PlutoHistoryLogEventCode holds ev_BATTERY_AGED at this value, the only place
        /// in 0 to 168 where the two lists give different names.
        /// </summary>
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
        /// <summary>
        /// Value 111, the same number ev_COMMS_FAIL has in PlutoHistoryLogEventCode, as holds for
        /// every shared code in this range.
        /// </summary>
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
        /// MAX_EVENTS equals 169, the number of codes before it, so valid codes run from 0 to 168.
        /// </summary>
        MAX_EVENTS
    }

    /// <summary>
    /// Repeats HistoryLogEventCode for values 0 to 168 and differs only at 100, then extends it. A
    /// number cast from one list to the other therefore names the same event in that range, except
    /// at 100.
    /// </summary>
    public enum PlutoHistoryLogEventCode
    {
        ev_FIRE_ALARM,
        ev_WALK_TEST_FIRE_ALARM,
        ev_PLANT_ALARM,
        ev_WALK_TEST_PLANT_ALARM,
        ev_PRE_ALARM,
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
        /// <summary>
        /// Value 100, where HistoryLogEventCode has ev_BATTERY_WIRING_FAULT.
        /// </summary>
        ev_BATTERY_AGED,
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
        /// Value 169, which HistoryLogEventCode gives its MAX_EVENTS. From here on, the codes have
        /// no counterpart in HistoryLogEventCode.
        /// </summary>
        ev_AUX_SUPPLY_OP2_FAULT,
        ev_SUPERVISORY,
        ev_RETURN_FROM_SUPERVISORY,
        ev_OPERATIONAL_FAULT,
        ev_TAMPER_INPUT_FAULT,
        ev_LOG_CORRUPTION_FAULT,
        ev_FAN_STATUS_FAULT,
        ev_FAN_INPUT_FAULT,
        ev_FAN_DISABLE,
        ev_FAN_ENABLE,
        ev_CHARGER_LOW_VOLTAGE_FAULT,
        ev_DISABLE_EVENT_LOGIC,
        ev_ENABLE_EVENT_LOGIC,
        /// <summary>
        /// The _RETURN codes start here at 182 and run to ev_FAN_INPUT_FAULT_RETURN = 214.
        /// </summary>
        ev_NO_REPLY_FROM_DEVICE_RETURN,
        ev_DEVICE_ADDED_RETURN,
        ev_DOUBLE_ADDRESS_RETURN,
        ev_DEVICE_TYPE_CHANGED_RETURN,
        ev_BAD_REPLY_FROM_DEVICE_RETURN,
        ev_INPUT_OPEN_CIRCUIT_RETURN,
        ev_INPUT_SHORT_CIRCUIT_RETURN,
        ev_OUTPUT_OPEN_CIRCUIT_RETURN,
        ev_OUTPUT_SHORT_CIRCUIT_RETURN,
        ev_LOOP_OPEN_CIRCUIT_RETURN,
        ev_LOOP_SHORT_CIRCUIT_RETURN,
        ev_DEVICE_NOT_SUPPORTED_RETURN,
        ev_LOST_MAINS_SUPPLY_RETURN,
        ev_PSU_MODULE_FAULT_RETURN,
        ev_LOOP_DRIVER_BAD_REPLY_RETURN,
        ev_EARTH_FAULT_RETURN,
        ev_AUX_SUPPLY_FAULT_RETURN,
        ev_DEVICE_MAINTENANCE_RETURN,
        ev_DEVICE_LEVEL_FAULT_RETURN,
        ev_ES_SYSTEM_FAULT_RETURN,
        ev_DEVICE_INPUT_WIRING_FAULT_RETURN,
        ev_AUX_SUPPLY_OP_FAULT_RETURN,
        ev_FIRE_TX_FAULT_RETURN,
        ev_AUX_SUPPLY_OP2_FAULT_RETURN,
        ev_TAMPER_INPUT_FAULT_RETURN,
        ev_CHARGER_LOW_VOLTAGE_FAULT_RETURN,
        ev_BATTERY_CHARGER_LOW_RETURN,
        ev_BATTERY_LOW_RETURN,
        ev_BATTERY_MISSING_RETURN,
        ev_BATTERY_DEEP_DISCHARGE_RETURN,
        ev_BATTERY_WIRING_FAULT_RETURN,
        ev_FAN_STATUS_FAULT_RETURN,
        ev_FAN_INPUT_FAULT_RETURN,
        ev_WALK_TEST_SELECTED_SOUNDER_START,
        ev_DISABLE_PRG_RLY,
        ev_ENABLE_PRG_RLY,
        ev_DISABLE_RLY_CARD_RLY8,
        ev_ENABLE_RLY_CARD_RLY8,
        ev_PASSCODE_NOT_CHANGED,
        /// <summary>
        /// The EC_ codes run from 221 here to EC_ARE_INPUT_INACTIVE = 255, the largest value that
        /// fits in one byte.
        /// </summary>
        EC_EXT_PSU_FAULT,
        EC_NW_CARD_FAULTY,
        EC_EXT_PSU_COMMS_FAIL,
        EC_SERIAL_1_COMMS_FAIL,
        EC_NW_CONFIG_MISMATCH,
        EC_PRINTER_FAULT,
        EC_PRINTER_MISSING,
        EC_KEYPAD_FAULT,
        EC_DISPLAY_FAULT,
        EC_RTC_FAULT,
        EC_MEMORY_FAULT,
        EC_WATCHDOG_RESET,
        EC_LOOP_CARD_MISSING,
        EC_ACCEPT_TEST,
        EC_DISABLE_PTR1_DEVICES,
        EC_DISABLE_PTR2_DEVICES,
        EC_DISABLE_RLY_PT,
        EC_DISABLE_PROG_RELAY_1,
        EC_REACCEPT_TEST,
        EC_ENABLE_PTR1_DEVICES,
        EC_ENABLE_PTR2_DEVICES,
        EC_ENABLE_RLY_PT,
        EC_ENABLE_PROG_RELAY_1,
        EC_FAULT_INPUT_2_ACTIVE_EVENT,
        EC_FAULT_INPUT_2_INACTIVE_EVENT,
        EC_FIRE_TX_CH_1_ONLINE,
        EC_FIRE_TX_CH_1_OFFLINE,
        EC_FIRE_TX_CH_2_ONLINE,
        EC_FIRE_TX_CH_2_OFFLINE,
        EC_FIRE_TX_SYSTEM_DOWN,
        EC_FIRE_TX_LPD_INTERFERENCE,
        EC_FIRE_TX_SERIAL_0_TIMEOUT,
        EC_FIRE_TX_SERIAL_1_TIMEOUT,
        EC_ARE_TIMER_RESET,
        EC_ARE_INPUT_INACTIVE,
        /// <summary>
        /// Codes whose event-log location the Pluto communicator words its own way.
        /// </summary>
        HL_EV_CODE_MCP_FIRE,
        /// <summary>
        /// HL_EV_CODE_MCP_FIRE just above is 256, so from it onward the values no longer fit in one
        /// byte. This member is 257, and the HL_EV_CODE_ block ends at HL_EV_CODE_FAN_RUNNING2 =
        /// 273.
        /// </summary>
        HL_EV_CODE_MCP_SUPV,
        HL_EV_CODE_REMOTE_ACCESS,
        HL_EV_CODE_SUPERVISORY,
        HL_EV_CODE_BREAK_GLASS,
        HL_EV_CODE_MCP_BREAK_GLASS,
        HL_EV_CODE_SENSOR_OP_FIRE,
        HL_EV_CODE_SENSOR_OP_PLANT,
        HL_EV_CODE_SENSOR_OP_ALARM_SILENCE,
        HL_EV_CODE_LAST_USER_LEVEL,
        HL_EV_CODE_ONBOARD_OP1_ON,
        HL_EV_CODE_EXTRA_CONTACTS_1_ON,
        HL_EV_CODE_REMOTE_HORN_FAULT_OK,
        HL_EV_CODE_REMOTE_HORN_FAULT_FAULT,
        HL_EV_CODE_FAN_STARTED1,
        HL_EV_CODE_FAN_STARTED2,
        HL_EV_CODE_FAN_RUNNING1,
        HL_EV_CODE_FAN_RUNNING2,
        /// <summary>
        /// Codes the Pluto event list picks out for its icons and zone text.
        /// </summary>
        Fault_Aux_Switch,
        /// <summary>
        /// Fault_Aux_Switch just above is 274 and this member is 275, so
        /// Panel_Current_Logic_Zone_Event ends the named codes at 277.
        /// </summary>
        Soundersetdevicesetzone,
        Soundersetdeviceresetzone,
        Panel_Current_Logic_Zone_Event,
        /// <summary>
        /// MAX_EVENTS is 278, the number of codes before it. It differs from
        /// HistoryLogEventCode.MAX_EVENTS (169), so a bound taken from one list does not fit the
        /// other.
        /// </summary>
        MAX_EVENTS
    }

    /// <summary>
    /// Zero-based from ev_cat_FIRE_ALARM 0 to ev_cat_FAULT_RETURN 27, then System 28 and Signals
    /// 29. No member marks the count.
    /// </summary>
    public enum PlutoEventCategory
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
        ev_cat_OUTPUT_ACTIVE,
        ev_cat_SUPERVISORY,
        ev_cat_FAULT_RETURN,
        /// <summary>
        /// Categories the Pluto event list gives their own icons.
        /// </summary>
        System,
        Signals,
    }

    /// <summary>
    /// NONE is 0, so a default ProfileAction is NONE. GET_EVENT_DETAILS is 8, and the later members
    /// follow up to PLATFORM_DATE_TIME_WRITE = 12.
    /// </summary>
    public enum ProfileAction
    {
        NONE,
        LEVEL3_LOGIN,
        RECEIVE_CONFIG,
        SEND_INITIATE_CONFIG,
        SEND_CONFIG,
        SET_DATETIME,
        GETDATETIME,
        PANEL_LEVEL3_CHECK,
        GET_EVENT_DETAILS,
        /// <summary>
        /// Named by the Hydra communicator (hard-coded test profiles) and the Pluto agents.
        /// </summary>
        RECEIVE_HARDCODED_CONFIG,
        SEND_HARDCODED_CONFIG,
        DELETE,
        PLATFORM_DATE_TIME_WRITE
    }
    #endregion Enums
}
