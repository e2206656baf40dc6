/*
 * Holds one panel history log event as a settable record and turns an event code into two derived
 * values: a display text and a display category. Both lookups are switches over
 * PlutoHistoryLogEventCode that read no instance state, so code, EventString and EventCategroy
 * stay unrelated until a caller passes code to GetEventString and GetPlutoEventCategory and stores
 * the two results. The switches are kept separately, so a code can have a category but an empty
 * text. The category switch also returns the fault input category for any code it does not list.
 */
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
        /// <summary>
        /// The raw event code. Neither lookup reads it, so a typical fill is record.EventString =
        /// record.GetEventString(record.code) followed by record.EventCategroy =
        /// record.GetPlutoEventCategory(record.code).
        /// </summary>
        public PlutoHistoryLogEventCode code { get; set; }
        /// <summary>
        /// A plain int separate from PanelID. No member here relates the two, so filling one leaves
        /// the other at its default of 0.
        /// </summary>
        public int panel { get; set; }
        /// <summary>
        /// Held as an int rather than a bool, and nothing in this class checks or interprets its
        /// value.
        /// </summary>
        public int valid { get; set; }
        public TCircuitIDs circuit { get; set; }
        /// <summary>
        /// Nothing here derives this text from circuit, so two records with the same circuit can
        /// still carry different texts. Compare circuit, not circuitstr, when matching events.
        /// </summary>
        public string circuitstr { get; set; }
        public int address { get; set; }
        /// <summary>
        /// Assigned independently of address, so a default record has address 0 and addressstr
        /// null.
        /// </summary>
        public string addressstr { get; set; }
        /// <summary>
        /// These raw ints down to Zone_ref are not read by either lookup method, so any range or
        /// meaning rule for them lives in the code that fills the record.
        /// </summary>
        public int Sub_Addr_Output { get; set; }
        public int Sub_Addrs { get; set; }
        public int spare { get; set; }
        public int InpAct_Iso_Grp_No { get; set; }
        public int Zone { get; set; }
        public int Zone_ref { get; set; }
        /// <summary>
        /// Typed device kind. DeviceTypestr below is its display form and is not refreshed when
        /// this changes.
        /// </summary>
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
            // Set on every branch, default included, so the compiler's definite-assignment check
            // passes and the method returns a string for every input, never null.
            string eventString;
            // Each case sets the text and breaks, and stacked labels share one text. An enum value
            // with no label, including an integer cast to the enum that has no named member,
            // reaches default.
            switch (eventCode)
            {
                // Example: GetEventString(ev_FIRE_ALARM) gives "Fire Alarm", and
                // GetPlutoEventCategory(ev_FIRE_ALARM) gives ev_cat_FIRE_ALARM for the same code.
                case PlutoHistoryLogEventCode.ev_FIRE_ALARM:
                    eventString = "Fire Alarm";
                    break;

                // The text says Fire Alarm, but GetPlutoEventCategory puts this code in
                // ev_cat_WALK_TEST. A text search for "Fire Alarm" therefore also finds test
                // events.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_FIRE_ALARM:
                    eventString = "Test Fire Alarm";
                    break;

                case PlutoHistoryLogEventCode.ev_PLANT_ALARM:
                    eventString = "Plant Alarm";
                    break;

                // The text does not contain the word Plant, so a text search for "Plant" finds
                // only ev_PLANT_ALARM and ev_RETURN_FROM_PLANT_ALARM, not this test code, which is
                // categorised as ev_cat_WALK_TEST.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_PLANT_ALARM:
                    eventString = "Test Non-Fire Input";
                    break;

                // ev_PRE_ALARM is the only code the category switch maps to ev_cat_PRE_ALARM, and
                // it has no matching return code in either switch.
                case PlutoHistoryLogEventCode.ev_PRE_ALARM:
                    eventString = "Pre-Alarm";
                    break;

                // Evacuate, silence, resound, mute and reset all map to ev_cat_OPERATOR in
                // GetPlutoEventCategory, so they share one category even though their effects
                // differ.
                case PlutoHistoryLogEventCode.ev_EVACUATE:
                    eventString = "Evacuate";
                    break;

                case PlutoHistoryLogEventCode.ev_SILENCE:
                    eventString = "Silence Sounders";
                    break;

                case PlutoHistoryLogEventCode.ev_RESOUND:
                    eventString = "Resound Sounders";
                    break;

                // The text has a space after the slash and none before it, so an exact match must
                // use "Mute Buzzer/ Acknowledge" as written.
                case PlutoHistoryLogEventCode.ev_MUTE:
                    eventString = "Mute Buzzer/ Acknowledge";
                    break;

                case PlutoHistoryLogEventCode.ev_RESET:
                    eventString = "Reset Panel";
                    break;

                // Two separate codes give the same text, so the text alone cannot tell which code
                // the panel logged.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_SOUNDERS_START:
                // Both codes are also in ev_cat_WALK_TEST, so neither the text nor the category
                // tells them apart. Only the stored code does.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_NO_SOUNDERS_START:
                    eventString = "Walk Test Start";
                    break;

                // The auto reset code also falls in ev_cat_WALK_TEST, next to the start and end
                // codes above and below it.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_AUTO_RESET:
                    eventString = "Walk Test Reset";
                    break;

                // As with the start pair, both end codes give identical text.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_END:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_END_ALL:
                    eventString = "Walk Test End";
                    break;

                // The disable and enable pairs from here on map by code name: each disable code
                // goes to ev_cat_DISABLEMENT and its enable partner to ev_cat_ENABLEMENT in
                // GetPlutoEventCategory.
                case PlutoHistoryLogEventCode.ev_DISABLE_ZONE:
                    eventString = "Disable Full Zone";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_ZONE:
                    eventString = "Enable Full Zone";
                    break;

                // Device-level disable and enable share their categories with the zone-level pair
                // above, so only the code or text separates a zone action from a device action.
                case PlutoHistoryLogEventCode.ev_DISABLE_DEVICE:
                    eventString = "Disable Device";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_DEVICE:
                    eventString = "Enable Device";
                    break;

                // Text says All Sounders for a global action, while the category treats it like
                // any other disablement.
                case PlutoHistoryLogEventCode.ev_DISABLE_SOUNDERS:
                    eventString = "Disable All Sounders";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_SOUNDERS:
                    eventString = "Enable All Sounders";
                    break;


                // This text uses a lower-case "all", unlike the sounders pair above, so a
                // case-sensitive text match across the pairs needs each form spelled out.
                case PlutoHistoryLogEventCode.ev_DISABLE_RELAYS:
                    eventString = "Disable all RLY/CTLs";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_RELAYS:
                    eventString = "Enable all RLY/CTLs";
                    break;

                // The disable code reads "Pattern Delays OFF" and the enable code "Pattern Delays
                // ON". Their categories follow the code names: ev_cat_DISABLEMENT here,
                // ev_cat_ENABLEMENT below.
                case PlutoHistoryLogEventCode.ev_DISABLE_DELAYS:
                    eventString = "Pattern Delays OFF";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_DELAYS:
                    eventString = "Pattern Delays ON";
                    break;

                // Every fault from here through ev_LOOP_SHORT_CIRCUIT has a matching _RETURN code
                // further down with a text containing Return. The category switch puts the faults
                // in ev_cat_FAULT and those returns in ev_cat_FAULT_RETURN.
                case PlutoHistoryLogEventCode.ev_NO_REPLY_FROM_DEVICE:
                    eventString = "No Reply from Device";
                    break;

                // Though worded as a plain addition, this code is counted as ev_cat_FAULT, and its
                // return as ev_cat_FAULT_RETURN.
                case PlutoHistoryLogEventCode.ev_DEVICE_ADDED:
                    eventString = "Device Added";
                    break;

                // ev_DOUBLE_ADDRESS_RETURN below gives "Double Address Return" followed by several
                // trailing spaces.
                case PlutoHistoryLogEventCode.ev_DOUBLE_ADDRESS:
                    eventString = "Double Address";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_TYPE_CHANGED:
                    eventString = "Device Type Changed";
                    break;

                // The text shortens the code name to "Bad Device Reply", and its return keeps the
                // same wording with " Return " added.
                case PlutoHistoryLogEventCode.ev_BAD_REPLY_FROM_DEVICE:
                    eventString = "Bad Device Reply";
                    break;

                case PlutoHistoryLogEventCode.ev_INPUT_OPEN_CIRCUIT:
                    eventString = "Input Open Circuit";
                    break;

                case PlutoHistoryLogEventCode.ev_INPUT_SHORT_CIRCUIT:
                    eventString = "Input Short Circuit";
                    break;

                case PlutoHistoryLogEventCode.ev_OUTPUT_OPEN_CIRCUIT:
                    eventString = "Output Open Circuit";
                    break;

                case PlutoHistoryLogEventCode.ev_OUTPUT_SHORT_CIRCUIT:
                    eventString = "Output Short Circuit";
                    break;

                case PlutoHistoryLogEventCode.ev_LOOP_OPEN_CIRCUIT:
                    eventString = "Loop Open Circuit";
                    break;

                case PlutoHistoryLogEventCode.ev_LOOP_SHORT_CIRCUIT:
                    eventString = "Loop Short Circuit";
                    break;

                // Unlike the loop open and loop short codes, no partial short return code appears
                // in either switch, so clearing this fault has no matching Return text here.
                case PlutoHistoryLogEventCode.ev_LOOP_PARTIAL_SHORT:
                    eventString = "Loop Partial Short";
                    break;


                // The text reads "CPU Restart" and does not contain Fault, yet the category is
                // ev_cat_FAULT, so a text search for "Fault" misses it.
                case PlutoHistoryLogEventCode.ev_CPU_FAULT:
                    eventString = "CPU Restart";
                    break;

                // This has a return code, ev_LOST_MAINS_SUPPLY_RETURN, while ev_MAINS_BROWNOUT
                // just below has none in either switch.
                case PlutoHistoryLogEventCode.ev_LOST_MAINS_SUPPLY:
                    eventString = "No Mains Supply";
                    break;

                case PlutoHistoryLogEventCode.ev_MAINS_BROWNOUT:
                    eventString = "Mains Supply Low";
                    break;

                case PlutoHistoryLogEventCode.ev_EARTH_FAULT:
                    eventString = "Earth Fault";
                    break;

                // The text says Failure, and its return below gives "Battery Charger Failure
                // Return ". The text "Battery Charger Low " belongs to
                // ev_CHARGER_LOW_VOLTAGE_FAULT instead, so the word Low maps to a different code
                // than the name here suggests.
                case PlutoHistoryLogEventCode.ev_BATTERY_CHARGER_LOW:
                    eventString = "Battery Charger Failure";
                    break;

                case PlutoHistoryLogEventCode.ev_BATTERY_LOW:
                    eventString = "Battery Low";
                    break;

                // Each of the four battery faults here has a matching return code with text
                // further down, all categorised as ev_cat_FAULT_RETURN.
                case PlutoHistoryLogEventCode.ev_BATTERY_MISSING:
                    eventString = "Battery Missing";
                    break;

                case PlutoHistoryLogEventCode.ev_BATTERY_DEEP_DISCHARGE:
                    eventString = "Battery Discharged";
                    break;

                // The text abbreviates communications to "Coms", and its return text keeps that
                // spelling.
                case PlutoHistoryLogEventCode.ev_LOOP_DRIVER_BAD_REPLY:
                    eventString = "Loop Driver Bad Coms";
                    break;

                // Both checksum fault codes are categorised as ev_cat_FAULT and have no return
                // code in either switch.
                case PlutoHistoryLogEventCode.ev_PROGRAM_MEMORY_FAILED:
                    eventString = "S/W Checksum Fail";
                    break;

                case PlutoHistoryLogEventCode.ev_CONFIG_MEMORY_FAILED:
                    eventString = "Config Checksum Fail";
                    break;

                // The text says Warning, but the category is ev_cat_FAULT. ev_cat_WARNING holds
                // only the EC_FIRE_TX channel codes, none of which have text.
                case PlutoHistoryLogEventCode.ev_DEVICE_MAINTENANCE:
                    eventString = "Compensation Warning";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_LEVEL_FAULT:
                    eventString = "Device Level Fault";
                    break;

                // Categorised as ev_cat_FAULT with no return code in either switch.
                case PlutoHistoryLogEventCode.ev_AUTO_HIGH_TEST_FAILURE:
                    eventString = "Automatic Test Fail";
                    break;

                // Placed among fault texts here, but GetPlutoEventCategory puts both plant alarm
                // codes in PLANTALARM, not in FAULT or FAULTCLEAR.
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_PLANT_ALARM:
                    eventString = "Plant Alarm Return";
                    break;

                // Two codes, EC_EXT_PSU_FAULT and ev_EXT_PSU_FAULT, produce texts that differ only
                // in case: "Ext PSU Fault" here and "EXT PSU Fault" further down. Both map to
                // ev_cat_FAULT, so a case-insensitive text match merges them.
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT:
                    eventString = "Ext PSU Fault";
                    break;


                // The disable text has no space before Disabled while the enable text below has
                // one before Enabled, so the two texts are not mirror images.
                case PlutoHistoryLogEventCode.ev_DISABLE_TD:
                    eventString = "Alarm Rout.Equip.Disabled";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_TD:
                    eventString = "Alarm Rout.Equip. Enabled";
                    break;

                // Fault relay disable and enable follow the same category split as the other
                // pairs: ev_cat_DISABLEMENT and ev_cat_ENABLEMENT.
                case PlutoHistoryLogEventCode.ev_DISABLE_FAULT_RELAYS:
                    eventString = "Disable Fault Relays";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_FAULT_RELAYS:
                    eventString = "Enable Fault Relays";
                    break;

                // These three device codes are categorised as ev_cat_FAULT and have no return
                // codes in either switch.
                case PlutoHistoryLogEventCode.ev_DEVICE_FAILED_INITIALISATION:
                    eventString = "Failed to Initialise";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_INTERNAL_FAULT:
                    eventString = "Internal Fault";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_CONTAMINATED:
                    eventString = "Contamination Fault";
                    break;

                // ev_ACCEPT is an operator action in the category switch, separate from
                // EC_ACCEPT_TEST, which has no text and counts as a disablement.
                case PlutoHistoryLogEventCode.ev_ACCEPT:
                    eventString = "Accept";
                    break;

                // Shares the FIRE category with EC_FIRE_ALARM, so a category filter alone cannot
                // tell an alarm from its return.
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_FIRE_ALARM:
                    eventString = "Fire Alarm Return";
                    break;

                // The text says Group where the code name mentions an isolation group. Disable and
                // enable map to ev_cat_DISABLEMENT and ev_cat_ENABLEMENT.
                case PlutoHistoryLogEventCode.ev_DISABLE_ISOL_GRP:
                    eventString = "Disable Group";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_ISOL_GRP:
                    eventString = "Enable Group";
                    break;

                // The bomb, intruder and transparent codes come in start and return pairs. Each
                // pair shares one category (ev_cat_BOMB_ALERT, ev_cat_SECURITY,
                // ev_cat_TRANSPARENT), so only the text or code separates a start from its return.
                case PlutoHistoryLogEventCode.ev_BOMB_ALERT:
                    eventString = "Bomb Alert";
                    break;

                case PlutoHistoryLogEventCode.ev_RETURN_FROM_BOMB_ALERT:
                    eventString = "Bomb Alert Return";
                    break;

                // The text says Intruder while the code name and its category use SECURITY.
                case PlutoHistoryLogEventCode.ev_SECURITY_ALERT:
                    eventString = "Intruder Alert";
                    break;

                // The text abbreviates Return to "Ret'n", so a search for "Return" over event
                // texts does not find this event.
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_SECURITY_ALERT:
                    eventString = "Intruder Alert Ret'n";
                    break;

                case PlutoHistoryLogEventCode.ev_TRANSPARENT:
                    eventString = "Transparent Action";
                    break;

                case PlutoHistoryLogEventCode.ev_RETURN_FROM_TRANSPARENT:
                    eventString = "Transparent Action Return";
                    break;

                // The class change, detection mode and level 2 access codes are start and finish
                // pairs. Each pair gets its own category, so the category tells which activity
                // changed but not whether it began or ended.
                case PlutoHistoryLogEventCode.ev_CLASS_CHANGE_START:
                    eventString = "Class Change Start";
                    break;

                case PlutoHistoryLogEventCode.ev_CLASS_CHANGE_FINISH:
                    eventString = "Class Change Finish";
                    break;

                // The finish code's text says "End", not "Finish", unlike the class change pair
                // above.
                case PlutoHistoryLogEventCode.ev_DET_MODE_START:
                    eventString = "Detection Mode Start";
                    break;

                case PlutoHistoryLogEventCode.ev_DET_MODE_FINISH:
                    eventString = "Detection Mode End";
                    break;

                // The text says Level 2 Access while the code and its category use REM_ACCESS.
                // Match on the code rather than the wording.
                case PlutoHistoryLogEventCode.ev_REM_ACCESS_START:
                    eventString = "Level 2 Access Start";
                    break;

                case PlutoHistoryLogEventCode.ev_REM_ACCESS_FINISH:
                    eventString = "Level 2 Access End";
                    break;

                // Both fault input codes get text here. The fault input 2 codes are categorised
                // but have no text and come back empty.
                case PlutoHistoryLogEventCode.ev_FAULT_INPUT_TRIGGERED:
                    eventString = "Fault Input Triggered";
                    break;

                // Triggered and removed share ev_cat_FAULT_INPUT, so only the code or text tells
                // whether the input became active or cleared.
                case PlutoHistoryLogEventCode.ev_FAULT_INPUT_REMOVED:
                    eventString = "Fault Input Removed";
                    break;

                // Both external PSU fault event codes, including the return below, are classed as
                // FAULT, not FAULTCLEAR.
                case PlutoHistoryLogEventCode.ev_EXT_PSU_FAULT:
                    eventString = "EXT PSU Fault";
                    break;

                // Although this is a return, GetPlutoEventCategory places it in FAULT, so counting
                // FAULTCLEAR events will not include it.
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_EXT_PSU_FAULT:
                    eventString = "EXT PSU Fault Return";
                    break;

                // Local input disable and enable map to ev_cat_DISABLEMENT and ev_cat_ENABLEMENT
                // like the other global controls.
                case PlutoHistoryLogEventCode.ev_DISABLE_LOCAL_IP:
                    eventString = "Disable Local Inputs";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_LOCAL_IP:
                    eventString = "Enable Local Inputs";
                    break;

                // This code has a return, ev_DEVICE_NOT_SUPPORTED_RETURN, whose text ends in two
                // spaces.
                case PlutoHistoryLogEventCode.ev_DEVICE_NOT_SUPPORTED:
                    eventString = "Device Not Supported";
                    break;

                // The text drops the word Device from the code name. Its return appears below as
                // "Input Wiring Fault Return ".
                case PlutoHistoryLogEventCode.ev_DEVICE_INPUT_WIRING_FAULT:
                    eventString = "Input Wiring Fault";
                    break;

                // The text reads "Ext PSU Missing", so "Ext PSU" appears in the texts of three
                // codes: the two external PSU fault codes and this disconnect code. All three are
                // ev_cat_FAULT.
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_DISCONNECT:
                    eventString = "Ext PSU Missing";
                    break;

                // Missing and added LED card events are both ev_cat_FAULT, the added one appearing
                // further down as ev_ZEC_ADDED_FAULT.
                case PlutoHistoryLogEventCode.ev_ZEC_ABSENSE_FAULT:
                    eventString = "LED Card Missing";
                    break;

                // Has a return code with text, categorised as ev_cat_FAULT_RETURN.
                case PlutoHistoryLogEventCode.ev_PSU_MODULE_FAULT:
                    eventString = "PSU Module Fault";
                    break;

                // Every network text from here through ev_ID2NET_MESSAGE_DELIVERY_FAILURE starts
                // with "N/W", and every one of these codes maps to ev_cat_FAULT.
                case PlutoHistoryLogEventCode.ev_POWER_FAULT_ID2NET_BOOSTER_N:
                    eventString = "N/W Power Fault";
                    break;

                // The text contains Fire, so a text search for "Fire" finds this event even though
                // its category is not ev_cat_FIRE_ALARM.
                case PlutoHistoryLogEventCode.ev_BACKUP_FIRE_LINE_ACTIVATED:
                    eventString = "N/W Backup Fire";
                    break;

                case PlutoHistoryLogEventCode.ev_ID2NET_PRIMARY_CPU_FAULT:
                    eventString = "N/W CPU 1 Fault";
                    break;
                case PlutoHistoryLogEventCode.ev_ID2NET_SECONDARY_CPU_FAULT:
                    eventString = "N/W CPU 2 Fault";
                    break;

                case PlutoHistoryLogEventCode.ev_ID2NET__CHANNEL_1_LINK_FAULT:
                    eventString = "N/W Ch1 Link Fail";
                    break;

                case PlutoHistoryLogEventCode.ev_ID2NET__CHANNEL_2_LINK_FAULT:
                    eventString = "N/W Ch2 Link Fail";
                    break;

                // The code name has no network prefix, but its text still starts with "N/W".
                case PlutoHistoryLogEventCode.ev_COMMS_FAIL:
                    eventString = "N/W Card Comms Fail";
                    break;

                case PlutoHistoryLogEventCode.ev_ID2NET__NETWORK_RUNTIME_FAULT:
                    eventString = "N/W Runtime Fault";
                    break;

                case PlutoHistoryLogEventCode.EC_NW_CARD_FAULTY:
                    eventString = "N/W Card Faulty";
                    break;

                case PlutoHistoryLogEventCode.ev_ID2NET_MESSAGE_DELIVERY_FAILURE:
                    eventString = "N/W Msg Failure";
                    break;


                // Extend delay is an operator action in the category switch, not a test or an
                // enablement.
                case PlutoHistoryLogEventCode.ev_EXTEND_DELAY:
                    eventString = "Extend Delay";
                    break;

                // Output test start and stop are categorised as ev_cat_WALK_TEST, so that category
                // covers more than walk tests.
                case PlutoHistoryLogEventCode.ev_START_OUTPUT_TEST:
                    eventString = "Output Test Start";
                    break;

                case PlutoHistoryLogEventCode.ev_STOP_OUTPUT_TEST:
                    eventString = "Output Test Stop";
                    break;

                case PlutoHistoryLogEventCode.ev_NETWORK_PANEL_ADDED:
                    eventString = "Panel Added";
                    break;

                case PlutoHistoryLogEventCode.ev_NETWORK_PANEL_MISSING:
                    eventString = "Panel Missing";
                    break;

                // Loop limit, status and config mismatches are all ev_cat_FAULT, with no return
                // codes in either switch.
                case PlutoHistoryLogEventCode.ev_MAX_LOOPS_EXCEEDED:
                    eventString = "Max Loops Exceeded";
                    break;

                case PlutoHistoryLogEventCode.ev_PANEL_STATUS_MISMATCH:
                    eventString = "Status Mismatch";
                    break;

                case PlutoHistoryLogEventCode.ev_PANEL_CONFIG_MISMATCH:
                    eventString = "Config Mismatch";
                    break;

                case PlutoHistoryLogEventCode.ev_ZEC_ADDED_FAULT:
                    eventString = "LED Card Added";
                    break;

                // The text speaks of serial port 2, while EC_SERIAL_1_COMMS_FAIL has no text at
                // all. Both are ev_cat_FAULT.
                case PlutoHistoryLogEventCode.ev_RS232_LINK_FAULT:
                    eventString = "Serial 2 Comms Fail";
                    break;

                // Detecting a new supply is counted as ev_cat_FAULT, like the panel and card
                // additions.
                case PlutoHistoryLogEventCode.ev_NEW_AUX_SUPPLY:
                    eventString = "New Ext PSU";
                    break;

                // Fire transmission test start and end are ev_cat_WALK_TEST. The end code's text
                // says Stop rather than End.
                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_TEST_START:
                    eventString = "Fire TX Test Start";
                    break;

                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_TEST_END:
                    eventString = "Fire TX Test Stop";
                    break;

                // This code, the activate code below, and EC_ARE_TIMER_RESET and
                // EC_ARE_INPUT_INACTIVE all map to ev_cat_OUTPUT_ACTIVE.
                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_RETURN_ACTIVE:
                    eventString = "A.R.E. Alarm Input Active";
                    break;

                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_ACTIVATE:
                    // This text ends with a space.
                    eventString = "Activate Alarm Routing ";
                    break;

                // Suppress and enable buzzer are both ev_cat_OPERATOR. ev_ENABLE_BUZZER therefore
                // does not count as an enablement despite its name.
                case PlutoHistoryLogEventCode.ev_SUPPRESS_BUZZER:
                    eventString = "Suppress Buzzer";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_BUZZER:
                    eventString = "Enable Buzzer";
                    break;


                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP_FAULT:
                    // The text has two tab characters before the output number. A display that
                    // expands tabs or splits on them will show it in two parts.
                    eventString = "Aux Supply Fault\t\tOutput 1";
                    break;

                // The four flow and aspiration texts are all ev_cat_FAULT, and none has a return
                // code in either switch.
                case PlutoHistoryLogEventCode.ev_FAAST_LOW_FLOW:
                    eventString = "Low Flow Fault";
                    break;

                case PlutoHistoryLogEventCode.ev_FAAST_HIGH_FLOW:
                    eventString = "High Flow Fault";
                    break;

                case PlutoHistoryLogEventCode.ev_FAAST_ASPIRATION_FAULT:
                    eventString = "Aspiration Fault";
                    break;

                case PlutoHistoryLogEventCode.ev_FAAST_CUSTOM_FAULT:
                    eventString = "Customizable Fault";
                    break;

                // The text speaks of fire transmission while the code name speaks of external
                // system wiring. Its category is ev_cat_FAULT.
                case PlutoHistoryLogEventCode.ev_EXT_SYS_WIRING_FAULT:
                    eventString = "Fire Transmn Fault";
                    break;


                // Uses two tabs like the output 1 text, while both aux supply return texts use a
                // single tab. For example, "Aux Supply Fault\t\tOutput 2" pairs with "Aux Supply
                // Fault Return\tOutput 2 ".
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP2_FAULT:
                    eventString = "Aux Supply Fault\t\tOutput 2";
                    break;

                // The supervisory pair shares ev_cat_SUPERVISORY, so the text, not the category,
                // marks the return.
                case PlutoHistoryLogEventCode.ev_SUPERVISORY:
                    eventString = "Supervisory Signal";
                    break;

                case PlutoHistoryLogEventCode.ev_RETURN_FROM_SUPERVISORY:
                    eventString = "Supervisory Signal Return";
                    break;
                case PlutoHistoryLogEventCode.ev_OPERATIONAL_FAULT:
                    eventString = "Operational Fault";
                    break;

                // The text says Door Open while the code name says tamper input. Its return is
                // "Door Open Fault Return ".
                case PlutoHistoryLogEventCode.ev_TAMPER_INPUT_FAULT:
                    eventString = "Door Open Fault";
                    break;

                // From here through ev_ENABLE_EVENT_LOGIC, every text ends with at least one
                // space.
                case PlutoHistoryLogEventCode.ev_LOG_CORRUPTION_FAULT:
                    eventString = "Event Log Corrupted ";
                    break;

                case PlutoHistoryLogEventCode.ev_FAN_STATUS_FAULT:
                    eventString = "Fan Status Mismatch ";
                    break;

                // This text ends with two spaces, one more than its neighbours.
                case PlutoHistoryLogEventCode.ev_FAN_INPUT_FAULT:
                    eventString = "Fan Input Fault  ";
                    break;

                // Fan disable and enable follow the disablement and enablement split, while fan
                // status and input faults above are ev_cat_FAULT.
                case PlutoHistoryLogEventCode.ev_FAN_DISABLE:
                    eventString = "Fan Controls Disabled ";
                    break;

                case PlutoHistoryLogEventCode.ev_FAN_ENABLE:
                    eventString = "Fan Controls Enabled ";
                    break;

                // The text is "Battery Charger Low ", which differs from the "Battery Charger
                // Failure" text of ev_BATTERY_CHARGER_LOW.
                case PlutoHistoryLogEventCode.ev_CHARGER_LOW_VOLTAGE_FAULT:
                    eventString = "Battery Charger Low ";
                    break;

                // The text says Logic Zone, but the category is the general ev_cat_DISABLEMENT and
                // ev_cat_ENABLEMENT, not anything zone-specific.
                case PlutoHistoryLogEventCode.ev_DISABLE_EVENT_LOGIC:
                    eventString = "Logic Zone Disabled ";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_EVENT_LOGIC:
                    eventString = "Logic Zone Enabled ";
                    break;

                // Many of the return texts below keep trailing spaces of different lengths. Trim
                // before comparing or using them as keys, because two texts that look the same may
                // not be equal.
                case PlutoHistoryLogEventCode.ev_NO_REPLY_FROM_DEVICE_RETURN:
                    eventString = "No Reply from Device Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_ADDED_RETURN:
                    // Example: this text trimmed is "Device Added Return". Without trimming, an
                    // equality test against that plain form fails.
                    eventString = "Device Added Return        ";
                    break;

                case PlutoHistoryLogEventCode.ev_DOUBLE_ADDRESS_RETURN:
                    eventString = "Double Address Return      ";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_TYPE_CHANGED_RETURN:
                    eventString = "Device Type Changed Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_BAD_REPLY_FROM_DEVICE_RETURN:
                    eventString = "Bad Device Reply Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_INPUT_OPEN_CIRCUIT_RETURN:
                    eventString = "Input Open Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_INPUT_SHORT_CIRCUIT_RETURN:
                    eventString = "Input Short Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_OUTPUT_OPEN_CIRCUIT_RETURN:
                    eventString = "Output Open Circuit Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_OUTPUT_SHORT_CIRCUIT_RETURN:
                    // This text has a long run of trailing spaces, so its length differs from that
                    // of similar texts.
                    eventString = "Output Short Circuit Return        ";
                    break;

                case PlutoHistoryLogEventCode.ev_LOOP_OPEN_CIRCUIT_RETURN:
                    eventString = "Loop Open Circuit Return   ";
                    break;

                case PlutoHistoryLogEventCode.ev_LOOP_SHORT_CIRCUIT_RETURN:
                    eventString = "Loop Short Circuit Return ";
                    break;

                // Ends in two spaces, so trimming is needed before it equals "Device Not Supported
                // Return".
                case PlutoHistoryLogEventCode.ev_DEVICE_NOT_SUPPORTED_RETURN:
                    eventString = "Device Not Supported Return  ";
                    break;

                case PlutoHistoryLogEventCode.ev_LOST_MAINS_SUPPLY_RETURN:
                    eventString = "No Mains Supply Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_PSU_MODULE_FAULT_RETURN:
                    eventString = "PSU Module Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_LOOP_DRIVER_BAD_REPLY_RETURN:
                    eventString = "Loop Driver Bad Coms Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_EARTH_FAULT_RETURN:
                    eventString = "Earth Fault Return ";
                    break;

                // This return has text, but the matching fault code ev_AUX_SUPPLY_FAULT has no
                // case in this switch, so the fault shows an empty string while its return shows
                // this text.
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_FAULT_RETURN:
                    eventString = "Aux Supply Fault Return      ";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_MAINTENANCE_RETURN:
                    eventString = "Compensation Warning Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_LEVEL_FAULT_RETURN:
                    eventString = "Device Level Fault Return ";
                    break;

                // The return has text, while ev_ES_SYSTEM_FAULT itself reaches the default branch
                // and gets an empty string.
                case PlutoHistoryLogEventCode.ev_ES_SYSTEM_FAULT_RETURN:
                    eventString = "E.S. System Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_DEVICE_INPUT_WIRING_FAULT_RETURN:
                    eventString = "Input Wiring Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP_FAULT_RETURN:
                    // Contains a tab and ends with a space. Callers comparing text should expect
                    // both.
                    eventString = "Aux Supply Fault Return\tOutput 1 ";
                    break;

                // Unlike most return texts, this one has no trailing space. Its fault code
                // ev_FIRE_TX_FAULT has no text here.
                case PlutoHistoryLogEventCode.ev_FIRE_TX_FAULT_RETURN:
                    eventString = "A.R.E. Fault Return";
                    break;

                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP2_FAULT_RETURN:
                    eventString = "Aux Supply Fault Return\tOutput 2 ";
                    break;

                case PlutoHistoryLogEventCode.ev_TAMPER_INPUT_FAULT_RETURN:
                    eventString = "Door Open Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_CHARGER_LOW_VOLTAGE_FAULT_RETURN:
                    eventString = "Battery Charger Low Return ";
                    break;

                // The return text says Failure, matching ev_BATTERY_CHARGER_LOW's own text rather
                // than its code name.
                case PlutoHistoryLogEventCode.ev_BATTERY_CHARGER_LOW_RETURN:
                    eventString = "Battery Charger Failure Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_BATTERY_LOW_RETURN:
                    eventString = "Battery Low Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_BATTERY_MISSING_RETURN:
                    eventString = "Battery Missing Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_BATTERY_DEEP_DISCHARGE_RETURN:
                    eventString = "Battery Discharged Return ";
                    break;

                // No ev_BATTERY_WIRING_FAULT case appears in either switch, so only the return
                // side of this fault has a text and a category.
                case PlutoHistoryLogEventCode.ev_BATTERY_WIRING_FAULT_RETURN:
                    eventString = "Battery Wiring Fault Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_FAN_STATUS_FAULT_RETURN:
                    eventString = "Fan Status Mismatch Return ";
                    break;

                case PlutoHistoryLogEventCode.ev_FAN_INPUT_FAULT_RETURN:
                    eventString = "Fan Input Fault Return     ";
                    break;

                // This text ends in a space, unlike the "Walk Test Start" returned for
                // EC_START_WALK_TEST. An exact string match on the text therefore treats them as
                // different events.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_SELECTED_SOUNDER_START:
                    eventString = "Walk Test Start ";
                    break;

                // The programmable relay pairs map to ev_cat_DISABLEMENT and ev_cat_ENABLEMENT,
                // and their texts end with a space.
                case PlutoHistoryLogEventCode.ev_DISABLE_PRG_RLY:
                    eventString = "Programmable Relay Disabled ";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_PRG_RLY:
                    eventString = "Programmable Relay Enabled ";
                    break;

                case PlutoHistoryLogEventCode.ev_DISABLE_RLY_CARD_RLY8:
                    eventString = "Relay Card - Prog Relay 8 Disabled ";
                    break;

                case PlutoHistoryLogEventCode.ev_ENABLE_RLY_CARD_RLY8:
                    eventString = "Relay Card - Prog Relay 8 Enabled ";
                    break;

                // Classed as FAULT by GetPlutoEventCategory.
                case PlutoHistoryLogEventCode.ev_PASSCODE_NOT_CHANGED:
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
            // Returned exactly as assigned. Trailing spaces and tabs are not trimmed here.
            return eventString;
        }

        /// <summary>
        /// Sorts an event code into a display category. The result depends only on the argument,
        /// and every code yields a category because the default branch assigns one. A new code
        /// added to GetEventString needs a case here too, or it is reported under FAULTINPUT.
        /// </summary>
        public PlutoEventCategory GetPlutoEventCategory(PlutoHistoryLogEventCode event_code)
        {
            // Set by every branch, default included, so every input yields a category and none is
            // left unassigned.
            PlutoEventCategory eventcategory;
            // Stacked labels fall through to one shared assignment. C# does not allow falling from
            // one non-empty section into the next, so each group ends with break.
            switch (event_code)
            {
                //Fire group
                case PlutoHistoryLogEventCode.ev_FIRE_ALARM:
                // ev_WALK_TEST_FIRE_ALARM is not in this group. It is in ev_cat_WALK_TEST further
                // down.
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_FIRE_ALARM:
                    eventcategory = PlutoEventCategory.ev_cat_FIRE_ALARM;
                    break;
                //PreAlarm group
                case PlutoHistoryLogEventCode.ev_PRE_ALARM:
                    // The only code mapped to ev_cat_PRE_ALARM.
                    eventcategory = PlutoEventCategory.ev_cat_PRE_ALARM;
                    break;
                //Fault group
                case PlutoHistoryLogEventCode.ev_NO_REPLY_FROM_DEVICE:
                // Example: ev_LOOP_OPEN_CIRCUIT lands here as ev_cat_FAULT, while
                // ev_LOOP_OPEN_CIRCUIT_RETURN lands in ev_cat_FAULT_RETURN in the clear group
                // below.
                case PlutoHistoryLogEventCode.ev_DEVICE_ADDED:
                case PlutoHistoryLogEventCode.ev_DOUBLE_ADDRESS:
                case PlutoHistoryLogEventCode.ev_DEVICE_TYPE_CHANGED:
                case PlutoHistoryLogEventCode.ev_BAD_REPLY_FROM_DEVICE:
                case PlutoHistoryLogEventCode.ev_INPUT_OPEN_CIRCUIT:
                case PlutoHistoryLogEventCode.ev_INPUT_SHORT_CIRCUIT:
                case PlutoHistoryLogEventCode.ev_OUTPUT_OPEN_CIRCUIT:
                case PlutoHistoryLogEventCode.ev_OUTPUT_SHORT_CIRCUIT:
                case PlutoHistoryLogEventCode.ev_LOOP_OPEN_CIRCUIT:
                case PlutoHistoryLogEventCode.ev_LOOP_SHORT_CIRCUIT:
                case PlutoHistoryLogEventCode.ev_LOOP_PARTIAL_SHORT:
                case PlutoHistoryLogEventCode.ev_CPU_FAULT:
                case PlutoHistoryLogEventCode.ev_LOST_MAINS_SUPPLY:
                case PlutoHistoryLogEventCode.ev_MAINS_BROWNOUT:
                case PlutoHistoryLogEventCode.ev_EARTH_FAULT:
                case PlutoHistoryLogEventCode.ev_BATTERY_CHARGER_LOW:
                case PlutoHistoryLogEventCode.ev_BATTERY_LOW:
                case PlutoHistoryLogEventCode.ev_BATTERY_MISSING:
                case PlutoHistoryLogEventCode.ev_BATTERY_DEEP_DISCHARGE:
                case PlutoHistoryLogEventCode.ev_LOOP_DRIVER_BAD_REPLY:
                case PlutoHistoryLogEventCode.ev_PROGRAM_MEMORY_FAILED:
                case PlutoHistoryLogEventCode.ev_CONFIG_MEMORY_FAILED:
                case PlutoHistoryLogEventCode.ev_DEVICE_MAINTENANCE:
                case PlutoHistoryLogEventCode.ev_DEVICE_LEVEL_FAULT:
                case PlutoHistoryLogEventCode.ev_AUTO_HIGH_TEST_FAILURE:
                // Both external PSU fault codes sit in this group, so a text that differs only in
                // case still gives the same category.
                case PlutoHistoryLogEventCode.EC_EXT_PSU_FAULT:
                // EC_ES_SYSTEM_FAULT, EC_ARE_FAULT and several other codes in this group have no
                // text in GetEventString, so they are categorised as faults but their text is
                // empty.
                case PlutoHistoryLogEventCode.ev_ES_SYSTEM_FAULT:
                case PlutoHistoryLogEventCode.ev_DEVICE_FAILED_INITIALISATION:
                case PlutoHistoryLogEventCode.ev_DEVICE_INTERNAL_FAULT:
                case PlutoHistoryLogEventCode.ev_DEVICE_CONTAMINATED:
                // ev_FIRE_TX_FAULT has no text, but its return ev_FIRE_TX_FAULT_RETURN has text
                // and is in the clear group.
                case PlutoHistoryLogEventCode.ev_FIRE_TX_FAULT:
                case PlutoHistoryLogEventCode.ev_EXT_PSU_FAULT:
                // A return code is kept in the FAULT group here, not in the clear group below.
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_EXT_PSU_FAULT:
                // EC_EXT_PSU_COMMS_FAIL, ev_BATTERY_AGED and ev_AUX_SUPPLY_FAULT here have no case
                // in GetEventString and show an empty text.
                case PlutoHistoryLogEventCode.EC_EXT_PSU_COMMS_FAIL:
                case PlutoHistoryLogEventCode.ev_DEVICE_NOT_SUPPORTED:
                case PlutoHistoryLogEventCode.ev_DEVICE_INPUT_WIRING_FAULT:
                case PlutoHistoryLogEventCode.ev_BATTERY_AGED:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_FAULT:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_DISCONNECT:
                case PlutoHistoryLogEventCode.ev_ZEC_ABSENSE_FAULT:
                case PlutoHistoryLogEventCode.ev_PSU_MODULE_FAULT:
                case PlutoHistoryLogEventCode.ev_POWER_FAULT_ID2NET_BOOSTER_N:
                // The network backup fire event counts as a fault here, not as FIRE.
                case PlutoHistoryLogEventCode.ev_BACKUP_FIRE_LINE_ACTIVATED:
                case PlutoHistoryLogEventCode.ev_ID2NET_PRIMARY_CPU_FAULT:
                case PlutoHistoryLogEventCode.ev_ID2NET_SECONDARY_CPU_FAULT:
                case PlutoHistoryLogEventCode.ev_ID2NET__CHANNEL_1_LINK_FAULT:
                case PlutoHistoryLogEventCode.ev_ID2NET__CHANNEL_2_LINK_FAULT:
                case PlutoHistoryLogEventCode.ev_COMMS_FAIL:
                case PlutoHistoryLogEventCode.ev_ID2NET__NETWORK_RUNTIME_FAULT:
                case PlutoHistoryLogEventCode.EC_NW_CARD_FAULTY:
                case PlutoHistoryLogEventCode.ev_ID2NET_MESSAGE_DELIVERY_FAILURE:
                // Panel and card additions count as faults, so they raise the FAULT count the same
                // way a missing panel does.
                case PlutoHistoryLogEventCode.ev_NETWORK_PANEL_ADDED:
                case PlutoHistoryLogEventCode.ev_NETWORK_PANEL_MISSING:
                case PlutoHistoryLogEventCode.ev_MAX_LOOPS_EXCEEDED:
                case PlutoHistoryLogEventCode.ev_PANEL_STATUS_MISMATCH:
                case PlutoHistoryLogEventCode.ev_PANEL_CONFIG_MISMATCH:
                case PlutoHistoryLogEventCode.ev_ZEC_ADDED_FAULT:
                // EC_SERIAL_1_COMMS_FAIL has no text, while ev_RS232_LINK_FAULT on the next line
                // has "Serial 2 Comms Fail".
                case PlutoHistoryLogEventCode.EC_SERIAL_1_COMMS_FAIL:
                case PlutoHistoryLogEventCode.ev_RS232_LINK_FAULT:
                case PlutoHistoryLogEventCode.ev_NEW_AUX_SUPPLY:
                // Every code from here to EC_LOOP_CARD_MISSING except ev_AUX_SUPPLY_OP_FAULT has
                // no case in GetEventString. These faults are counted as ev_cat_FAULT but display
                // an empty text.
                case PlutoHistoryLogEventCode.ev_SYSTEM_IO_CARD_COMMS_FAIL:
                case PlutoHistoryLogEventCode.ev_SYSTEM_IO_CARD_ABSENCE_FAULT:
                case PlutoHistoryLogEventCode.ev_SYSTEM_IO_CARD_ADDED_FAULT:
                case PlutoHistoryLogEventCode.ev_ID2NET__NETWORK_CARD_MISSING:
                case PlutoHistoryLogEventCode.EC_NW_CONFIG_MISMATCH:
                case PlutoHistoryLogEventCode.EC_PRINTER_FAULT:
                case PlutoHistoryLogEventCode.EC_PRINTER_MISSING:
                case PlutoHistoryLogEventCode.EC_KEYPAD_FAULT:
                case PlutoHistoryLogEventCode.EC_DISPLAY_FAULT:
                case PlutoHistoryLogEventCode.EC_RTC_FAULT:
                case PlutoHistoryLogEventCode.EC_MEMORY_FAULT:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP_FAULT:
                case PlutoHistoryLogEventCode.EC_WATCHDOG_RESET:
                case PlutoHistoryLogEventCode.EC_LOOP_CARD_MISSING:
                // The flow and aspiration faults have text and are categorised here, with no
                // return codes in either switch.
                case PlutoHistoryLogEventCode.ev_FAAST_LOW_FLOW:
                case PlutoHistoryLogEventCode.ev_FAAST_HIGH_FLOW:
                case PlutoHistoryLogEventCode.ev_FAAST_ASPIRATION_FAULT:
                case PlutoHistoryLogEventCode.ev_FAAST_CUSTOM_FAULT:
                case PlutoHistoryLogEventCode.ev_EXT_SYS_WIRING_FAULT:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP2_FAULT:
                case PlutoHistoryLogEventCode.ev_OPERATIONAL_FAULT:
                case PlutoHistoryLogEventCode.ev_TAMPER_INPUT_FAULT:
                case PlutoHistoryLogEventCode.ev_LOG_CORRUPTION_FAULT:
                case PlutoHistoryLogEventCode.ev_FAN_STATUS_FAULT:
                case PlutoHistoryLogEventCode.ev_FAN_INPUT_FAULT:
                case PlutoHistoryLogEventCode.ev_CHARGER_LOW_VOLTAGE_FAULT:
                // Counted as a fault even though it records a configuration state, not hardware.
                case PlutoHistoryLogEventCode.ev_PASSCODE_NOT_CHANGED:
                    // One assignment serves the whole fault group, so adding a fault code needs
                    // only another label above this line.
                    eventcategory = PlutoEventCategory.ev_cat_FAULT;
                    break;
                //Clear event group
                case PlutoHistoryLogEventCode.ev_NO_REPLY_FROM_DEVICE_RETURN:
                case PlutoHistoryLogEventCode.ev_DEVICE_ADDED_RETURN:
                case PlutoHistoryLogEventCode.ev_DOUBLE_ADDRESS_RETURN:
                case PlutoHistoryLogEventCode.ev_DEVICE_TYPE_CHANGED_RETURN:
                case PlutoHistoryLogEventCode.ev_BAD_REPLY_FROM_DEVICE_RETURN:
                case PlutoHistoryLogEventCode.ev_INPUT_OPEN_CIRCUIT_RETURN:
                case PlutoHistoryLogEventCode.ev_INPUT_SHORT_CIRCUIT_RETURN:
                case PlutoHistoryLogEventCode.ev_OUTPUT_OPEN_CIRCUIT_RETURN:
                case PlutoHistoryLogEventCode.ev_OUTPUT_SHORT_CIRCUIT_RETURN:
                case PlutoHistoryLogEventCode.ev_LOOP_OPEN_CIRCUIT_RETURN:
                case PlutoHistoryLogEventCode.ev_LOOP_SHORT_CIRCUIT_RETURN:
                case PlutoHistoryLogEventCode.ev_DEVICE_NOT_SUPPORTED_RETURN:
                case PlutoHistoryLogEventCode.ev_LOST_MAINS_SUPPLY_RETURN:
                case PlutoHistoryLogEventCode.ev_PSU_MODULE_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_LOOP_DRIVER_BAD_REPLY_RETURN:
                case PlutoHistoryLogEventCode.ev_EARTH_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_DEVICE_MAINTENANCE_RETURN:
                case PlutoHistoryLogEventCode.ev_DEVICE_LEVEL_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_ES_SYSTEM_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_DEVICE_INPUT_WIRING_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_FIRE_TX_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_AUX_SUPPLY_OP2_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_TAMPER_INPUT_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_CHARGER_LOW_VOLTAGE_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_BATTERY_CHARGER_LOW_RETURN:
                case PlutoHistoryLogEventCode.ev_BATTERY_LOW_RETURN:
                case PlutoHistoryLogEventCode.ev_BATTERY_MISSING_RETURN:
                case PlutoHistoryLogEventCode.ev_BATTERY_DEEP_DISCHARGE_RETURN:
                case PlutoHistoryLogEventCode.ev_BATTERY_WIRING_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_FAN_STATUS_FAULT_RETURN:
                case PlutoHistoryLogEventCode.ev_FAN_INPUT_FAULT_RETURN:
                    // One assignment for all the return codes above. ev_RETURN_FROM_EXT_PSU_FAULT
                    // is not among them.
                    eventcategory = PlutoEventCategory.ev_cat_FAULT_RETURN;
                    break;
                //Plant alarm group
                case PlutoHistoryLogEventCode.ev_PLANT_ALARM:
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_PLANT_ALARM:
                    eventcategory = PlutoEventCategory.ev_cat_PLANT_ALARM;
                    break;

                //Global control Dis/Enable
                case PlutoHistoryLogEventCode.EC_ACCEPT_TEST:
                // EC_ACCEPT_TEST has no text in GetEventString, so it is counted as a disablement
                // with an empty description.
                case PlutoHistoryLogEventCode.ev_DISABLE_ZONE:
                case PlutoHistoryLogEventCode.ev_DISABLE_DEVICE:
                case PlutoHistoryLogEventCode.ev_DISABLE_RELAYS:
                case PlutoHistoryLogEventCode.ev_DISABLE_DELAYS:
                case PlutoHistoryLogEventCode.ev_DISABLE_LOCAL_IP:
                case PlutoHistoryLogEventCode.ev_DISABLE_SOUNDERS:
                case PlutoHistoryLogEventCode.ev_DISABLE_ISOL_GRP:
                case PlutoHistoryLogEventCode.ev_DISABLE_TD:
                case PlutoHistoryLogEventCode.ev_DISABLE_FAULT_RELAYS:
                // ev_DISABLE_FIRE_CONTROL and the four EC_ codes after it have no text, nor do
                // their enable partners below. They are categorised but display an empty string.
                case PlutoHistoryLogEventCode.ev_DISABLE_FIRE_CONTROL:
                case PlutoHistoryLogEventCode.EC_DISABLE_PTR1_DEVICES:
                case PlutoHistoryLogEventCode.EC_DISABLE_PTR2_DEVICES:
                case PlutoHistoryLogEventCode.EC_DISABLE_RLY_PT:
                case PlutoHistoryLogEventCode.EC_DISABLE_PROG_RELAY_1:
                case PlutoHistoryLogEventCode.ev_DISABLE_RLY_CARD_RLY8:
                case PlutoHistoryLogEventCode.ev_DISABLE_PRG_RLY:
                case PlutoHistoryLogEventCode.ev_FAN_DISABLE:
                case PlutoHistoryLogEventCode.ev_DISABLE_EVENT_LOGIC:
                    eventcategory = PlutoEventCategory.ev_cat_DISABLEMENT;
                    break;
                // Mirrors the DISABLE list above item for item. Keep the two lists paired when
                // adding a control.
                case PlutoHistoryLogEventCode.EC_REACCEPT_TEST:
                case PlutoHistoryLogEventCode.ev_ENABLE_ZONE:
                case PlutoHistoryLogEventCode.ev_ENABLE_DEVICE:
                case PlutoHistoryLogEventCode.ev_ENABLE_RELAYS:
                case PlutoHistoryLogEventCode.ev_ENABLE_DELAYS:
                case PlutoHistoryLogEventCode.ev_ENABLE_LOCAL_IP:
                case PlutoHistoryLogEventCode.ev_ENABLE_SOUNDERS:
                case PlutoHistoryLogEventCode.ev_ENABLE_ISOL_GRP:
                case PlutoHistoryLogEventCode.ev_ENABLE_TD:
                case PlutoHistoryLogEventCode.ev_ENABLE_FAULT_RELAYS:
                case PlutoHistoryLogEventCode.ev_ENABLE_FIRE_CONTROL:
                case PlutoHistoryLogEventCode.EC_ENABLE_PTR1_DEVICES:
                case PlutoHistoryLogEventCode.EC_ENABLE_PTR2_DEVICES:
                case PlutoHistoryLogEventCode.EC_ENABLE_RLY_PT:
                case PlutoHistoryLogEventCode.EC_ENABLE_PROG_RELAY_1:
                case PlutoHistoryLogEventCode.ev_ENABLE_RLY_CARD_RLY8:
                case PlutoHistoryLogEventCode.ev_ENABLE_PRG_RLY:
                case PlutoHistoryLogEventCode.ev_FAN_ENABLE:
                case PlutoHistoryLogEventCode.ev_ENABLE_EVENT_LOGIC:
                    eventcategory = PlutoEventCategory.ev_cat_ENABLEMENT;
                    break;
                //Control group
                case PlutoHistoryLogEventCode.ev_EVACUATE:
                case PlutoHistoryLogEventCode.ev_RESET:
                // EC_ACCEPT is a control action, distinct from EC_ACCEPT_TEST in the DISABLE
                // group.
                case PlutoHistoryLogEventCode.ev_ACCEPT:
                case PlutoHistoryLogEventCode.ev_EXTEND_DELAY:
                case PlutoHistoryLogEventCode.ev_SILENCE:
                case PlutoHistoryLogEventCode.ev_RESOUND:
                case PlutoHistoryLogEventCode.ev_MUTE:
                // Both buzzer codes are operator actions, so filtering on ev_cat_ENABLEMENT does
                // not list ev_ENABLE_BUZZER.
                case PlutoHistoryLogEventCode.ev_SUPPRESS_BUZZER:
                case PlutoHistoryLogEventCode.ev_ENABLE_BUZZER:
                    eventcategory = PlutoEventCategory.ev_cat_OPERATOR;
                    break;
                //Test group
                case PlutoHistoryLogEventCode.ev_WALK_TEST_FIRE_ALARM:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_PLANT_ALARM:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_SOUNDERS_START:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_NO_SOUNDERS_START:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_AUTO_RESET:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_END:
                case PlutoHistoryLogEventCode.ev_WALK_TEST_END_ALL:
                case PlutoHistoryLogEventCode.ev_START_OUTPUT_TEST:
                case PlutoHistoryLogEventCode.ev_STOP_OUTPUT_TEST:
                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_TEST_START:
                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_TEST_END:
                // EC_WALK_TEST_START joins the other walk test codes in TEST, even though its text
                // differs by a trailing space.
                case PlutoHistoryLogEventCode.ev_WALK_TEST_SELECTED_SOUNDER_START:
                    eventcategory = PlutoEventCategory.ev_cat_WALK_TEST;
                    break;
                //Bomb IDS and Transparent actions and bomb group
                case PlutoHistoryLogEventCode.ev_BOMB_ALERT:
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_BOMB_ALERT:
                    eventcategory = PlutoEventCategory.ev_cat_BOMB_ALERT;
                    break;
                //Intruder alert response groups
                case PlutoHistoryLogEventCode.ev_SECURITY_ALERT:
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_SECURITY_ALERT:
                    eventcategory = PlutoEventCategory.ev_cat_SECURITY;
                    break;
                case PlutoHistoryLogEventCode.ev_TRANSPARENT:
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_TRANSPARENT:
                    eventcategory = PlutoEventCategory.ev_cat_TRANSPARENT;
                    break;
                // Every code that has a text in GetEventString also has a case in this switch, so
                // the default below catches only codes with no text. Such a code comes back with
                // an empty text and ev_cat_FAULT_INPUT.
                case PlutoHistoryLogEventCode.ev_FAULT_INPUT_TRIGGERED:
                case PlutoHistoryLogEventCode.ev_FAULT_INPUT_REMOVED:
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_2_ACTIVE_EVENT:
                case PlutoHistoryLogEventCode.EC_FAULT_INPUT_2_INACTIVE_EVENT:
                    eventcategory = PlutoEventCategory.ev_cat_FAULT_INPUT;
                    break;
                // The supervisory alert and its return share one category.
                case PlutoHistoryLogEventCode.ev_SUPERVISORY:
                case PlutoHistoryLogEventCode.ev_RETURN_FROM_SUPERVISORY:
                    eventcategory = PlutoEventCategory.ev_cat_SUPERVISORY;
                    break;
                // The class change start and finish codes share ev_cat_CLASS_CHANGE.
                case PlutoHistoryLogEventCode.ev_CLASS_CHANGE_START:
                case PlutoHistoryLogEventCode.ev_CLASS_CHANGE_FINISH:
                    eventcategory = PlutoEventCategory.ev_cat_CLASS_CHANGE;
                    break;
                // The detection mode start and finish codes share ev_cat_DET_MODE_TRIGGER.
                case PlutoHistoryLogEventCode.ev_DET_MODE_START:
                case PlutoHistoryLogEventCode.ev_DET_MODE_FINISH:
                    eventcategory = PlutoEventCategory.ev_cat_DET_MODE_TRIGGER;
                    break;
                // The access start and finish codes share ev_cat_REM_ACCESS_TRIGGER.
                case PlutoHistoryLogEventCode.ev_REM_ACCESS_START:
                case PlutoHistoryLogEventCode.ev_REM_ACCESS_FINISH:
                    eventcategory = PlutoEventCategory.ev_cat_REM_ACCESS_TRIGGER;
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
                    eventcategory = PlutoEventCategory.ev_cat_WARNING;
                    break;
                // EC_ARE_TIMER_RESET and EC_ARE_INPUT_INACTIVE have no text and come back empty.
                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_RETURN_ACTIVE:
                // The activate code's text ends with a space, while the input active code above
                // has none. Both take this category.
                case PlutoHistoryLogEventCode.ev_FIRE_TRANSM_ACTIVATE:
                case PlutoHistoryLogEventCode.EC_ARE_TIMER_RESET:
                case PlutoHistoryLogEventCode.EC_ARE_INPUT_INACTIVE:
                    eventcategory = PlutoEventCategory.ev_cat_OUTPUT_ACTIVE;
                    break;
                // Any code not listed above falls through to FAULTINPUT, so codes with no case of
                // their own are reported in the same category as the fault input events above, not
                // as a separate unknown category.
                default:
                    // Unknown codes share the FAULTINPUT value, so the category alone cannot tell
                    // them apart from real fault input events.
                    eventcategory = PlutoEventCategory.ev_cat_FAULT_INPUT;
                    break;
            }
            // The value returned depends only on event_code, so repeated calls with the same code
            // always give the same category.
            return eventcategory;
        }
    }
}
