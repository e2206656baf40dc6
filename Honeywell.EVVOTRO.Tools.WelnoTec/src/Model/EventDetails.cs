/*
 * Decodes a fourteen-byte event record from a panel buffer into timestamp, event code, loop,
 * address and zone fields. It resolves a localised display string from the event code's enum name
 * and assigns one of the ev_cat_ categories. The byte constructor reads the caller's buffer at a
 * shared ref index and leaves that index just past the record, so records can be read back to
 * back. The category switch groups the ev_ codes and sends any unlisted code to
 * ev_cat_FAULT_INPUT.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Resource;
using System;
using System.Collections;
using System.Resources;
using System.Text;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;


namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Holds one decoded log event. Every decoded field has a private setter, so outside code can
    /// assign only PanelID and AppVersion.
    /// </summary>
    public class EventDetails : BaseDataModel
    {

        /// <summary>
        /// Not read from the record bytes; it stays 0 unless the caller assigns it.
        /// </summary>
        public int PanelID { set; get; }
        public int Day { private set; get; }
        public int Month { private set; get; }
        public int Year { private set; get; }
        public int Hours { private set; get; }
        public int Minutes { private set; get; }
        public int Second { private set; get; }
        /// <summary>
        /// Cast straight from one record byte, so it may hold a value with no named member.
        /// </summary>
        public HistoryLogEventCode EventCode { private set; get; }
        /// <summary>
        /// Holds only the loop part of the packed eighth byte; the high bits of that byte feed the
        /// three flags below.
        /// </summary>
        public int LoopNo { private set; get; }
        public int Address { private set; get; }
        public int SubAddress { private set; get; }
        public int ZoneNo { private set; get; }
        public int ZoneRefNo { private set; get; }
        public int GroupNo { private set; get; }
        public int Node { private set; get; }
        public bool GroupNoInValid { private set; get; }
        public bool Peripheral { private set; get; }
        public bool ZoneNoInvalid { private set; get; }
        /// <summary>
        /// Null when the resource set has no entry named after the event code.
        /// </summary>
        public string EventString { private set; get; }
        public EventCategory EventCategroy { private set; get; }
        /// <summary>
        /// Like PanelID, this is not part of the record and is left for the caller to set.
        /// </summary>
        public int AppVersion { set; get; }

        /// <summary>
        /// Leaves every field at its default, with EventString null and EventCategroy at the enum's
        /// zero value.
        /// </summary>
        public EventDetails() { }
        /// <summary>
        /// Reads day, month, year offset, hour, minute, second, event code, loop/flags, address,
        /// subaddress, zone, zone reference, group and node, in that order, one byte each. It
        /// advances i by fourteen. With fewer than fourteen bytes left from i, the read throws
        /// IndexOutOfRangeException partway, with i already moved.
        /// </summary>
        public EventDetails(byte[] byteData, ref int i)
        {
            Day = System.Convert.ToInt32(byteData[i++]);
            Month = System.Convert.ToInt32(byteData[i++]);
            // The year is stored as an offset from 2000, so a byte of 7 becomes 2007, and the
            // range is 2000 to 2255.
            Year = 2000 + System.Convert.ToInt32(byteData[i++]);
            Hours = System.Convert.ToInt32(byteData[i++]);
            Minutes = System.Convert.ToInt32(byteData[i++]);
            Second = (System.Convert.ToInt32(byteData[i++]));
            // An undefined byte value still casts. Its ToString is then a digit string, which is
            // used as the resource key, and the category falls to the switch default.
            EventCode = (HistoryLogEventCode)System.Convert.ToInt32(byteData[i++]);
            GetEventString(EventCode); //The EventCodes are mapped with the relevant Strings, in the Resource files (For multiple language support)
            // The string and category use only EventCode and consume no bytes, so they need the
            // code assigned first but do not affect the index.
            GetEventCategory(EventCode);
            GetLoopNo(byteData[i++]);
            Address = System.Convert.ToInt32(byteData[i++]);
            SubAddress = System.Convert.ToInt32(byteData[i++]);
            ZoneNo = System.Convert.ToInt32(byteData[i++]);
            ZoneRefNo = System.Convert.ToInt32(byteData[i++]);
            GroupNo = System.Convert.ToInt32(byteData[i++]);
            // After this final read i points at the first byte of the next record.
            Node = System.Convert.ToInt32(byteData[i++]);
        }

        /// <summary>
        /// The resource key is the enum member's name, e.g. "ev_FIRE_ALARM".
        /// </summary>
        private void GetEventString(HistoryLogEventCode eventcode)
        {
            // A new ResourceManager is created per record; GetString(name) uses the current UI
            // culture.
            var resourceString = new ResourceManager(typeof(ResEventLog));
            // GetString returns null when no resource with that name exists.
            EventString = resourceString.GetString(eventcode.ToString());
        }

        /// <summary>
        /// The grouping lives only in these case labels, so a new ev_ code needs a label here or it
        /// takes the default category.
        /// </summary>
        private void GetEventCategory(HistoryLogEventCode eventcode)
        {
            switch (eventcode)
            {
                // A fire alarm and its return share ev_cat_FIRE_ALARM, so the category alone does
                // not say whether the alarm started or cleared.
                case HistoryLogEventCode.ev_FIRE_ALARM:
                case HistoryLogEventCode.ev_RETURN_FROM_FIRE_ALARM:
                    EventCategroy = EventCategory.ev_cat_FIRE_ALARM; break;
                case HistoryLogEventCode.ev_PRE_ALARM:
                    EventCategroy = EventCategory.ev_cat_PRE_ALARM; break;
                // Device, loop, power, memory, network, system I/O and licence codes map to
                // ev_cat_FAULT. This includes the return codes for external PSU faults and
                // redundant ring failures.
                case HistoryLogEventCode.ev_NO_REPLY_FROM_DEVICE:
                case HistoryLogEventCode.ev_DEVICE_ADDED:
                case HistoryLogEventCode.ev_DOUBLE_ADDRESS:
                case HistoryLogEventCode.ev_DEVICE_TYPE_CHANGED:
                case HistoryLogEventCode.ev_BAD_REPLY_FROM_DEVICE:
                case HistoryLogEventCode.ev_INPUT_OPEN_CIRCUIT:
                case HistoryLogEventCode.ev_INPUT_SHORT_CIRCUIT:
                case HistoryLogEventCode.ev_OUTPUT_OPEN_CIRCUIT:
                case HistoryLogEventCode.ev_OUTPUT_SHORT_CIRCUIT:
                case HistoryLogEventCode.ev_LOOP_OPEN_CIRCUIT:
                case HistoryLogEventCode.ev_LOOP_SHORT_CIRCUIT:
                case HistoryLogEventCode.ev_LOOP_PARTIAL_SHORT:
                case HistoryLogEventCode.ev_CPU_FAULT:
                case HistoryLogEventCode.ev_LOST_MAINS_SUPPLY:
                case HistoryLogEventCode.ev_MAINS_BROWNOUT:
                case HistoryLogEventCode.ev_EARTH_FAULT:
                case HistoryLogEventCode.ev_BATTERY_CHARGER_LOW:
                case HistoryLogEventCode.ev_BATTERY_LOW:
                case HistoryLogEventCode.ev_BATTERY_MISSING:
                case HistoryLogEventCode.ev_BATTERY_DEEP_DISCHARGE:
                case HistoryLogEventCode.ev_LOOP_DRIVER_BAD_REPLY:
                case HistoryLogEventCode.ev_PROGRAM_MEMORY_FAILED:
                case HistoryLogEventCode.ev_CONFIG_MEMORY_FAILED:
                case HistoryLogEventCode.ev_DEVICE_MAINTENANCE:
                case HistoryLogEventCode.ev_DEVICE_LEVEL_FAULT:
                case HistoryLogEventCode.ev_AUTO_HIGH_TEST_FAILURE:
                case HistoryLogEventCode.ev_AUX_SUPPLY_FAULT:
                case HistoryLogEventCode.ev_ES_SYSTEM_FAULT:
                case HistoryLogEventCode.ev_DEVICE_FAILED_INITIALISATION:
                case HistoryLogEventCode.ev_DEVICE_INTERNAL_FAULT:
                case HistoryLogEventCode.ev_DEVICE_CONTAMINATED:
                case HistoryLogEventCode.ev_DEVICE_FAILED_CALIBRATION:
                case HistoryLogEventCode.ev_EXT_PSU_FAULT:
                case HistoryLogEventCode.ev_RETURN_FROM_EXT_PSU_FAULT:
                case HistoryLogEventCode.ev_MEM_LOCK_OPEN:
                case HistoryLogEventCode.ev_DEVICE_NOT_SUPPORTED:
                case HistoryLogEventCode.ev_DEVICE_INPUT_WIRING_FAULT:
                case HistoryLogEventCode.ev_BATTERY_WIRING_FAULT:
                case HistoryLogEventCode.ev_PD_READ_FAULT:
                case HistoryLogEventCode.ev_AUX_SUPPLY_DISCONNECT:
                case HistoryLogEventCode.ev_ZEC_ABSENSE_FAULT:
                case HistoryLogEventCode.ev_PSU_MODULE_FAULT:
                case HistoryLogEventCode.ev_POWER_FAULT_ID2NET_BOOSTER_N:
                case HistoryLogEventCode.ev_BACKUP_FIRE_LINE_ACTIVATED:
                case HistoryLogEventCode.ev_ID2NET_PRIMARY_CPU_FAULT:
                case HistoryLogEventCode.ev_ID2NET_SECONDARY_CPU_FAULT:
                case HistoryLogEventCode.ev_ID2NET__CHANNEL_1_LINK_FAULT:
                case HistoryLogEventCode.ev_ID2NET__CHANNEL_2_LINK_FAULT:
                case HistoryLogEventCode.ev_COMMS_FAIL:
                case HistoryLogEventCode.ev_ID2NET__NETWORK_RUNTIME_FAULT:
                case HistoryLogEventCode.ev_ID2NET__NETWORK_CARD_MISSING:
                case HistoryLogEventCode.ev_ID2NET_MESSAGE_DELIVERY_FAILURE:
                case HistoryLogEventCode.ev_NETWORK_PANEL_ADDED:
                case HistoryLogEventCode.ev_NETWORK_PANEL_MISSING:
                case HistoryLogEventCode.ev_MAX_LOOPS_EXCEEDED:
                case HistoryLogEventCode.ev_PANEL_STATUS_MISMATCH:
                case HistoryLogEventCode.ev_PANEL_CONFIG_MISMATCH:
                case HistoryLogEventCode.ev_ZEC_ADDED_FAULT:
                case HistoryLogEventCode.ev_TP_WORKSTATION_MISSING:
                case HistoryLogEventCode.ev_RS232_LINK_FAULT:
                case HistoryLogEventCode.ev_NEW_AUX_SUPPLY:
                case HistoryLogEventCode.ev_SYSTEM_IO_CARD_ABSENCE_FAULT:
                case HistoryLogEventCode.ev_SYSTEM_IO_CARD_ADDED_FAULT:
                case HistoryLogEventCode.ev_SYSTEM_IO_OUTPUT_OPEN_CIRCUIT:
                case HistoryLogEventCode.ev_SYSTEM_IO_OUTPUT_SHORT_CIRCUIT:
                case HistoryLogEventCode.ev_SYSTEM_IO_VERSION_MISMATCH:
                case HistoryLogEventCode.ev_SYSTEM_IO_CARD_RESTART:
                case HistoryLogEventCode.ev_SYSTEM_IO_CARD_COMMS_FAIL:
                case HistoryLogEventCode.ev_FAT_FBF_COMMS_FAIL:
                case HistoryLogEventCode.ev_FAT_FBF_MISSING:
                case HistoryLogEventCode.ev_EXT_SYS_WIRING_FAULT:
                case HistoryLogEventCode.ev_SYSTEM_IO_CARD_EXT_SYS_FAULT:
                case HistoryLogEventCode.ev_REDUNDANT_RING_FAIL:
                case HistoryLogEventCode.ev_RETURN_FROM_REDUNDANT_RING_FAIL:
                case HistoryLogEventCode.ev_AUX_SUPPLY_OP_FAULT:
                case HistoryLogEventCode.ev_NO_VALID_TPP_LICENCE:
                case HistoryLogEventCode.ev_NO_VALID_NF400TPP_LICENCE:
                    EventCategroy = EventCategory.ev_cat_FAULT; break;
                case HistoryLogEventCode.ev_PLANT_ALARM:
                case HistoryLogEventCode.ev_RETURN_FROM_PLANT_ALARM:
                    EventCategroy = EventCategory.ev_cat_PLANT_ALARM; break;
                // Each DISABLE_ code here has a matching ENABLE_ code in the next group, and the
                // two go to separate categories.
                case HistoryLogEventCode.ev_DISABLE_ZONE:
                case HistoryLogEventCode.ev_DISABLE_DEVICE:
                case HistoryLogEventCode.ev_DISABLE_SOUNDERS:
                case HistoryLogEventCode.ev_DISABLE_RELAYS:
                case HistoryLogEventCode.ev_DISABLE_DELAYS:
                case HistoryLogEventCode.ev_DISABLE_TD:
                case HistoryLogEventCode.ev_DISABLE_EXT_SYSTEMS:
                case HistoryLogEventCode.ev_DISABLE_FAULT_RELAYS:
                case HistoryLogEventCode.ev_DISABLE_FIRE_CONTROL:
                case HistoryLogEventCode.ev_DISABLE_ISOL_GRP:
                case HistoryLogEventCode.ev_DISABLE_LOCAL_IP:
                case HistoryLogEventCode.ev_DISABLE_EXT_SYSTEMS_FBF:
                case HistoryLogEventCode.ev_DISABLE_TD_FBF:
                case HistoryLogEventCode.ev_DISABLE_SOUNDERS_FBF:
                    EventCategroy = EventCategory.ev_cat_DISABLEMENT; break;
                case HistoryLogEventCode.ev_ENABLE_ZONE:
                case HistoryLogEventCode.ev_ENABLE_DEVICE:
                case HistoryLogEventCode.ev_ENABLE_SOUNDERS:
                case HistoryLogEventCode.ev_ENABLE_RELAYS:
                case HistoryLogEventCode.ev_ENABLE_DELAYS:
                case HistoryLogEventCode.ev_ENABLE_TD:
                case HistoryLogEventCode.ev_ENABLE_EXT_SYSTEMS:
                case HistoryLogEventCode.ev_ENABLE_FAULT_RELAYS:
                case HistoryLogEventCode.ev_ENABLE_FIRE_CONTROL:
                case HistoryLogEventCode.ev_ENABLE_ISOL_GRP:
                case HistoryLogEventCode.ev_ENABLE_LOCAL_IP:
                case HistoryLogEventCode.ev_ENABLE_EXT_SYSTEMS_FBF:
                case HistoryLogEventCode.ev_ENABLE_TD_FBF:
                case HistoryLogEventCode.ev_ENABLE_SOUNDERS_FBF:
                    EventCategroy = EventCategory.ev_cat_ENABLEMENT; break;
                // Operator actions such as evacuate, silence, reset, buzzer control and test start
                // or end map to ev_cat_OPERATOR. Fire transmission activation codes go to
                // ev_cat_OUTPUT_ACTIVE instead.
                case HistoryLogEventCode.ev_EVACUATE:
                case HistoryLogEventCode.ev_SILENCE:
                case HistoryLogEventCode.ev_RESOUND:
                case HistoryLogEventCode.ev_MUTE:
                case HistoryLogEventCode.ev_RESET:
                case HistoryLogEventCode.ev_ACCEPT:
                case HistoryLogEventCode.ev_EXTEND_DELAY:
                case HistoryLogEventCode.ev_START_OUTPUT_TEST:
                case HistoryLogEventCode.ev_STOP_OUTPUT_TEST:
                case HistoryLogEventCode.ev_FIRE_TRANSM_TEST_START:
                case HistoryLogEventCode.ev_FIRE_TRANSM_TEST_END:
                case HistoryLogEventCode.ev_EXT_SYS_TEST_START:
                case HistoryLogEventCode.ev_EXT_SYS_TEST_END:
                case HistoryLogEventCode.ev_SUPPRESS_BUZZER:
                case HistoryLogEventCode.ev_ENABLE_BUZZER:
                    EventCategroy = EventCategory.ev_cat_OPERATOR; break;
                // Walk-test alarms and walk-test start and end codes map to ev_cat_WALK_TEST.
                case HistoryLogEventCode.ev_WALK_TEST_FIRE_ALARM:
                case HistoryLogEventCode.ev_WALK_TEST_PLANT_ALARM:
                case HistoryLogEventCode.ev_WALK_TEST_SOUNDERS_START:
                case HistoryLogEventCode.ev_WALK_TEST_NO_SOUNDERS_START:
                case HistoryLogEventCode.ev_WALK_TEST_AUTO_RESET:
                case HistoryLogEventCode.ev_WALK_TEST_END:
                case HistoryLogEventCode.ev_WALK_TEST_END_ALL:
                    EventCategroy = EventCategory.ev_cat_WALK_TEST; break;
                case HistoryLogEventCode.ev_BOMB_ALERT:
                case HistoryLogEventCode.ev_RETURN_FROM_BOMB_ALERT:
                    EventCategroy = EventCategory.ev_cat_BOMB_ALERT; break;
                case HistoryLogEventCode.ev_SECURITY_ALERT:
                case HistoryLogEventCode.ev_RETURN_FROM_SECURITY_ALERT:
                    EventCategroy = EventCategory.ev_cat_SECURITY; break;
                case HistoryLogEventCode.ev_TRANSPARENT:
                case HistoryLogEventCode.ev_RETURN_FROM_TRANSPARENT:
                    EventCategroy = EventCategory.ev_cat_TRANSPARENT; break;
                case HistoryLogEventCode.ev_FAULT_INPUT_TRIGGERED:
                case HistoryLogEventCode.ev_FAULT_INPUT_REMOVED:
                    EventCategroy = EventCategory.ev_cat_FAULT_INPUT; break;
                case HistoryLogEventCode.ev_CLASS_CHANGE_START:
                case HistoryLogEventCode.ev_CLASS_CHANGE_FINISH:
                    EventCategroy = EventCategory.ev_cat_CLASS_CHANGE; break;
                case HistoryLogEventCode.ev_DET_MODE_START:
                case HistoryLogEventCode.ev_DET_MODE_FINISH:
                    EventCategroy = EventCategory.ev_cat_DET_MODE_TRIGGER; break;
                case HistoryLogEventCode.ev_REM_ACCESS_START:
                case HistoryLogEventCode.ev_REM_ACCESS_FINISH:
                    EventCategroy = EventCategory.ev_cat_REM_ACCESS_TRIGGER; break;
                // All eight PC event codes share ev_cat_PC.
                case HistoryLogEventCode.ev_PC_EVENT_1:
                case HistoryLogEventCode.ev_PC_EVENT_2:
                case HistoryLogEventCode.ev_PC_EVENT_3:
                case HistoryLogEventCode.ev_PC_EVENT_4:
                case HistoryLogEventCode.ev_PC_EVENT_5:
                case HistoryLogEventCode.ev_PC_EVENT_6:
                case HistoryLogEventCode.ev_PC_EVENT_7:
                case HistoryLogEventCode.ev_PC_EVENT_8:
                    EventCategroy = EventCategory.ev_cat_PC; break;
                case HistoryLogEventCode.ev_START_SYSTEM_TEST:
                case HistoryLogEventCode.ev_STOP_SYSTEM_TEST:
                    EventCategroy = EventCategory.ev_cat_SYSTEM_TEST; break;
                case HistoryLogEventCode.ev_ALL_CLEAR:
                    EventCategroy = EventCategory.ev_cat_ALL_CLEAR; break;
                // Fire transmission and external system activation and release codes map to
                // ev_cat_OUTPUT_ACTIVE.
                case HistoryLogEventCode.ev_FIRE_TRANSM_RETURN_ACTIVE:
                case HistoryLogEventCode.ev_FIRE_TRANSM_ACTIVATE:
                case HistoryLogEventCode.ev_EXT_SYS_ACTIVATE:
                case HistoryLogEventCode.ev_EXT_SYS_RELEASED:
                    EventCategroy = EventCategory.ev_cat_OUTPUT_ACTIVE; break;
                // Unlisted codes, including undefined byte values, fall to ev_cat_FAULT_INPUT, the
                // category also used for the two fault-input codes. That category therefore mixes
                // real fault-input events with unmapped ones.
                default:
                    EventCategroy = EventCategory.ev_cat_FAULT_INPUT; break;
            }
        }
        /// <summary>
        /// Decodes the packed loop byte. The loop number comes from Utilities.extract called with 0
        /// and 4, and bits 5 to 7 become the flags; bit 4 is not read.
        /// </summary>
        private void GetLoopNo(byte data)
        {
            // BitArray indexes bits from the least significant. For example, 0x60 gives
            // GroupNoInValid true, Peripheral true and ZoneNoInvalid false.
            BitArray bdata = new BitArray(new byte[] { data });
            LoopNo = DeviceCommunicator.Utils.Utilities.extract<byte>(data, 0, 4);
            GroupNoInValid = bdata.Get(5);
            Peripheral = bdata.Get(6);
            ZoneNoInvalid = bdata.Get(7);
        }
    }
}
