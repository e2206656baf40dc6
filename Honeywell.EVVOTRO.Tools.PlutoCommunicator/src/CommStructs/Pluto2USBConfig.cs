using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    /// <summary>
    /// Structure holding the parameters about date.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TDate
    {
        /// <summary>
        /// Pack = 1 keeps the layout at a fixed 4 bytes, a 2-byte year followed by a month byte and
        /// a day byte, with no padding. This must match the panel's byte layout.
        /// </summary>
        public ushort year;
        public Byte month;
        public Byte day;
    }

    /// <summary>
    /// Date format enum.
    /// </summary>
    public enum TDateFormat
    {
        date_DD_MM_YYYY,
        date_MM_DD_YYYY,
    }

    /// <summary>
    /// Structure to hold the calculated checksum values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StrCalChecksum
    {
        /// <summary>
        /// The layout is 13 packed ushorts, 26 bytes in all. The field order follows the wire
        /// format, so do not reorder the fields.
        /// </summary>
        public ushort u16OptionsCksm;
        public ushort u16UserCksm;
        public ushort u16CbeCksm;
        public ushort u16ProductionCksm;
        public ushort u16BitmapCksm;
        public ushort u16PanelNWCfgCksm;
        public ushort u16RemotePanelNWCfgCksm;
        /// <summary>
        /// There is one checksum per loop, four in total, which matches CommConstants.MAX_LOOPS.
        /// </summary>
        public ushort u16loop1_deviceCksm;
        public ushort u16loop2_deviceCksm;
        public ushort u16loop3_deviceCksm;
        public ushort u16loop4_deviceCksm;
        public ushort u16LogicEventCksm;
        public ushort u16Type_B_Cksm;
    }

    /// <summary>
    /// Enum for loop devices.
    /// </summary>
    public enum TLoopDeviceTypes
    {
        /// <summary>
        /// No device
        /// </summary>
        dev_type_NONE,
        /// <summary>
        /// Temperature device
        /// </summary>
        dev_type_TMP,
        /// <summary>
        /// Optical device
        /// </summary>
        dev_type_OPT,
        /// <summary>
        /// Ionization device
        /// </summary>
        dev_type_ION,
        /// <summary>
        /// Multi-sensor point device
        /// </summary>
        dev_type_MCP,
        /// <summary>
        /// Auxillary device
        /// </summary>
        dev_type_AUX,
        /// <summary>
        /// Monitor device
        /// </summary>
        dev_type_MON,
        /// <summary>
        /// Sounder device
        /// </summary>
        dev_type_SND,
        /// <summary>
        /// Relay device
        /// </summary>
        dev_type_RLY,
        /// <summary>
        /// Controller device
        /// </summary>
        dev_type_CTL,
        /// <summary>
        /// Zone net multicriteria device
        /// </summary>
        dev_type_ZMX,
        /// <summary>
        /// Multiple addressable device
        /// </summary>
        dev_type_MLT,
        /// <summary>
        /// Addressable vesda sensor device
        /// </summary>
        dev_type_AVS,
        /// <summary>
        /// Addrssable vesda relay input device
        /// </summary>
        dev_type_AVR,
        /// <summary>
        /// Multicriteria manual call point
        /// </summary>
        dev_type_ESM,
        /// <summary>
        /// Electronic sensing module
        /// </summary>
        dev_type_EST,
        /// <summary>
        /// Darkened manual call point
        /// </summary>
        dev_type_DKM,
        /// <summary>
        /// Laser beam device
        /// </summary>
        dev_type_LSR,
        /// <summary>
        /// Xenon led sounder beacon
        /// </summary>
        dev_type_IO,
        /// <summary>
        /// Carbon monoxide device
        /// </summary>
        dev_type_CO,
        /// <summary>
        /// FLM 420 module device
        /// </summary>
        dev_type_FLM,
        /// <summary>
        /// Multicriteria multi-sinal point device
        /// </summary>
        dev_type_MMH,
        /// <summary>
        /// MMH2 device
        /// </summary>
        dev_type_FST,
        /// <summary>
        /// Quantity of device types.
        /// </summary>
        QTY_OF_DEVICE_TYPES
    }

    /// <summary>
    /// Enum to hold the event input details.
    /// </summary>
    public enum TEventInputCategory
    {
        /// <summary>
        /// Pertains to zone
        /// </summary>
        ZONAL_IP = 0,
        /// <summary>
        /// Pertains to sensor loop device
        /// </summary>
        LOOP_DEVICE_IP = 1,
        /// <summary>
        /// Pertains to logic zone
        /// </summary>
        LOGIC_ZONE_IP = 2,
    }


    /// <summary>
    /// Structure to hold the programmable timer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TProgrammableTimer
    {
        /// <summary>
        /// The sequential packed layout means the order start, finish, action is the serialized
        /// order.
        /// </summary>
        public TProgrammableTimeDay start;
        public TProgrammableTimeDay finish;

        public TProgrammableTimerAction action;
    }

    /// <summary>
    /// Programmable timer action enum.
    /// </summary>
    public enum TProgrammableTimerAction
    {
        noaction,
        sensitivity,
        delayed,
        verification,
        /// <summary>
        /// This is a count sentinel and not a real action. Add new actions above it.
        /// </summary>
        MAX_PROGRAMMABLE_TIMER_ACTIONS,
    }

    /// <summary>
    /// Structure to hold the Input settings detail.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TOnboardInputSettings
    {
        /// <summary>
        /// These are packed fields, so their order follows the serialized record.
        /// </summary>
        public byte zone;
        public byte zone_ref;
        public TInputSpecifics details;
    }

    /// <summary>
    /// List of all the head manufacturers.
    /// </summary>
    public enum THeadMfrs
    {
        MIAS,
        HONEYWELL,
        SYSTEM_SENSOR,
        APOLLO,
        HOCHIKI,
        TEMP_NITTAN,
        MIAS_UL,
        /// <summary>
        /// This is a count sentinel. New manufacturers go above it, or the count will shift.
        /// </summary>
        MAX_MFRS_PROTOCOLS
    }

    /// <summary>
    /// Actions.
    /// </summary>
    public enum TInputAction
    {
        /// <summary>
        /// The values are implicit and start at 0, so inserting a member renumbers everything after
        /// it and breaks the stored values.
        /// </summary>
        no_action,
        fire_action,
        bomb_action,
        fault_action,
        security_action,
        plant_action,
        silence_action,
        reset_action,
        evac_action,
        transparent_action,
        remote_access_action,
        class_change_action,
        det_mode_action,
        ext_psu_fault_action,
        disable_isol_grp,
        all_clear_action,
        system_test_action,
        red_ring_fault_action,
        disable_fire_transmission,
        disable_all_relay,
        fire_transmission_return,
        fire_transmission_fault,
        supervisory_action,
        /// <summary>
        /// This is a count sentinel and not a real action.
        /// </summary>
        max_actions
    }

    /// <summary>
    /// Enum of all the output actions.
    /// </summary>
    public enum TPatternOutputActions
    {
        /// <summary>
        /// The values run from 0 to 9 in declaration order, so do not insert members in the middle.
        /// </summary>
        zone_o_p_TURN_ON = 0,
        zone_o_p_DELAYED_ON,
        zone_o_p_COINCIDENCE,
        zone_o_p_PULSE,
        zone_o_p_TURN_OFF,
        zone_o_p_PULSE_TO_ON,
        zone_o_p_SINGLE_PULSE,
        zone_o_p_COINCIDENCE_X3,
        zone_o_p_TURN_ON_W_TEST,
        zone_o_p_TURN_OFF_W_TEST
    }


    /// <summary>
    /// Pulse ratio enum
    /// </summary>
    public enum TPulseRatio
    {
        /// <summary>
        /// The values are explicit because they are stored as raw numbers.
        /// </summary>
        pulse_1_1 = 0,
        pulse_4_1 = 1,
    }

    /// <summary>
    /// Defines the commissioning profile actions.
    /// </summary>
    public enum PlutoProfileAction
    {
        /// <summary>
        /// These are explicit codes, so keep the existing numbers when adding actions.
        /// </summary>
        NONE = 0,
        RECEIVE_CONFIG = 1,
        SEND_CONFIG = 2,
        SET_DATETIME = 3,
        GETDATETIME = 4,
    }
}
