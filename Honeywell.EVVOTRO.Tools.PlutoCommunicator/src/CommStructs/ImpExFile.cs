/*
 * Describes the byte layout of a configuration file and of event log records. ImpExFile and
 * gConfigFile are fixed-layout structs whose array fields carry ByValArray sizes, and their int
 * constructors allocate every array at that size. FileExporter puts a header and a configuration
 * together and has CommConverter turn them into bytes. ImpExFileHeader and EventsStruct are read
 * with Parse instead: it decodes one record at a byte index and moves the index past it, so
 * records can be read one after another from the same buffer.
 */
using System;
using System.Runtime.InteropServices;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    /// <summary>
    /// A Pluto configuration file: the header, then the configuration. CommConverter copies it
    /// to and from bytes by this layout (sequential, packed, little-endian), and the panel keeps
    /// the file as it was sent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ImpExFile
    {
        /// <summary>
        /// Comes first in the byte image, so the configuration starts at byte ImpExFileHeader.SIZE,
        /// i.e. 35.
        /// </summary>
        public ImpExFileHeader header;
        public gConfigFile config;

        /// <summary>
        /// The argument only selects the constructor that allocates every array.
        /// </summary>
        public ImpExFile(int i)
        {
            // Both parts use their allocating constructors; a plain new ImpExFile() would leave
            // every array null.
            header = new ImpExFileHeader(i);
            config = new gConfigFile(i);
        }
    }

    /// <summary>
    /// The 35-byte file header; an event log file is this header followed by 13-byte
    /// EventsStruct records, log10k_head being the next record the panel writes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ImpExFileHeader : IStructParser
    {
        /// <summary>
        /// The eight bytes of named fields plus 27 spare bytes make up the 35.
        /// </summary>
        public const int SIZE = 35;

        public ushort panel_type;
        public byte loop_type;
        public byte no_of_loops;
        public ushort log10k_head;
        public ushort log10k_qty;
        /// <summary>
        /// SIZE - 8 keeps the header at SIZE bytes, and Parse copies exactly spare.Length bytes
        /// into it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SIZE - 8)]
        public byte[] spare;

        public ImpExFileHeader(int i)
        {
            panel_type = 0;
            loop_type = 0;
            no_of_loops = 0;
            log10k_head = 0;
            log10k_qty = 0;
            spare = new byte[SIZE - 8];
        }

        /// <summary>
        /// Reads SIZE bytes of data starting at i and leaves i just past them. spare must already
        /// be allocated, as the int constructor does, because Array.Copy writes into the existing
        /// array. Fewer than 35 remaining bytes make it throw.
        /// </summary>
        public void Parse(byte[] data, ref int i)
        {
            // Multi-byte values go through BitConverter, which reads in the machine's byte order;
            // on a little-endian device, bytes 34 12 give 0x1234.
            panel_type = BitConverter.ToUInt16(data, i);
            loop_type = data[i + 2];
            no_of_loops = data[i + 3];
            log10k_head = BitConverter.ToUInt16(data, i + 4);
            log10k_qty = BitConverter.ToUInt16(data, i + 6);
            Array.Copy(data, i + 8, spare, 0, spare.Length);
            i += SIZE;
        }
    }

    /// <summary>
    /// One 13-byte event log record: code (2 bytes), panel, three bytes of bit fields (valid in
    /// bit 0, circuit in bits 1-5, address in bits 6-13, sub address output in bits 14-15, sub
    /// address in bits 16-19, spare in bit 20, isolation group in bits 21-23), zone, zone ref,
    /// device type and the time in seconds since 1970 (4 bytes).
    /// </summary>
    public struct EventsStruct : IStructParser, IBitField
    {
        /// <summary>
        /// 2 + 1 + 3 + 1 + 1 + 1 + 4 = 13 bytes per record.
        /// </summary>
        public const int SIZE = 13;

        public ushort code;
        public byte panel;
        /// <summary>
        /// BitFieldInfo gives the first bit and the width within the three bit-field bytes; the
        /// widths 1 + 5 + 8 + 2 + 4 + 1 + 3 fill all 24 bits.
        /// </summary>
        [BitFieldInfo(0, 1)] public byte valid_Item0 { get; set; }
        [BitFieldInfo(1, 5)] public byte circuit_Item1 { get; set; }
        [BitFieldInfo(6, 8)] public byte address_Item2 { get; set; }
        [BitFieldInfo(14, 2)] public byte Sub_Addr_Output_item3 { get; set; }
        [BitFieldInfo(16, 4)] public byte Sub_Addrs_item4 { get; set; }
        [BitFieldInfo(20, 1)] public byte spare_item5 { get; set; }
        [BitFieldInfo(21, 3)] public byte InpAct_Iso_Grp_No_item6 { get; set; }
        public byte Zone;
        public byte Zone_ref;
        public byte Device_Type;
        public uint time_date;

        public void Parse(byte[] data, ref int i)
        {
            // Replaces the whole struct with one built from bytes 3-5, read as a 24-bit
            // little-endian value, so it has to run before the plain fields are set. E.g. bytes 43
            // 02 00 give 0x000243. By the BitFieldInfo positions that is valid 1, circuit (0x243
            // >> 1) & 0x1F = 1 and address (0x243 >> 6) & 0xFF = 9.
            this = BitFieldExtensions.CreateBitField<EventsStruct>((ulong)(data[i + 3] | (data[i + 4] << 8) | (data[i + 5] << 16)));
            code = BitConverter.ToUInt16(data, i);
            panel = data[i + 2];
            Zone = data[i + 6];
            Zone_ref = data[i + 7];
            Device_Type = data[i + 8];
            time_date = BitConverter.ToUInt32(data, i + 9);
            // Moves i to the next record, so a log that follows the 35-byte header is read by
            // calling Parse repeatedly from i = 35.
            i += SIZE;
        }
    }

    /// <summary>
    /// Marks a struct whose properties carry BitFieldInfo.
    /// </summary>
    public interface IBitField
    {
    }

    /// <summary>
    /// The panel configuration. Array sizes follow CommConstants and the offsets the agents use:
    /// texts are 21-byte slots with slot 0 unused, devices are indexed (loop - 1) * 200 + address,
    /// patterns by their number (801 and up for onboard and relay outputs).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct gConfigFile
    {
        public TGeneralOptions gcfg_options;
        /// <summary>
        /// One entry per device slot across all loops; with 200 devices per loop, loop 2 address 5
        /// is index 205.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_LOOPS * CommConstants.MAX_DEVICES_PER_LOOP)]
        public TDeviceConfig[] gsensor_config;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_CBE_RULES)]
        public TCbeRule[] gcfg_cbe;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_LOOPS * CommConstants.MAX_DEVICES_PER_LOOP)]
        public byte[] CauseEffectEvent;
        /// <summary>
        /// Device texts in the same order as gsensor_config, one slot each; the text for device
        /// index 205 starts at byte 205 × 21 = 4305.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_LOOPS * CommConstants.MAX_DEVICES_PER_LOOP * CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH)]
        public byte[] Devicetext232;
        /// <summary>
        /// Holds one extra slot so zone numbers index directly; zone 3's text starts at byte 3 × 21
        /// = 63.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (CommConstants.MAX_POSSIBLE_ZONES + 1) * CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH)]
        public byte[] Zonetext232;
        /// <summary>
        /// Sized at one bit per zone.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_POSSIBLE_ZONES / 8)]
        public byte[] gAvailableZones;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_POSSIBLE_ZONES / 8)]
        public byte[] gTypeB;
        /// <summary>
        /// Indexed by zone number, hence the extra entry.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_POSSIBLE_ZONES + 1)]
        public byte[] gDependency_EN_AUS;
        /// <summary>
        /// A one-element array instead of a plain ushort; the layout is the same two bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public ushort[] gu16AdfSetTimer;
        public TDeviceText gDeviceText;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public TFAN_Config[] FAN_Config;
        /// <summary>
        /// Logic rules and their texts both have Max_Logic_Zones + 1 slots, so both can be indexed
        /// by the same logic zone number.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.Max_Logic_Zones + 1)]
        public Event_Logic_Rule[] Ev_Logic_Rules;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (CommConstants.Max_Logic_Zones + 1) * CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH)]
        public byte[] Ev_Logic_Rule_Text;

        /// <summary>
        /// Gives every array its declared length, including the arrays nested in rule structs,
        /// which a default struct leaves null.
        /// </summary>
        public gConfigFile(int i)
        {
            gcfg_options = new TGeneralOptions(i);
            gsensor_config = new TDeviceConfig[CommConstants.MAX_LOOPS * CommConstants.MAX_DEVICES_PER_LOOP];
            gcfg_cbe = new TCbeRule[CommConstants.MAX_CBE_RULES];
            // clear() runs on each array element in place; called on a copy of the element, the
            // new zone array would be lost.
            for (int n = 0; n < gcfg_cbe.Length; n++)
            {
                gcfg_cbe[n].clear();
            }
            CauseEffectEvent = new byte[CommConstants.MAX_LOOPS * CommConstants.MAX_DEVICES_PER_LOOP];
            Devicetext232 = new byte[CommConstants.MAX_LOOPS * CommConstants.MAX_DEVICES_PER_LOOP * CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH];
            Zonetext232 = new byte[(CommConstants.MAX_POSSIBLE_ZONES + 1) * CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH];
            gAvailableZones = new byte[CommConstants.MAX_POSSIBLE_ZONES / 8];
            gTypeB = new byte[CommConstants.MAX_POSSIBLE_ZONES / 8];
            gDependency_EN_AUS = new byte[CommConstants.MAX_POSSIBLE_ZONES + 1];
            gu16AdfSetTimer = new ushort[1];
            gDeviceText = new TDeviceText { description = new byte[CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH] };
            FAN_Config = new TFAN_Config[4];
            Ev_Logic_Rules = new Event_Logic_Rule[CommConstants.Max_Logic_Zones + 1];
            // Only EventInputRule needs allocating; the three byte fields default to 0.
            for (int n = 0; n < Ev_Logic_Rules.Length; n++)
            {
                Ev_Logic_Rules[n].EventInputRule = new EventLogicInput[CommConstants.Max_Logic_Zone_Inputs];
            }
            Ev_Logic_Rule_Text = new byte[(CommConstants.Max_Logic_Zones + 1) * CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH];
        }
    }

    /// <summary>
    /// General options of the configuration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TGeneralOptions
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.PROJECT_NO_LENGTH)]
        public byte[] Project_Number;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.PANEL_NAME_LENGTH)]
        public byte[] Project_Location;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH)]
        public byte[] phone;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH)]
        public byte[] site_name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.SERVICE_NAME_LENGTH)]
        public byte[] Service_Company_Name;
        public TDateFormat date_format;
        public TDate service_date;
        public LoopDriverProtocol loop_protocol;
        public byte loops_in_use;
        public byte inhibit_timeout;
        public byte Polls_for_fault_report;
        public byte blinking;
        public byte qty_of_repeaters;
        public byte AuxillaryBatteryMonitor;
        public byte language;
        public byte access_level_timeout;
        public byte auto_hightest_time;
        public byte bPrinterEnabled;
        public byte sounder_disable_option;
        public byte auto_resound_on_new_alarm;
        public byte Onboard_masterbox_interface;
        public byte control_keys_require_level_2;
        public byte Relay_IO_Card_Fitted;
        public byte Integration_Mode;
        /// <summary>
        /// Sized by the numeric value of the MAX_ON_BOARD_INPUTS member, like on_board_outputs by
        /// its MAX member.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)TOnboardInputs.MAX_ON_BOARD_INPUTS)]
        public TOnboardInputSettings[] on_board_inputs;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)TOnboardOutputs.MAX_ON_BOARD_OUTPUTS)]
        public TOnboardOutputSettings[] on_board_outputs;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_PROGRAMMABLE_TIMERS)]
        public TProgrammableTimer[] programmable_timers;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public ushort[] stage1_2_times;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public ushort[] verify_times;

        public TGeneralOptions(int i)
        {
            // Sets every field to zero or null first, which meets the rule that a struct
            // constructor assigns all fields, so only the arrays need setting below.
            this = default(TGeneralOptions);
            Project_Number = new byte[CommConstants.PROJECT_NO_LENGTH];
            Project_Location = new byte[CommConstants.PANEL_NAME_LENGTH];
            phone = new byte[CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH];
            site_name = new byte[CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH];
            Service_Company_Name = new byte[CommConstants.SERVICE_NAME_LENGTH];
            on_board_inputs = new TOnboardInputSettings[(int)TOnboardInputs.MAX_ON_BOARD_INPUTS];
            on_board_outputs = new TOnboardOutputSettings[(int)TOnboardOutputs.MAX_ON_BOARD_OUTPUTS];
            programmable_timers = new TProgrammableTimer[CommConstants.MAX_PROGRAMMABLE_TIMERS];
            stage1_2_times = new ushort[2];
            verify_times = new ushort[2];
        }
    }

    /// <summary>
    /// An onboard or relay card output: its cause and effect pattern and its options.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TOnboardOutputSettings
    {
        public ushort pattern;
        /// <summary>
        /// Each option takes a whole byte in this layout, which makes 7 bytes for the struct in
        /// all.
        /// </summary>
        public byte pulse_Item0;
        public byte silence_Item1;
        public byte evacuate_item2;
        public byte fireTrip_Item3;
        public byte event_no;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TInputSpecifics
    {
        public TInputAction action_Item0;
        public byte latching_item2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TProgrammableTimeDay
    {
    }

    /// <summary>
    /// One loop device: its type, zone and input or output details.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TDeviceConfig
    {
        /// <summary>
        /// The enum takes the size of its underlying type, so changing that type shifts every
        /// following byte of the device array.
        /// </summary>
        public TLoopDeviceTypes type_code;
        public byte zone;
        public TDeviceDetails details;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TDeviceDetails
    {
        public TInputAction action;
        /// <summary>
        /// Marshalled as one byte; without U1, a bool field takes four bytes in a marshalled
        /// layout.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool Latching;
        public TDeviceSpecifics device;
        public TOutputSpecifics output;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TDeviceSpecifics
    {
        public TAnalogSpecifics analog;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TAnalogSpecifics
    {
        public TThresholds threshold;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TThresholds
    {
        public byte day_mode_alarm;
        public byte day_mode_prealarm;
        public byte full_alarm;
        public byte full_prealarm;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TOutputSpecifics
    {
        /// <summary>
        /// A 2-byte pattern number, seven option bytes and the event number make 10 bytes.
        /// </summary>
        public ushort pattern_number;
        public byte Silence_Item0;
        public byte Evacuate_Item1;
        public byte Pulse_Item2;
        public byte Sounder_item3;
        public byte Monitored_item4;
        public byte ADF_item5;
        public byte FireTrip_item6;
        public byte event_no;
    }

    /// <summary>
    /// A cause and effect pattern: its delay and the action per zone (index = zone number).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCbeRule
    {
        public ushort delay;
        /// <summary>
        /// MAX_ZONES_PER_RULE + 1 entries, so the highest zone number is itself a valid index.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.MAX_ZONES_PER_RULE + 1)]
        public TZoneOutputActions[] zone;

        /// <summary>
        /// Allocates a new zone array on each call and drops the old one; the gConfigFile
        /// constructor calls it on every rule.
        /// </summary>
        public void clear()
        {
            delay = 0;
            zone = new TZoneOutputActions[CommConstants.MAX_ZONES_PER_RULE + 1];
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TZoneOutputActions
    {
        public byte fire_zone_Item0;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TDeviceText
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.DEVICE_OR_ZONE_TEXT_LENGTH)]
        public byte[] description;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TFAN_Config
    {
        public ushort DuctDetectrorZone;
        public byte StartStopCBE;
    }

    /// <summary>
    /// A logic zone: up to four inputs, how they combine and whether the result is inverted.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Event_Logic_Rule
    {
        public byte Not_Ev_Result;
        public byte Ev_Operator;
        public byte EventInputCtrl;
        /// <summary>
        /// Max_Logic_Zone_Inputs slots, which the gConfigFile constructor allocates for every rule.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = CommConstants.Max_Logic_Zone_Inputs)]
        public EventLogicInput[] EventInputRule;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EventLogicInput
    {
        public byte Event_IP_Category;
        public byte LoopNo;
        public byte DeviceAddr;
        public byte Event_Logic_Number;
        public byte ZoneNo;
    }

    /// <summary>
    /// Writes a configuration file in the layout CommConverter reads back.
    /// </summary>
    public class FileExporter
    {
        /// <summary>
        /// The header goes first in the image, ahead of the configuration, as in ImpExFile.
        /// </summary>
        public byte[] ExportConfigurationToByteArray(gConfigFile config, ImpExFileHeader header)
        {
            return new CommConverter().ConvertImpexFileToByteArray(new ImpExFile { header = header, config = config });
        }
    }
}
