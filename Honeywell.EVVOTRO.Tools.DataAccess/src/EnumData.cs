/*
 * Plain enumerations with fixed numeric values for weekdays, repeat modes, transaction kinds,
 * circuit identifiers, onboard input and output indexes, fire dependency types and stage values;
 * several members also carry MyDescription text alongside the number.
 */
namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    /// <summary>
    /// Sunday is 0 through Saturday 6, the same numbering as System.DayOfWeek, so a cast between
    /// the two keeps the day.
    /// </summary>
    public enum days
    {
        Sunday = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6
    }
    public enum RepeatMode
    {
        Daily,
        MontoFri,
        Custom,
        None
    }
    /// <summary>
    /// Numbering starts at 1, so Update is 2, Delete is 3 and the default value 0 names no member.
    /// </summary>
    public enum TransactionType
    {
        Save = 1,
        Update,
        Delete
    }

    /// <summary>
    /// Each loop's description is one more than its value: LOOP_1 is 0 with text "1" and LOOP_16 is
    /// 15 with "16". The named circuits follow from 16, up to ALL_LOOPS at 20.
    /// </summary>
    public enum TCircuitIDs
    {
        [MyDescription(Text = "1")]
        LOOP_1 = 0,
        [MyDescription(Text = "2")]
        LOOP_2,
        [MyDescription(Text = "3")]
        LOOP_3,
        [MyDescription(Text = "4")]
        LOOP_4,
        [MyDescription(Text = "5")]
        LOOP_5,
        [MyDescription(Text = "6")]
        LOOP_6,
        [MyDescription(Text = "7")]
        LOOP_7,
        [MyDescription(Text = "8")]
        LOOP_8,
        [MyDescription(Text = "9")]
        LOOP_9,
        [MyDescription(Text = "10")]
        LOOP_10,
        [MyDescription(Text = "11")]
        LOOP_11,
        [MyDescription(Text = "12")]
        LOOP_12,
        [MyDescription(Text = "13")]
        LOOP_13,
        [MyDescription(Text = "14")]
        LOOP_14,
        [MyDescription(Text = "15")]
        LOOP_15,
        [MyDescription(Text = "16")]
        LOOP_16,
        [MyDescription(Text = "System Circuit")]
        SYSTEM_CIRCUIT,
        [MyDescription(Text = "Peripheral Circuit")]
        PERIPHERAL_CIRCUIT,
        [MyDescription(Text = "Serial Circuit")]
        SERIAL_CIRCUIT,
        [MyDescription(Text = "Relay Circuit")]
        RELAY_CIRCUIT,
        [MyDescription(Text = "All Loops")]
        ALL_LOOPS
    }
    public enum TOnboardInputs
    {
        KEYSWITCH_INPUT = 0,
        FUNCTION_KEY_1,
        FUNCTION_KEY_2,
        MONITORED_INPUT_1,
        MONITORED_INPUT_2,
        PANEL_SILENCED,
        PANEL_EVAC,
        GEN_FAULT,
        GEN_PRE_ALARM,
        GEN_FIRE,
        DAY_ACTIVE,
        STG1_2_ACTIVE,
        VERIFICATION,
        SYSTEM_RESET,
        FIRE_TX_DISABLE,
        EXT_SYS_RELEASED,
        /// <summary>
        /// The sixteen inputs above are numbered 0 to 15, so this member is 16, the input count.
        /// </summary>
        MAX_ON_BOARD_INPUTS,
        /// <summary>
        /// Both names share 0x80, above every input index, so they cannot be told apart by value.
        /// </summary>
        DETECTION_MODE_OVERIDE = 0x80,
        FROM_OPERATOR = 0x80
    }

    public enum TOnboardOutputs
    {
        SOUNDER_1 = 0,
        SOUNDER_2,
        FAULT_RELAY,
        FIRE_RELAY,
        PROG_RELAY,
        FUNC_LED_1,
        FUNC_LED_2,
        SYS_IO_CARD_SNDR_1,
        SYS_IO_CARD_SNDR_2,
        SYS_IO_CARD_TD,
        SYS_IO_CARD_EXT_SYS,
        RELAY_IO_CARD_OUTPUT_4,
        RELAY_IO_CARD_OUTPUT_5,
        RELAY_IO_CARD_OUTPUT_6,
        RELAY_IO_CARD_OUTPUT_7,
        RELAY_IO_CARD_OUTPUT_8,
        /// <summary>
        /// Equals 16, the number of outputs listed above it.
        /// </summary>
        MAX_ON_BOARD_OUTPUTS
    }

    public enum TFireDependency
    {
        TypeC = 0,
        TypeB = 1,
        AVF = 2,
        ADF = 3
    }

    /// <summary>
    /// Values run from 0 to 3, so Monitor is 2 and Control is 3.
    /// </summary>
    public enum StageVales
    {
        Alert_Alarm = 0,
        Alarm_Alert,
        /// <summary>
        /// The panel settings page shows the stage flag as Monitor (false) or Control (true).
        /// </summary>
        Monitor,
        Control
    }
}
