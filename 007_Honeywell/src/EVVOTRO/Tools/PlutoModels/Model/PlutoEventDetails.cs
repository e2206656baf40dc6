using System;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// One event record from a panel's history log. The int fields keep the raw numbers and the str
    /// fields keep their display forms. Nothing here keeps the two in step, so whoever fills the
    /// record sets both.
    /// </summary>
    public class PlutoEventDetails : BaseDetailsModel
    {
        /// <summary>
        /// Passes the entity model to BaseDetailsModel and sets nothing of its own, so every event
        /// field keeps its default until a caller assigns it.
        /// </summary>
        public PlutoEventDetails(EntityModel model) : base(model)
        {

        }
        /// <summary>
        /// Parameterless constructor, also kept for serialisers and SQLite-net, which create the
        /// object before they set its properties.
        /// </summary>
        public PlutoEventDetails() : base()
        {

        }
      
       /// <summary>
       /// The new modifier hides the PanelID member inherited from BaseDetailsModel. Code that
       /// holds this object as a BaseDetailsModel reads the base member, not this one, so the two
       /// values can differ.
       /// </summary>
       public new int PanelID { get; set; }
        public PlutoHistoryLogEventCode code { get; set; }
        public int panel { get; set; }
        public int valid { get; set; }
        public TCircuitIDs circuit { get; set; }
        public string circuitstr { get; set; }
        public int address { get; set; }
        public string addressstr { get; set; }
        public int Sub_Addr_Output { get; set; }
        public int Sub_Addrs { get; set; }
        public int spare { get; set; }
        public int InpAct_Iso_Grp_No { get; set; }
        public int Zone { get; set; }
        public int Zone_ref { get; set; }
        public DeviceType Device_Type { get; set; }
        public string DeviceTypestr { get; set; }
        /// <summary>
        /// Kept as stored, with no time zone conversion done in this class.
        /// </summary>
        public DateTime time_date { get; set; }
        /// <summary>
        /// Not set when the record is built. It holds whatever a caller last stored from
        /// GetEventString and may be empty when the code has no text.
        /// </summary>
        public string EventString { get; set; }
        /// <summary>
        /// Not set when the record is built. It holds whatever a caller last stored from
        /// GetPlutoEventCategory.
        /// </summary>
        public PlutoEventCategory EventCategroy { get; set; }

        /// <summary>
        /// Maps a history log event code to the text shown for it. The result depends only on the
        /// argument, not on the code property of this instance, so a caller that wants this
        /// record's text must pass code itself and store the result in EventString.
        /// </summary>
        public string GetEventString(PlutoHistoryLogEventCode eventCode)
        {
            string eventString;
            switch (eventCode)
            {
                case PlutoHistoryLogEventCode.EC_FIRE_ALARM:
                    eventString = "Fire Alarm";
                    break;

                case PlutoHistoryLogEventCode.EC_TEST_FIRE_ALARM:
                    eventString = "Test Fire Alarm";
                    break;

                case PlutoHistoryLogEventCode.EC_PLANT_ALARM:
                    eventString = "Plant Alarm";
                    break;

                case PlutoHistoryLogEventCode.EC_TEST_NFI:
                    eventString = "Test Non-Fire Input";
                    break;

                case PlutoHistoryLogEventCode.EC_PRE_ALARM:
                    eventString = "Pre-Alarm";
                    break;

                case PlutoHistoryLogEventCode.EC_EVACUATE:
                    eventString = "Evacuate";
                    break;

                case PlutoHistoryLogEventCode.EC_SILENCE_SOUNDERS:
                    eventString = "Silence Sounders";
                    break;

                case PlutoHistoryLogEventCode.EC_RESOUND_SOUNDERS:
                    eventString = "Resound Sounders";
                    break;

                case PlutoHistoryLogEventCode.EC_SILENCE_BUZZER:
                    eventString = "Mute Buzzer/ Acknowledge";
                    break;

                case PlutoHistoryLogEventCode.EC_RESET:
                    eventString = "Reset Panel";
                    break;

                // Two separate codes give the same text, so the text alone cannot tell which code
                // the panel logged.
                case PlutoHistoryLogEventCode.EC_START_WALK_TEST:
                case PlutoHistoryLogEventCode.EC_START_WALK:
                    eventString = "Walk Test Start";
                    break;

                case PlutoHistoryLogEventCode.EC_RESET_WALK_TEST:
                    eventString = "Walk Test Reset";
                    break;

                // As with the start pair, both end codes give identical text.
                case PlutoHistoryLogEventCode.EC_END_WALK_TEST:
                case PlutoHistoryLogEventCode.EC_END_WALK:
                    eventString = "Walk Test End";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_ZONE:
                    eventString = "Disable Full Zone";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_ZONE:
                    eventString = "Enable Full Zone";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_DEVICE:
                    eventString = "Disable Device";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_DEVICE:
                    eventString = "Enable Device";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_ALL_SOURCES:
                    eventString = "Disable All Sounders";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_ALL_SOURCES:
                    eventString = "Enable All Sounders";
                    break;


                case PlutoHistoryLogEventCode.EC_DISABLE_RELAYS:
                    eventString = "Disable all RLY/CTLs";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_RELAYS:
                    eventString = "Enable all RLY/CTLs";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_PATT_DELAYS:
                    eventString = "Pattern Delays OFF";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_PATT_DELAYS:
                    eventString = "Pattern Delays ON";
                    break;

                case PlutoHistoryLogEventCode.EC_NO_REPLY:
                    eventString = "No Reply from Device";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_ADDED:
                    eventString = "Device Added";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_DOUBLE_ADDRESS:
                    eventString = "Double Address";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_TYPE_CHANGED:
                    eventString = "Device Type Changed";
                    break;

                case PlutoHistoryLogEventCode.EC_BAD_REPLY:
                    eventString = "Bad Device Reply";
                    break;

                case PlutoHistoryLogEventCode.EC_INPUT_OCD:
                    eventString = "Input Open Circuit";
                    break;

                case PlutoHistoryLogEventCode.EC_INPUT_SCD:
                    eventString = "Input Short Circuit";
                    break;

                case PlutoHistoryLogEventCode.EC_OUTPUT_OCD:
                    eventString = "Output Open Circuit";
                    break;

                case PlutoHistoryLogEventCode.EC_OUTPUT_SCD:
                    eventString = "Output Short Circuit";
                    break;

                case PlutoHistoryLogEventCode.EC_LOOP_OCD:
                    eventString = "Loop Open Circuit";
                    break;

                case PlutoHistoryLogEventCode.EC_LOOP_SCD:
                    eventString = "Loop Short Circuit";
                    break;

                case PlutoHistoryLogEventCode.EC_SPUR_PARTIAL_SHORT:
                    eventString = "Loop Partial Short";
                    break;


                case PlutoHistoryLogEventCode.EC_CPU_RESTART:
                    eventString = "CPU Restart";
                    break;

                case PlutoHistoryLogEventCode.EC_NO_SUPPLY:
                    eventString = "No Mains Supply";
                    break;

                case PlutoHistoryLogEventCode.EC_LOW_SUPPLY:
                    eventString = "Mains Supply Low";
                    break;

                case PlutoHistoryLogEventCode.EC_EARTHFAULT:
                    eventString = "Earth Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_CHARGER_FAIL:
                    eventString = "Battery Charger Failure";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_LOW:
                    eventString = "Battery Low";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_MISSING:
                    eventString = "Battery Missing";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_DISCHARGED:
                    eventString = "Battery Discharged";
                    break;

                case PlutoHistoryLogEventCode.EC_LOOP_DRIVER_BAD:
                    eventString = "Loop Driver Bad Coms";
                    break;

                case PlutoHistoryLogEventCode.EC_SOFTWARE_CORRUPT:
                    eventString = "S/W Checksum Fail";
                    break;

                case PlutoHistoryLogEventCode.EC_CONFIGURATION_CORRUPT:
                    eventString = "Config Checksum Fail";
                    break;

                case PlutoHistoryLogEventCode.EC_COMPENSATION_WARN:
                    eventString = "Compensation Warning";
                    break;

                case PlutoHistoryLogEventCode.EC_DEV_LEVEL_FAULT:
                    eventString = "Device Level Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_AUTO_TEST_FAIL:
                    eventString = "Automatic Test Fail";
                    break;

                // Placed among fault texts here, but GetPlutoEventCategory puts both plant alarm
                // codes in PLANTALARM, not in FAULT or FAULTCLEAR.
                case PlutoHistoryLogEventCode.EC_PLANT_ALARM_RETURN:
                    eventString = "Plant Alarm Return";
                    break;

                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT:
                    eventString = "Ext PSU Fault";
                    break;


                case PlutoHistoryLogEventCode.EC_DIS_ALARM_ROUTING_EQP:
                    eventString = "Alarm Rout.Equip.Disabled";
                    break;

                case PlutoHistoryLogEventCode.EC_EN_ALARM_ROUTING_EQP:
                    eventString = "Alarm Rout.Equip. Enabled";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_FAULTS:
                    eventString = "Disable Fault Relays";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_FAULTS:
                    eventString = "Enable Fault Relays";
                    break;

                case PlutoHistoryLogEventCode.EC_INIT:
                    eventString = "Failed to Initialise";
                    break;

                case PlutoHistoryLogEventCode.EC_INTERNAL_FAULT:
                    eventString = "Internal Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_CONTAMINATION_TEST:
                    eventString = "Contamination Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_ACCEPT:
                    eventString = "Accept";
                    break;

                // Shares the FIRE category with EC_FIRE_ALARM, so a category filter alone cannot
                // tell an alarm from its return.
                case PlutoHistoryLogEventCode.EC_FIRE_ALARM_RETURN:
                    eventString = "Fire Alarm Return";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_GROUP_ALL_SOURCES:
                    eventString = "Disable Group";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_GROUP_ALL_SOURCES:
                    eventString = "Enable Group";
                    break;

                case PlutoHistoryLogEventCode.EC_BOMB_ALERT:
                    eventString = "Bomb Alert";
                    break;

                case PlutoHistoryLogEventCode.EC_BOMB_ALERT_RET:
                    eventString = "Bomb Alert Return";
                    break;

                case PlutoHistoryLogEventCode.EC_INTRUDER_ALERT:
                    eventString = "Intruder Alert";
                    break;

                case PlutoHistoryLogEventCode.EC_INTRUDER_ALERT_RET:
                    eventString = "Intruder Alert Ret'n";
                    break;

                case PlutoHistoryLogEventCode.EC_TRANSPARENT_ACTION:
                    eventString = "Transparent Action";
                    break;

                case PlutoHistoryLogEventCode.EC_TRANSPARENT_ACTION_RET:
                    eventString = "Transparent Action Return";
                    break;

                case PlutoHistoryLogEventCode.EC_CLASS_CHANGE_START:
                    eventString = "Class Change Start";
                    break;

                case PlutoHistoryLogEventCode.EC_CLASS_CHANGE_END:
                    eventString = "Class Change Finish";
                    break;

                case PlutoHistoryLogEventCode.EC_DETECTION_TEST_START:
                    eventString = "Detection Mode Start";
                    break;

                case PlutoHistoryLogEventCode.EC_DETECTION_TEST_END:
                    eventString = "Detection Mode End";
                    break;

                case PlutoHistoryLogEventCode.EC_SERVICE_MODE_ENTRY:
                    eventString = "Level 2 Access Start";
                    break;

                case PlutoHistoryLogEventCode.EC_SERVICE_MODE_EXIT:
                    eventString = "Level 2 Access End";
                    break;

                // Both fault input codes get text here. The fault input 2 codes are categorised
                // but have no text and come back empty.
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_ACTIVE_EVENT:
                    eventString = "Fault Input Triggered";
                    break;

                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_INACTIVE_EVENT:
                    eventString = "Fault Input Removed";
                    break;

                // Both external PSU fault event codes, including the return below, are classed as
                // FAULT, not FAULTCLEAR.
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT_EVENT:
                    eventString = "EXT PSU Fault";
                    break;

                // Although this is a return, GetPlutoEventCategory places it in FAULT, so counting
                // FAULTCLEAR events will not include it.
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT_RETURN:
                    eventString = "EXT PSU Fault Return";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_LOCAL_INPUTS:
                    eventString = "Disable Local Inputs";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_LOCAL_INPUTS:
                    eventString = "Enable Local Inputs";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_NOT_SUPPORTED:
                    eventString = "Device Not Supported";
                    break;

                case PlutoHistoryLogEventCode.EC_INPUT_WIRING_FAULT:
                    eventString = "Input Wiring Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_EXT_PSU_MISSING:
                    eventString = "Ext PSU Missing";
                    break;

                case PlutoHistoryLogEventCode.EC_LED_CARD_MISSING:
                    eventString = "LED Card Missing";
                    break;

                case PlutoHistoryLogEventCode.EC_PSU_MODULE_FAULT:
                    eventString = "PSU Module Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_POWER_FAULT:
                    eventString = "N/W Power Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_BACKUP_FIRE:
                    eventString = "N/W Backup Fire";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_CPU_1_FAULT:
                    eventString = "N/W CPU 1 Fault";
                    break;
                case PlutoHistoryLogEventCode.EC_NW_CPU_2_FAULT:
                    eventString = "N/W CPU 2 Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_CHANNEL_1_LINK_FAIL:
                    eventString = "N/W Ch1 Link Fail";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_CHANNEL_2_LINK_FAIL:
                    eventString = "N/W Ch2 Link Fail";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_CARD_COMMUNICATION_FAIL:
                    eventString = "N/W Card Comms Fail";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_RUNTIME_FAULT:
                    eventString = "N/W Runtime Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_CARD_FAULTY:
                    eventString = "N/W Card Faulty";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_MSG_FAILURE:
                    eventString = "N/W Msg Failure";
                    break;


                case PlutoHistoryLogEventCode.EC_EXTEND_DELAY:
                    eventString = "Extend Delay";
                    break;

                case PlutoHistoryLogEventCode.EC_OUTPUT_TEST_START:
                    eventString = "Output Test Start";
                    break;

                case PlutoHistoryLogEventCode.EC_OUTPUT_TEST_END:
                    eventString = "Output Test Stop";
                    break;

                case PlutoHistoryLogEventCode.EC_PANEL_ADD:
                    eventString = "Panel Added";
                    break;

                case PlutoHistoryLogEventCode.EC_PANEL_MISSING:
                    eventString = "Panel Missing";
                    break;

                case PlutoHistoryLogEventCode.EC_MAX_LOOP_EXCEEDED:
                    eventString = "Max Loops Exceeded";
                    break;

                case PlutoHistoryLogEventCode.EC_STATUS_MISMATCH:
                    eventString = "Status Mismatch";
                    break;

                case PlutoHistoryLogEventCode.EC_CONFIG_MISMATCH:
                    eventString = "Config Mismatch";
                    break;

                case PlutoHistoryLogEventCode.EC_NEW_LED_CARD:
                    eventString = "LED Card Added";
                    break;

                case PlutoHistoryLogEventCode.EC_SERIAL_2_COMMS_FAIL:
                    eventString = "Serial 2 Comms Fail";
                    break;

                case PlutoHistoryLogEventCode.EC_NEW_EXT_PSU:
                    eventString = "New Ext PSU";
                    break;

                case PlutoHistoryLogEventCode.EC_FIRE_TX_TEST_START:
                    eventString = "Fire TX Test Start";
                    break;

                case PlutoHistoryLogEventCode.EC_FIRE_TX_TEST_STOP:
                    eventString = "Fire TX Test Stop";
                    break;

                case PlutoHistoryLogEventCode.EC_ARE_INPUT_ACTIVE:
                    eventString = "A.R.E. Alarm Input Active";
                    break;

                case PlutoHistoryLogEventCode.EC_ACTIVATE_ARE_OUTPUT:
                    // This text ends with a space.
                    eventString = "Activate Alarm Routing ";
                    break;

                case PlutoHistoryLogEventCode.EC_EVENT_SUPPRESS_BUZZER:
                    eventString = "Suppress Buzzer";
                    break;

                case PlutoHistoryLogEventCode.EC_EVENT_ENABLE_BUZZER:
                    eventString = "Enable Buzzer";
                    break;


                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT_OUTPUT_1:
                    // The text has two tab characters before the output number. A display that
                    // expands tabs or splits on them will show it in two parts.
                    eventString = "Aux Supply Fault\t\tOutput 1";
                    break;

                case PlutoHistoryLogEventCode.EC_LOW_FLOW_FAULT:
                    eventString = "Low Flow Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_HIGH_FLOW_FAULT:
                    eventString = "High Flow Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_ASPIRATION_FAULT:
                    eventString = "Aspiration Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_CUSTOMIZABLE_FAULT:
                    eventString = "Customizable Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_FIRETRANSMN_FAULT:
                    eventString = "Fire Transmn Fault";
                    break;


                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT_OUTPUT_2:
                    eventString = "Aux Supply Fault\t\tOutput 2";
                    break;

                case PlutoHistoryLogEventCode.EC_SUP_SIGNAL_ACTIVE_EVENT:
                    eventString = "Supervisory Signal";
                    break;

                case PlutoHistoryLogEventCode.EC_SUP_SIGNAL_INACTIVE_EVENT:
                    eventString = "Supervisory Signal Return";
                    break;
                case PlutoHistoryLogEventCode.EC_GENERAL_FAULT:
                    eventString = "Operational Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_DOOR_OPEN_FAULT:
                    eventString = "Door Open Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_EVENT_LOG_CORRUPTED:
                    eventString = "Event Log Corrupted ";
                    break;

                case PlutoHistoryLogEventCode.EC_FAN_STATES_MISMATCH_FAULT:
                    eventString = "Fan Status Mismatch ";
                    break;

                case PlutoHistoryLogEventCode.EC_FAN_INPUT_FAULT:
                    eventString = "Fan Input Fault  ";
                    break;

                case PlutoHistoryLogEventCode.EC_EVENT_FAN_CONTROLS_DISABLED:
                    eventString = "Fan Controls Disabled ";
                    break;

                case PlutoHistoryLogEventCode.EC_EVENT_FAN_CONTROLS_ENABLED:
                    eventString = "Fan Controls Enabled ";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_CHARGER_LOW:
                    eventString = "Battery Charger Low ";
                    break;

                case PlutoHistoryLogEventCode.EC_LOGIC_ZONE_DISABLED:
                    eventString = "Logic Zone Disabled ";
                    break;

                case PlutoHistoryLogEventCode.EC_LOGIC_ZONE_ENABLED:
                    eventString = "Logic Zone Enabled ";
                    break;

                // Many of the return texts below keep trailing spaces of different lengths. Trim
                // before comparing or using them as keys, because two texts that look the same may
                // not be equal.
                case PlutoHistoryLogEventCode.EC_NO_REPLY_CLEAR:
                    eventString = "No Reply from Device Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_ADDED_CLEAR:
                    eventString = "Device Added Return        ";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_DOUBLE_ADDRESS_CLEAR:
                    eventString = "Double Address Return      ";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_TYPE_CHANGED_CLEAR:
                    eventString = "Device Type Changed Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_BAD_REPLY_CLEAR:
                    eventString = "Bad Device Reply Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_INPUT_OCD_CLEAR:
                    eventString = "Input Open Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_INPUT_SCD_CLEAR:
                    eventString = "Input Short Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_OUTPUT_OCD_CLEAR:
                    eventString = "Output Open Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_OUTPUT_SCD_CLEAR:
                    // This text has a long run of trailing spaces, so its length differs from that
                    // of similar texts.
                    eventString = "Output Short Circuit Return        ";
                    break;

                case PlutoHistoryLogEventCode.EC_LOOP_OCD_CLEAR:
                    eventString = "Loop Open Circuit Return   ";
                    break;

                case PlutoHistoryLogEventCode.EC_LOOP_SCD_CLEAR:
                    eventString = "Loop Short Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_NOT_SUPPORTED_CLEAR:
                    eventString = "Device Not Supported Return  ";
                    break;

                case PlutoHistoryLogEventCode.EC_SUPPLY_FAULT_CLEAR:
                    eventString = "No Mains Supply Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_PSU_MODULE_FAULT_CLEAR:
                    eventString = "PSU Module Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_LOOP_DRIVER_BAD_CLEAR:
                    eventString = "Loop Driver Bad Coms Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_EARTH_FAULT_CLEAR:
                    eventString = "Earth Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT_CLEAR:
                    eventString = "Aux Supply Fault Return      ";
                    break;

                case PlutoHistoryLogEventCode.EC_COMP_WARNING_CLEAR:
                    eventString = "Compensation Warning Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_DEVICE_LEVEL_FAULT_CLEAR:
                    eventString = "Device Level Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_ES_SYSTEM_FAULT_CLEAR:
                    eventString = "E.S. System Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_INPUT_WIRING_FAULT_CLEAR:
                    eventString = "Input Wiring Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_AUX_FAULT_OUTPUT_1_CLEAR:
                    // Contains a tab and ends with a space. Callers comparing text should expect
                    // both.
                    eventString = "Aux Supply Fault Return\tOutput 1 ";
                    break;

                // The enum member carries a doubled EC_ prefix. It has to be referred to by that
                // exact name here and in the category switch.
                case PlutoHistoryLogEventCode.EC_EC_ARE_FAULT_CLEAR:
                    eventString = "A.R.E. Fault Return";
                    break;

                case PlutoHistoryLogEventCode.EC_AUX_FAULT_OUTPUT_2_CLEAR:
                    eventString = "Aux Supply Fault Return\tOutput 2 ";
                    break;

                case PlutoHistoryLogEventCode.EC_DOOR_OPEN_FAULT_CLEAR:
                    eventString = "Door Open Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_CHARGER_LOW_CLEAR:
                    eventString = "Battery Charger Low Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_CHARGER_FAIL_CLEAR:
                    eventString = "Battery Charger Failure Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_LOW_CLEAR:
                    eventString = "Battery Low Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_BATT_MISSING_CLEAR:
                    eventString = "Battery Missing Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_DISCHARGD_CLEAR:
                    eventString = "Battery Discharged Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_BATTERY_WIRING_FAULT_CLEAR:
                    eventString = "Battery Wiring Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_FAN_STATES_MISMATCH_CLEAR:
                    eventString = "Fan Status Mismatch Return ";
                    break;

                case PlutoHistoryLogEventCode.EC_FAN_INPUT_FAULT_CLEAR:
                    eventString = "Fan Input Fault Return     ";
                    break;

                // This text ends in a space, unlike the "Walk Test Start" returned for
                // EC_START_WALK_TEST. An exact string match on the text therefore treats them as
                // different events.
                case PlutoHistoryLogEventCode.EC_WALK_TEST_START:
                    eventString = "Walk Test Start ";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_PR_OUTPUT:
                    eventString = "Programmable Relay Disabled ";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_PR_OUTPUT:
                    eventString = "Programmable Relay Enabled ";
                    break;

                case PlutoHistoryLogEventCode.EC_DISABLE_PROG_RELAY_8:
                    eventString = "Relay Card - Prog Relay 8 Disabled ";
                    break;

                case PlutoHistoryLogEventCode.EC_ENABLE_PROG_RELAY_8:
                    eventString = "Relay Card - Prog Relay 8 Enabled ";
                    break;

                // Classed as FAULT by GetPlutoEventCategory.
                case PlutoHistoryLogEventCode.EC_PASSCODE_NOT_CHANGED:
                    eventString = "Passcode not changed ";
                    break;

                // Codes with no case here return an empty string, not null, so callers get no
                // exception but show a blank description. Several codes that GetPlutoEventCategory
                // classifies, such as EC_ES_SYSTEM_FAULT, EC_ARE_FAULT and the fire transmission
                // channel codes, take this path.
                default:
                    eventString = "";
                    break;
            }
            return eventString;
        }

        /// <summary>
        /// Sorts an event code into a display category. The result depends only on the argument,
        /// and every code yields a category because the default branch assigns one. A new code
        /// added to GetEventString needs a case here too, or it is reported under FAULTINPUT.
        /// </summary>
        public PlutoEventCategory GetPlutoEventCategory(PlutoHistoryLogEventCode event_code)
        {
            PlutoEventCategory eventcategory;
            switch (event_code)
            {
                //Fire group
                case PlutoHistoryLogEventCode.EC_FIRE_ALARM:
                case PlutoHistoryLogEventCode.EC_FIRE_ALARM_RETURN:
                    eventcategory = PlutoEventCategory.FIRE;
                    break;
                //PreAlarm group
                case PlutoHistoryLogEventCode.EC_PRE_ALARM:
                    eventcategory = PlutoEventCategory.PREALARM;
                    break;
                //Fault group
                case PlutoHistoryLogEventCode.EC_NO_REPLY:
                case PlutoHistoryLogEventCode.EC_DEVICE_ADDED:
                case PlutoHistoryLogEventCode.EC_DEVICE_DOUBLE_ADDRESS:
                case PlutoHistoryLogEventCode.EC_DEVICE_TYPE_CHANGED:
                case PlutoHistoryLogEventCode.EC_BAD_REPLY:
                case PlutoHistoryLogEventCode.EC_INPUT_OCD:
                case PlutoHistoryLogEventCode.EC_INPUT_SCD:
                case PlutoHistoryLogEventCode.EC_OUTPUT_OCD:
                case PlutoHistoryLogEventCode.EC_OUTPUT_SCD:
                case PlutoHistoryLogEventCode.EC_LOOP_OCD:
                case PlutoHistoryLogEventCode.EC_LOOP_SCD:
                case PlutoHistoryLogEventCode.EC_SPUR_PARTIAL_SHORT:
                case PlutoHistoryLogEventCode.EC_CPU_RESTART:
                case PlutoHistoryLogEventCode.EC_NO_SUPPLY:
                case PlutoHistoryLogEventCode.EC_LOW_SUPPLY:
                case PlutoHistoryLogEventCode.EC_EARTHFAULT:
                case PlutoHistoryLogEventCode.EC_CHARGER_FAIL:
                case PlutoHistoryLogEventCode.EC_BATTERY_LOW:
                case PlutoHistoryLogEventCode.EC_BATTERY_MISSING:
                case PlutoHistoryLogEventCode.EC_BATTERY_DISCHARGED:
                case PlutoHistoryLogEventCode.EC_LOOP_DRIVER_BAD:
                case PlutoHistoryLogEventCode.EC_SOFTWARE_CORRUPT:
                case PlutoHistoryLogEventCode.EC_CONFIGURATION_CORRUPT:
                case PlutoHistoryLogEventCode.EC_COMPENSATION_WARN:
                case PlutoHistoryLogEventCode.EC_DEV_LEVEL_FAULT:
                case PlutoHistoryLogEventCode.EC_AUTO_TEST_FAIL:
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT:
                // EC_ES_SYSTEM_FAULT, EC_ARE_FAULT and several other codes in this group have no
                // text in GetEventString, so they are categorised as faults but their text is
                // empty.
                case PlutoHistoryLogEventCode.EC_ES_SYSTEM_FAULT:
                case PlutoHistoryLogEventCode.EC_INIT:
                case PlutoHistoryLogEventCode.EC_INTERNAL_FAULT:
                case PlutoHistoryLogEventCode.EC_CONTAMINATION_TEST:
                case PlutoHistoryLogEventCode.EC_ARE_FAULT:
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT_EVENT:
                // A return code is kept in the FAULT group here, not in the clear group below.
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT_RETURN:
                case PlutoHistoryLogEventCode.EC_EXT_PSU_COMMS_FAIL:
                case PlutoHistoryLogEventCode.EC_DEVICE_NOT_SUPPORTED:
                case PlutoHistoryLogEventCode.EC_INPUT_WIRING_FAULT:
                case PlutoHistoryLogEventCode.EC_BATTERY_WIRING_FAULT:
                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT:
                case PlutoHistoryLogEventCode.EC_EXT_PSU_MISSING:
                case PlutoHistoryLogEventCode.EC_LED_CARD_MISSING:
                case PlutoHistoryLogEventCode.EC_PSU_MODULE_FAULT:
                case PlutoHistoryLogEventCode.EC_NW_POWER_FAULT:
                // The network backup fire event counts as a fault here, not as FIRE.
                case PlutoHistoryLogEventCode.EC_NW_BACKUP_FIRE:
                case PlutoHistoryLogEventCode.EC_NW_CPU_1_FAULT:
                case PlutoHistoryLogEventCode.EC_NW_CPU_2_FAULT:
                case PlutoHistoryLogEventCode.EC_NW_CHANNEL_1_LINK_FAIL:
                case PlutoHistoryLogEventCode.EC_NW_CHANNEL_2_LINK_FAIL:
                case PlutoHistoryLogEventCode.EC_NW_CARD_COMMUNICATION_FAIL:
                case PlutoHistoryLogEventCode.EC_NW_RUNTIME_FAULT:
                case PlutoHistoryLogEventCode.EC_NW_CARD_FAULTY:
                case PlutoHistoryLogEventCode.EC_NW_MSG_FAILURE:
                // Panel and card additions count as faults, so they raise the FAULT count the same
                // way a missing panel does.
                case PlutoHistoryLogEventCode.EC_PANEL_ADD:
                case PlutoHistoryLogEventCode.EC_PANEL_MISSING:
                case PlutoHistoryLogEventCode.EC_MAX_LOOP_EXCEEDED:
                case PlutoHistoryLogEventCode.EC_STATUS_MISMATCH:
                case PlutoHistoryLogEventCode.EC_CONFIG_MISMATCH:
                case PlutoHistoryLogEventCode.EC_NEW_LED_CARD:
                case PlutoHistoryLogEventCode.EC_SERIAL_1_COMMS_FAIL:
                case PlutoHistoryLogEventCode.EC_SERIAL_2_COMMS_FAIL:
                case PlutoHistoryLogEventCode.EC_NEW_EXT_PSU:
                case PlutoHistoryLogEventCode.EC_RELAY_CARD_FAULT:
                case PlutoHistoryLogEventCode.EC_RELAY_CARD_MISSING:
                case PlutoHistoryLogEventCode.EC_NEW_RELAY_CARD:
                case PlutoHistoryLogEventCode.EC_NW_CARD_MISSING:
                case PlutoHistoryLogEventCode.EC_NW_CONFIG_MISMATCH:
                case PlutoHistoryLogEventCode.EC_PRINTER_FAULT:
                case PlutoHistoryLogEventCode.EC_PRINTER_MISSING:
                case PlutoHistoryLogEventCode.EC_KEYPAD_FAULT:
                case PlutoHistoryLogEventCode.EC_DISPLAY_FAULT:
                case PlutoHistoryLogEventCode.EC_RTC_FAULT:
                case PlutoHistoryLogEventCode.EC_MEMORY_FAULT:
                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT_OUTPUT_1:
                case PlutoHistoryLogEventCode.EC_WATCHDOG_RESET:
                case PlutoHistoryLogEventCode.EC_LOOP_CARD_MISSING:
                case PlutoHistoryLogEventCode.EC_LOW_FLOW_FAULT:
                case PlutoHistoryLogEventCode.EC_HIGH_FLOW_FAULT:
                case PlutoHistoryLogEventCode.EC_ASPIRATION_FAULT:
                case PlutoHistoryLogEventCode.EC_CUSTOMIZABLE_FAULT:
                case PlutoHistoryLogEventCode.EC_FIRETRANSMN_FAULT:
                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT_OUTPUT_2:
                case PlutoHistoryLogEventCode.EC_GENERAL_FAULT:
                case PlutoHistoryLogEventCode.EC_DOOR_OPEN_FAULT:
                case PlutoHistoryLogEventCode.EC_EVENT_LOG_CORRUPTED:
                case PlutoHistoryLogEventCode.EC_FAN_STATES_MISMATCH_FAULT:
                case PlutoHistoryLogEventCode.EC_FAN_INPUT_FAULT:
                case PlutoHistoryLogEventCode.EC_BATTERY_CHARGER_LOW:
                // Counted as a fault even though it records a configuration state, not hardware.
                case PlutoHistoryLogEventCode.EC_PASSCODE_NOT_CHANGED:
                    eventcategory = PlutoEventCategory.FAULT;
                    break;
                //Clear event group
                case PlutoHistoryLogEventCode.EC_NO_REPLY_CLEAR:
                case PlutoHistoryLogEventCode.EC_DEVICE_ADDED_CLEAR:
                case PlutoHistoryLogEventCode.EC_DEVICE_DOUBLE_ADDRESS_CLEAR:
                case PlutoHistoryLogEventCode.EC_DEVICE_TYPE_CHANGED_CLEAR:
                case PlutoHistoryLogEventCode.EC_BAD_REPLY_CLEAR:
                case PlutoHistoryLogEventCode.EC_INPUT_OCD_CLEAR:
                case PlutoHistoryLogEventCode.EC_INPUT_SCD_CLEAR:
                case PlutoHistoryLogEventCode.EC_OUTPUT_OCD_CLEAR:
                case PlutoHistoryLogEventCode.EC_OUTPUT_SCD_CLEAR:
                case PlutoHistoryLogEventCode.EC_LOOP_OCD_CLEAR:
                case PlutoHistoryLogEventCode.EC_LOOP_SCD_CLEAR:
                case PlutoHistoryLogEventCode.EC_DEVICE_NOT_SUPPORTED_CLEAR:
                case PlutoHistoryLogEventCode.EC_SUPPLY_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_PSU_MODULE_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_LOOP_DRIVER_BAD_CLEAR:
                case PlutoHistoryLogEventCode.EC_EARTH_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_AUX_SUPPLY_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_COMP_WARNING_CLEAR:
                case PlutoHistoryLogEventCode.EC_DEVICE_LEVEL_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_ES_SYSTEM_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_INPUT_WIRING_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_AUX_FAULT_OUTPUT_1_CLEAR:
                case PlutoHistoryLogEventCode.EC_EC_ARE_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_AUX_FAULT_OUTPUT_2_CLEAR:
                case PlutoHistoryLogEventCode.EC_DOOR_OPEN_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_BATTERY_CHARGER_LOW_CLEAR:
                case PlutoHistoryLogEventCode.EC_CHARGER_FAIL_CLEAR:
                case PlutoHistoryLogEventCode.EC_BATTERY_LOW_CLEAR:
                case PlutoHistoryLogEventCode.EC_BATT_MISSING_CLEAR:
                case PlutoHistoryLogEventCode.EC_BATTERY_DISCHARGD_CLEAR:
                case PlutoHistoryLogEventCode.EC_BATTERY_WIRING_FAULT_CLEAR:
                case PlutoHistoryLogEventCode.EC_FAN_STATES_MISMATCH_CLEAR:
                case PlutoHistoryLogEventCode.EC_FAN_INPUT_FAULT_CLEAR:
                    eventcategory = PlutoEventCategory.FAULTCLEAR;
                    break;
                //Plant alarm group
                case PlutoHistoryLogEventCode.EC_PLANT_ALARM:
                case PlutoHistoryLogEventCode.EC_PLANT_ALARM_RETURN:
                    eventcategory = PlutoEventCategory.PLANTALARM;
                    break;

                //Global control Dis/Enable
                case PlutoHistoryLogEventCode.EC_ACCEPT_TEST:
                case PlutoHistoryLogEventCode.EC_DISABLE_ZONE:
                case PlutoHistoryLogEventCode.EC_DISABLE_DEVICE:
                case PlutoHistoryLogEventCode.EC_DISABLE_RELAYS:
                case PlutoHistoryLogEventCode.EC_DISABLE_PATT_DELAYS:
                case PlutoHistoryLogEventCode.EC_DISABLE_LOCAL_INPUTS:
                case PlutoHistoryLogEventCode.EC_DISABLE_ALL_SOURCES:
                case PlutoHistoryLogEventCode.EC_DISABLE_GROUP_ALL_SOURCES:
                case PlutoHistoryLogEventCode.EC_DIS_ALARM_ROUTING_EQP:
                case PlutoHistoryLogEventCode.EC_DISABLE_FAULTS:
                case PlutoHistoryLogEventCode.EC_DISABLE_FIRE_DEVICES:
                case PlutoHistoryLogEventCode.EC_DISABLE_PTR1_DEVICES:
                case PlutoHistoryLogEventCode.EC_DISABLE_PTR2_DEVICES:
                case PlutoHistoryLogEventCode.EC_DISABLE_RLY_PT:
                case PlutoHistoryLogEventCode.EC_DISABLE_PROG_RELAY_1:
                case PlutoHistoryLogEventCode.EC_DISABLE_PROG_RELAY_8:
                case PlutoHistoryLogEventCode.EC_DISABLE_PR_OUTPUT:
                case PlutoHistoryLogEventCode.EC_EVENT_FAN_CONTROLS_DISABLED:
                case PlutoHistoryLogEventCode.EC_LOGIC_ZONE_DISABLED:
                    eventcategory = PlutoEventCategory.DISABLE;
                    break;
                // Mirrors the DISABLE list above item for item. Keep the two lists paired when
                // adding a control.
                case PlutoHistoryLogEventCode.EC_REACCEPT_TEST:
                case PlutoHistoryLogEventCode.EC_ENABLE_ZONE:
                case PlutoHistoryLogEventCode.EC_ENABLE_DEVICE:
                case PlutoHistoryLogEventCode.EC_ENABLE_RELAYS:
                case PlutoHistoryLogEventCode.EC_ENABLE_PATT_DELAYS:
                case PlutoHistoryLogEventCode.EC_ENABLE_LOCAL_INPUTS:
                case PlutoHistoryLogEventCode.EC_ENABLE_ALL_SOURCES:
                case PlutoHistoryLogEventCode.EC_ENABLE_GROUP_ALL_SOURCES:
                case PlutoHistoryLogEventCode.EC_EN_ALARM_ROUTING_EQP:
                case PlutoHistoryLogEventCode.EC_ENABLE_FAULTS:
                case PlutoHistoryLogEventCode.EC_ENABLE_FIRE_DEVICES:
                case PlutoHistoryLogEventCode.EC_ENABLE_PTR1_DEVICES:
                case PlutoHistoryLogEventCode.EC_ENABLE_PTR2_DEVICES:
                case PlutoHistoryLogEventCode.EC_ENABLE_RLY_PT:
                case PlutoHistoryLogEventCode.EC_ENABLE_PROG_RELAY_1:
                case PlutoHistoryLogEventCode.EC_ENABLE_PROG_RELAY_8:
                case PlutoHistoryLogEventCode.EC_ENABLE_PR_OUTPUT:
                case PlutoHistoryLogEventCode.EC_EVENT_FAN_CONTROLS_ENABLED:
                case PlutoHistoryLogEventCode.EC_LOGIC_ZONE_ENABLED:
                    eventcategory = PlutoEventCategory.ENABLE;
                    break;
                //Control group
                case PlutoHistoryLogEventCode.EC_EVACUATE:
                case PlutoHistoryLogEventCode.EC_RESET:
                // EC_ACCEPT is a control action, distinct from EC_ACCEPT_TEST in the DISABLE
                // group.
                case PlutoHistoryLogEventCode.EC_ACCEPT:
                case PlutoHistoryLogEventCode.EC_EXTEND_DELAY:
                case PlutoHistoryLogEventCode.EC_SILENCE_SOUNDERS:
                case PlutoHistoryLogEventCode.EC_RESOUND_SOUNDERS:
                case PlutoHistoryLogEventCode.EC_SILENCE_BUZZER:
                case PlutoHistoryLogEventCode.EC_EVENT_SUPPRESS_BUZZER:
                case PlutoHistoryLogEventCode.EC_EVENT_ENABLE_BUZZER:
                    eventcategory = PlutoEventCategory.CONTROL;
                    break;
                //Test group
                case PlutoHistoryLogEventCode.EC_TEST_FIRE_ALARM:
                case PlutoHistoryLogEventCode.EC_TEST_NFI:
                case PlutoHistoryLogEventCode.EC_START_WALK_TEST:
                case PlutoHistoryLogEventCode.EC_START_WALK:
                case PlutoHistoryLogEventCode.EC_RESET_WALK_TEST:
                case PlutoHistoryLogEventCode.EC_END_WALK_TEST:
                case PlutoHistoryLogEventCode.EC_END_WALK:
                case PlutoHistoryLogEventCode.EC_OUTPUT_TEST_START:
                case PlutoHistoryLogEventCode.EC_OUTPUT_TEST_END:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_TEST_START:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_TEST_STOP:
                // EC_WALK_TEST_START joins the other walk test codes in TEST, even though its text
                // differs by a trailing space.
                case PlutoHistoryLogEventCode.EC_WALK_TEST_START:
                    eventcategory = PlutoEventCategory.TEST;
                    break;
                //Bomb IDS and Transparent actions and bomb group
                case PlutoHistoryLogEventCode.EC_BOMB_ALERT:
                case PlutoHistoryLogEventCode.EC_BOMB_ALERT_RET:
                    eventcategory = PlutoEventCategory.BOMB;
                    break;
                //Intruder alert response groups
                case PlutoHistoryLogEventCode.EC_INTRUDER_ALERT:
                case PlutoHistoryLogEventCode.EC_INTRUDER_ALERT_RET:
                    eventcategory = PlutoEventCategory.INTRUDERALERT;
                    break;
                case PlutoHistoryLogEventCode.EC_TRANSPARENT_ACTION:
                case PlutoHistoryLogEventCode.EC_TRANSPARENT_ACTION_RET:
                    eventcategory = PlutoEventCategory.TRANSPARENT;
                    break;
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_ACTIVE_EVENT:
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_INACTIVE_EVENT:
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_2_ACTIVE_EVENT:
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_2_INACTIVE_EVENT:
                    eventcategory = PlutoEventCategory.FAULTINPUT;
                    break;
                case PlutoHistoryLogEventCode.EC_SUP_SIGNAL_ACTIVE_EVENT:
                case PlutoHistoryLogEventCode.EC_SUP_SIGNAL_INACTIVE_EVENT:
                    eventcategory = PlutoEventCategory.SUPERVISORY;
                    break;
                case PlutoHistoryLogEventCode.EC_CLASS_CHANGE_START:
                case PlutoHistoryLogEventCode.EC_CLASS_CHANGE_END:
                    eventcategory = PlutoEventCategory.CLASSCHANGE;
                    break;
                case PlutoHistoryLogEventCode.EC_DETECTION_TEST_START:
                case PlutoHistoryLogEventCode.EC_DETECTION_TEST_END:
                    eventcategory = PlutoEventCategory.DETECTION;
                    break;
                case PlutoHistoryLogEventCode.EC_SERVICE_MODE_ENTRY:
                case PlutoHistoryLogEventCode.EC_SERVICE_MODE_EXIT:
                    eventcategory = PlutoEventCategory.LEVEL2;
                    break;
                // No code in this group has text in GetEventString, so these events show with an
                // empty string.
                case PlutoHistoryLogEventCode.EC_FIRE_TX_CH_1_ONLINE:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_CH_1_OFFLINE:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_CH_2_ONLINE:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_CH_2_OFFLINE:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_SYSTEM_DOWN:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_LPD_INTERFERENCE:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_SERIAL_0_TIMEOUT:
                case PlutoHistoryLogEventCode.EC_FIRE_TX_SERIAL_1_TIMEOUT:
                    eventcategory = PlutoEventCategory.FIRETRANSMISSION;
                    break;
                // EC_ARE_TIMER_RESET and EC_ARE_INPUT_INACTIVE have no text and come back empty.
                case PlutoHistoryLogEventCode.EC_ARE_INPUT_ACTIVE:
                case PlutoHistoryLogEventCode.EC_ACTIVATE_ARE_OUTPUT:
                case PlutoHistoryLogEventCode.EC_ARE_TIMER_RESET:
                case PlutoHistoryLogEventCode.EC_ARE_INPUT_INACTIVE:
                    eventcategory = PlutoEventCategory.ALARM_ROUTING;
                    break;
                // Any code not listed above falls through to FAULTINPUT, so codes with no case of
                // their own are reported in the same category as the fault input events above, not
                // as a separate unknown category.
                default:
                    // Unknown codes share the FAULTINPUT value, so the category alone cannot tell
                    // them apart from real fault input events.
                    eventcategory = PlutoEventCategory.FAULTINPUT;
                    break;
            }
            return eventcategory;
        }
    }
}
