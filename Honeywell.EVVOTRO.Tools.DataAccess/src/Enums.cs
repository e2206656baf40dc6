/*
 * Declares the enums shared by the data-access layer and its models. Members without explicit
 * values are numbered from 0 in declaration order, so inserting or reordering one changes every
 * later member's number; members with MyDescription text give that text through GetDescription.
 */
namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    /// <summary>
    /// Explicit values keep these numbers fixed whatever the member order.
    /// </summary>
    public enum Group
    {
        One = 0,
        Two = 1,
        OneplusTwo = 2,
        NotApplicable = 3
    }

    public enum EntityType
    {
        Job,
        Panel,
        Loop,
        Device,
        Detector,
        Module,
        Zone,
        GeneralOptions,
        Pattern,
        PatternZoneMapping,
        ProgZoneMapping,
        DetectionTimer
    }

    public enum DetectionMode
    {
        NoAction,
        Sensitivity,
        Delayed,
        Verification,
        /// <summary>
        /// As the last member it equals 4, the count of the four modes before it.
        /// </summary>
        MAX_PROGRAMMABLE_TIMER_ACTIONS,
    }

    public enum DevCategory
    {
        Sensors,
        InputModules,
        OutputModules,
        IOModules,
        /// <summary>
        /// Named by the Hydra screens: a zone monitor keeps its pattern number.
        /// </summary>
        ZoneMonitor,
    }

    /// <summary>
    /// Numbered by position, so BR9600 is 0 and BR57600 is 4; the number is not the rate.
    /// </summary>
    public enum Baudrate
    {
        BR9600,
        BR14400,
        BR19200,
        BR38400,
        BR57600
    }

    public enum DependencyENAUS
    {
        TypeC,
        TypeB,
        AVF,
        ADF
    }

    /// <summary>
    /// Fire through External_PSU_Fault carry MyDescription text; the members after them have none,
    /// so GetDescription returns string.Empty for them.
    /// </summary>
    public enum DeviceAction
    {
        [MyDescription(Text = "Fire")]
        Fire,
        [MyDescription(Text = "Plant warning")]
        PlantWarning,
        [MyDescription(Text = "No action")]
        No_Action,
        [MyDescription(Text = "Supervisory")]
        Supervisory,
        [MyDescription(Text = "Ext PSU fault")]
        External_PSU_Fault,
        /// <summary>
        /// Actions the Hydra output list and the Pluto fan groups set.
        /// </summary>
        Pre_Evac,
        Evac,
        FanControl,
        FanStatus,
    }

    /// <summary>
    /// Holds the same four groups as the first four DevCategory members under underscored names;
    /// the two are separate types and need an explicit conversion.
    /// </summary>
    public enum DeviceCategory
    {
        Sensors,
        Input_Modules,
        Output_Modules,
        IO_Modules,
    }

    /// <summary>
    /// UNASSIGNED is 0, the value an unset DeviceType field holds.
    /// </summary>
    public enum DeviceType
    {
        [MyDescription(Text = " ")]
        UNASSIGNED,
        [MyDescription(Text = "Optical Smoke")]
        Optical_Smoke,
        [MyDescription(Text = "Heat Sensor")]
        Heat_Sensor,
        [MyDescription(Text = "Multi Sensor")]
        Multi_Sensor,
        [MyDescription(Text = "Sounder")]
        Sounder,
        [MyDescription(Text = "CTRL")]
        CTRL,
        [MyDescription(Text = "Relay")]
        Relay,
        [MyDescription(Text = "CallPoint")]
        CallPoint,
        [MyDescription(Text = "Zone Monitor")]
        ZoneMonitor,
        [MyDescription(Text = "MON")]
        MON,
        [MyDescription(Text = "Ionisation Smoke")]
        ION_Smoke_Sensor,
        [MyDescription(Text = "Beam Sensor")]
        Beam_Sensor,
        [MyDescription(Text = "Duct Sensor")]
        Duct_Sensor,
    }

    /// <summary>
    /// Sunday to Saturday use the numbers 0 to 6 that System.DayOfWeek uses, so a cast between them
    /// keeps the day; None = 7 has no match there.
    /// </summary>
    public enum DaysofWeek
    {
        Sunday = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        None = 7,
    }

    public enum ApplicationType
    {
        MobileApp,
        Tools
    }

    public enum DateFormatType
    {
        DDMMYYYY,
        MMDDYYYY
    }

    /// <summary>
    /// Numbered by position, from ev_cat_FIRE_ALARM = 0 to ev_cat_OUTPUT_ACTIVE = 25, with
    /// ev_cat_ALL_CLEAR at 23.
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
        /// <summary>
        /// This Category should be used to send an event for System Tests
        /// </summary>
        ev_cat_SYSTEM_TEST,
        /// <summary>
        /// This category should used to send an event for Output modules which are currently active in Running State Event Log
        /// </summary>
        ev_cat_OUTPUT_ACTIVE

    }

    /// <summary>
    /// Explicit values, with None as 0 and so the default.
    /// </summary>
    public enum FireTx
    {
        None = 0,
        OnboardRelay = 1,
        SysIOCardOP = 2
    }

    /// <summary>
    /// None comes last, so it is 4, and an unset value reads as StartFan.
    /// </summary>
    public enum FanOperationInAlaram
    {
        [MyDescription(Text = "Start Fan")]
        StartFan,
        [MyDescription(Text = "Stop Fan")]
        StopFan,
        /// <summary>
        /// The fan operation page's choices, and None for a group with no fan control.
        /// </summary>
        [MyDescription(Text = "All Operation")]
        AllOper,
        [MyDescription(Text = "Fan Number Operation")]
        FanNumOper,
        [MyDescription(Text = "None")]
        None
    }

    /// <summary>
    /// None is 0, so an unset FanFunction reads as None.
    /// </summary>
    public enum FanFunction
    {
        [MyDescription(Text = "None")]
        None,
        [MyDescription(Text = "Fan Control")]
        FanControl,
        [MyDescription(Text = "Custom Options")]
        CustomOptions
    }

    public enum FanCBEZone
    {
        [MyDescription(Text = "Programmable Zones")]
        ProgrammableZones,
        [MyDescription(Text = "Logic Zone")]
        LogicZone
    }

}
