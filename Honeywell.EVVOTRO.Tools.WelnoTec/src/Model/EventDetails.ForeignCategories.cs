/*
 * Decodes one fixed-size history-log record from a byte buffer into date, time, event code, loop,
 * address and zone fields, then derives a display string and a category from the event code. The
 * byte constructor reads fourteen consecutive bytes starting at the caller's index and advances
 * that shared index through ref, so a caller can decode back-to-back records from one buffer. The
 * display string comes from a resource lookup keyed on the enum member's name. The category comes
 * from a large switch that groups event codes, and any unlisted code falls back to System. The
 * loop byte is split into a loop number and three flag bits.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.WelnoTec.Resource;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections;
using System.Resources;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// This class holds the event details.
    /// </summary>
    public class EventDetails : BaseDataModel
    {
        #region Properties

        /// <summary>
        /// Refers to the Panel Id
        /// </summary>
        public int PanelID { get; set; }

        /// <summary>
        /// Day of the event
        /// </summary>
        public int Day { get; private set; }

        /// <summary>
        /// Month of the event
        /// </summary>
        public int Month { get; private set; }

        /// <summary>
        /// Year of the event
        /// </summary>
        public int Year { get; private set; }

        /// <summary>
        /// Hours at which the event occured in 24 hour format
        /// </summary>
        public int Hours { get; private set; }

        /// <summary>
        /// The minute at which the event occured
        /// </summary>
        public int Minutes { get; private set; }

        /// <summary>
        /// The second at which the event occured
        /// </summary>
        public int Second { get; private set; }

        /// <summary>
        /// The Event code
        /// </summary>
        public HistoryLogEventCode EventCode { get; private set; }

        /// <summary>
        /// The Loop No
        /// </summary>
        public int LoopNo { get; private set; }

        /// <summary>
        /// The Address
        /// </summary>
        public int Address { get; private set; }

        /// <summary>
        /// The subaddress
        /// </summary>
        public int SubAddress { get; private set; }

        /// <summary>
        /// The zone no
        /// </summary>
        public int ZoneNo { get; private set; }

        /// <summary>
        /// The zone reference no
        /// </summary>
        public int ZoneRefNo { get; private set; }

        /// <summary>
        /// The group no
        /// </summary>
        public int GroupNo { get; private set; }

        /// <summary>
        /// The Node
        /// </summary>
        public int Node { get; private set; }

        /// <summary>
        /// A boolean value indicating if the group not is invalid
        /// </summary>
        public bool GroupNoInValid { get; private set; }

        /// <summary>
        /// A boolean value indicating if the value is peripheral
        /// </summary>
        public bool Peripheral { get; private set; }

        /// <summary>
        /// A boolean value indicating that the zone no is invalud
        /// </summary>
        public bool ZoneNoInvalid { get; private set; }

        /// <summary>
        /// The event string thta will be displayed in the log 
        /// grid
        /// </summary>
        public string EventString { get; private set; }

        /// <summary>
        /// Gets the event category of the event 
        /// </summary>
        public EventCategory EventCategroy { get; private set; }

        /// <summary>
        /// Refers to the application version.
        /// </summary>
        public int AppVersion { get; set; }
       
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EventDetails()
        {

        }

        /// <summary>
        /// Parameterised constructor
        /// </summary>
        /// <param name="byteData"></param>
        /// <param name="i"></param>
        public EventDetails(byte[] byteData, ref int i)
        {
            // Bytes are read in this fixed order: day, month, year offset, hour, minute, second,
            // event code, packed loop/flags byte, address, subaddress, zone, zone reference, group
            // and node, fourteen in all. Each read post-increments the caller's index. The buffer
            // length is not checked, so fewer than fourteen bytes left from i throws
            // IndexOutOfRangeException, and i stays advanced past whatever was read before the
            // failure.
            Day = Convert.ToInt32(byteData[i++]);
            Month = Convert.ToInt32(byteData[i++]);
            // The stored byte is an offset from 2000, so values 0 to 255 give years 2000 to 2255;
            // a byte of 7 becomes 2007.
            Year = 2000 + Convert.ToInt32(byteData[i++]);
            // Day, month, hour, minute and second are taken as raw byte values with no range
            // check, so a byte of 99 here simply yields 99.
            Hours = Convert.ToInt32(byteData[i++]);
            Minutes = Convert.ToInt32(byteData[i++]);
            Second = Convert.ToInt32(byteData[i++]);
            // Any byte value casts to the enum, including values with no named member. For such a
            // value ToString returns its digits, so the resource lookup uses that digit string as
            // its key and the category switch falls to its default.
            EventCode = (HistoryLogEventCode)Convert.ToInt32(byteData[i++]);
            // This call and the next depend only on EventCode, so they must come after it is
            // assigned. They consume no bytes, so moving them does not shift the index.
            GetEventString(EventCode);
            GetEventCategory(EventCode);
            // The eighth byte packs the loop number together with three flags, so it goes through
            // GetLoopNo instead of a plain conversion.
            GetLoopNo(byteData[i++]);
            Address = Convert.ToInt32(byteData[i++]);
            SubAddress = Convert.ToInt32(byteData[i++]);
            ZoneNo = Convert.ToInt32(byteData[i++]);
            ZoneRefNo = Convert.ToInt32(byteData[i++]);
            GroupNo = Convert.ToInt32(byteData[i++]);
            // Node is the last of the fourteen bytes, so after this read i has advanced by exactly
            // fourteen. That matches the stride EventLogEntry uses when it skips 0xFD-marked
            // records.
            Node = Convert.ToInt32(byteData[i++]);
        }

        /// <summary>
        /// Looks up the display text whose resource key is the enum member's name, for example the
        /// key "Alarm" for HistoryLogEventCode.Alarm, in the ResEventLog resources.
        /// </summary>
        private void GetEventString(HistoryLogEventCode eventcode)
        {
            // A new ResourceManager is built on every call, so once per decoded record;
            // GetString(name) resolves against the current UI culture.
            ResourceManager _resourceManager = new ResourceManager(typeof(ResEventLog));
            // ResourceManager.GetString returns null when no resource has that name, so
            // EventString can be null and anything displaying it has to allow for that.
            EventString = _resourceManager.GetString(eventcode.ToString());
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets EventCategroy as a side effect instead of returning a value. Many codes share one
        /// category through stacked case labels, so the grouping lives only in these labels.
        /// </summary>
        private void GetEventCategory(HistoryLogEventCode eventcode)
        {
            // Every path, default included, assigns EventCategroy exactly once.
            switch (eventcode)
            {

                // Activation and LoopRestart both map to Activations; walk-test activations are
                // not here but under Application below.
                case HistoryLogEventCode.Activation:
                case HistoryLogEventCode.LoopRestart:
                    EventCategroy = EventCategory.Activations;
                    break;

                // Alarm is the only code that maps to Alarms.
                case HistoryLogEventCode.Alarm:
                    EventCategroy = EventCategory.Alarms;
                    break;

                // Walk-test events, every numbered CoGroup activation from 1 to 52, and the
                // sounder-tone and zonal walk-test output codes below share Application. A CoGroup
                // number beyond 52 would need its own label here, or it lands in System through
                // the default.
                case HistoryLogEventCode.WalkTestActivation:
                case HistoryLogEventCode.WalkTestEvacuate:
                case HistoryLogEventCode.WalkTestContActivation:
                case HistoryLogEventCode.WalkTestCoGroup1Activation:
                case HistoryLogEventCode.WalkTestCoGroup2Activation:
                case HistoryLogEventCode.WalkTestCoGroup3Activation:
                case HistoryLogEventCode.WalkTestCoGroup4Activation:
                case HistoryLogEventCode.WalkTestCoGroup5Activation:
                case HistoryLogEventCode.WalkTestCoGroup6Activation:
                case HistoryLogEventCode.WalkTestCoGroup7Activation:
                case HistoryLogEventCode.WalkTestCoGroup8Activation:
                case HistoryLogEventCode.WalkTestCoGroup9Activation:
                case HistoryLogEventCode.WalkTestCoGroup10Activation:
                case HistoryLogEventCode.WalkTestCoGroup11Activation:
                case HistoryLogEventCode.WalkTestCoGroup12Activation:
                case HistoryLogEventCode.WalkTestCoGroup13Activation:
                case HistoryLogEventCode.WalkTestCoGroup14Activation:
                case HistoryLogEventCode.WalkTestCoGroup15Activation:
                case HistoryLogEventCode.WalkTestCoGroup16Activation:
                case HistoryLogEventCode.WalkTestCoGroup17Activation:
                case HistoryLogEventCode.WalkTestCoGroup18Activation:
                case HistoryLogEventCode.WalkTestCoGroup19Activation:
                case HistoryLogEventCode.WalkTestCoGroup20Activation:
                case HistoryLogEventCode.WalkTestCoGroup21Activation:
                case HistoryLogEventCode.WalkTestCoGroup22Activation:
                case HistoryLogEventCode.WalkTestCoGroup23Activation:
                case HistoryLogEventCode.WalkTestCoGroup24Activation:
                case HistoryLogEventCode.WalkTestCoGroup25Activation:
                case HistoryLogEventCode.WalkTestCoGroup26Activation:
                case HistoryLogEventCode.WalkTestCoGroup27Activation:
                case HistoryLogEventCode.WalkTestCoGroup28Activation:
                case HistoryLogEventCode.WalkTestCoGroup29Activation:
                case HistoryLogEventCode.WalkTestCoGroup30Activation:
                case HistoryLogEventCode.WalkTestCoGroup31Activation:
                case HistoryLogEventCode.WalkTestCoGroup32Activation:
                case HistoryLogEventCode.WalkTestCoGroup33Activation:
                case HistoryLogEventCode.WalkTestCoGroup34Activation:
                case HistoryLogEventCode.WalkTestCoGroup35Activation:
                case HistoryLogEventCode.WalkTestCoGroup36Activation:
                case HistoryLogEventCode.WalkTestCoGroup37Activation:
                case HistoryLogEventCode.WalkTestCoGroup38Activation:
                case HistoryLogEventCode.WalkTestCoGroup39Activation:
                case HistoryLogEventCode.WalkTestCoGroup40Activation:
                case HistoryLogEventCode.WalkTestCoGroup41Activation:
                case HistoryLogEventCode.WalkTestCoGroup42Activation:
                case HistoryLogEventCode.WalkTestCoGroup43Activation:
                case HistoryLogEventCode.WalkTestCoGroup44Activation:
                case HistoryLogEventCode.WalkTestCoGroup45Activation:
                case HistoryLogEventCode.WalkTestCoGroup46Activation:
                case HistoryLogEventCode.WalkTestCoGroup47Activation:
                case HistoryLogEventCode.WalkTestCoGroup48Activation:
                case HistoryLogEventCode.WalkTestCoGroup49Activation:
                case HistoryLogEventCode.WalkTestCoGroup50Activation:
                case HistoryLogEventCode.WalkTestCoGroup51Activation:
                case HistoryLogEventCode.WalkTestCoGroup52Activation:
                case HistoryLogEventCode.WalkTestDoors:
                case HistoryLogEventCode.WalkTestPreAlarm:
                case HistoryLogEventCode.WalkTestSounderRelays:
                case HistoryLogEventCode.LedPanel:
                case HistoryLogEventCode.DO_1:
                case HistoryLogEventCode.DO_2:
                case HistoryLogEventCode.ATVS:
                case HistoryLogEventCode.DeluxeSounderpreAlarmALM:
                case HistoryLogEventCode.DeluxeSounderpreAlarmPAA:
                case HistoryLogEventCode.SFP_GroupActivation:
                case HistoryLogEventCode.FreeWalkTest:
                case HistoryLogEventCode.WalkTestAlarmSignalForCallpoint:
                case HistoryLogEventCode.WalkTestAlarmSignalForVESDA:
                case HistoryLogEventCode.WalkTestAlarmSignalForZenrerioZXPModules:
                case HistoryLogEventCode.WalkTestAlarmSignalForIntrinsicallySafeModule:
                case HistoryLogEventCode.WalkTestAlarmSignalForFourAnalogueDetectors:
                case HistoryLogEventCode.WalkTestBeamAlarmSignalWithIV:
                case HistoryLogEventCode.WalkTestBeamAlarmSignalWithoutIV:
                case HistoryLogEventCode.WalkTestAlarmSignalForAllZenrerioZXPModuleTypes:
                case HistoryLogEventCode.WalkTestAlarmSignalForZenrerioZXP2GasDetector:
                case HistoryLogEventCode.WalkTestAlarmSignalForZenrerioZXP2GSensorEntleyFs1:
                case HistoryLogEventCode.WalkTestAlarmSignalForASDSaturnEntleyFsa2Laminar:
                case HistoryLogEventCode.WalkTestAlarmPreAlarmSignalSounderTone:
                case HistoryLogEventCode.SineWaveSounder:
                case HistoryLogEventCode.Low:
                case HistoryLogEventCode.Lowmid:
                case HistoryLogEventCode.Highmid:
                case HistoryLogEventCode.High:
                case HistoryLogEventCode.DoubleLow:
                case HistoryLogEventCode.Legacy:
                case HistoryLogEventCode.FourLow:
                case HistoryLogEventCode.FourLowmid:
                case HistoryLogEventCode.FourHighmid:
                case HistoryLogEventCode.FourHigh:
                case HistoryLogEventCode.SineWaveHorn:
                case HistoryLogEventCode.EmotiveHorn:
                case HistoryLogEventCode.EmotiveSounder:
                case HistoryLogEventCode.WT_ZonalWalkTestWalkTestButton:
                case HistoryLogEventCode.WT_ZonalWalkTestPrealarmLed:
                case HistoryLogEventCode.WT_ZonalWalkTestAlarmLed:
                case HistoryLogEventCode.WT_ZonalWalkTestSounderOutput:
                    EventCategroy = EventCategory.Application;
                    break;

                // Both communication failure codes map to CommunicationFails.
                // LoopCommunicationFault is not here; it is grouped under Loops further down.
                case HistoryLogEventCode.CommsFail:
                case HistoryLogEventCode.NetworkPanelFail:
                    EventCategroy = EventCategory.CommunicationFails;
                    break;

                // Defect, CO, group, soak-timer, auto-test, dirty and zone-defect codes map to
                // Device. So do INPUTA to INPUTD, MIC1 to MIC5 and the zonal walk-test closure
                // results. Device is a different category from Devices, which is used for added,
                // removed and replaced devices.
                case HistoryLogEventCode.Defect_Fire:
                case HistoryLogEventCode.Defect_Fault:
                case HistoryLogEventCode.Defect_Disablement:
                case HistoryLogEventCode.Defect_Unused:
                case HistoryLogEventCode.Defect_Confirmed_Fire:
                case HistoryLogEventCode.Defect_User:
                case HistoryLogEventCode.CODefect_Fire:
                case HistoryLogEventCode.CODefect_Disablement:
                case HistoryLogEventCode.CODefect_Fault:
                case HistoryLogEventCode.GroupDefect_Fire:
                case HistoryLogEventCode.GroupDefect_Disablement:
                case HistoryLogEventCode.GroupDefect_Fault:
                case HistoryLogEventCode.GroupDefect_User:
                case HistoryLogEventCode.SoakTimer_Fire:
                case HistoryLogEventCode.SoakTimer_Disablement:
                case HistoryLogEventCode.SoakTimer_Fault:
                case HistoryLogEventCode.AutoTest_Fire:
                case HistoryLogEventCode.AutoTest_Disablement:
                case HistoryLogEventCode.AutoTest_Fault:
                case HistoryLogEventCode.Dirty_Fire:
                case HistoryLogEventCode.Dirty_Disablement:
                case HistoryLogEventCode.Dirty_Fault:
                case HistoryLogEventCode.Dirty_Unused:
                case HistoryLogEventCode.Dirty_User:
                case HistoryLogEventCode.Dirty_Confirmed_Fire:
                case HistoryLogEventCode.Fire_ZoneDefectDefect:
                case HistoryLogEventCode.Fire_ZoneDefectAltitude:
                case HistoryLogEventCode.Fire_ZoneDefectDisablement:
                case HistoryLogEventCode.Fire_ZoneDefectUnused:
                case HistoryLogEventCode.Fire_ZoneDefectConfirmedFire:
                case HistoryLogEventCode.Fire_ZoneDefectUser:
                case HistoryLogEventCode.CO_ZoneDefectDefect:
                case HistoryLogEventCode.CO_ZoneDefectDisablement:
                case HistoryLogEventCode.CO_ZoneDefectAltitude:
                case HistoryLogEventCode.CO_ZoneDefectUnused:
                case HistoryLogEventCode.CO_ZoneDefectUser:
                case HistoryLogEventCode.ZNA:
                case HistoryLogEventCode.ZoneDefectPreAlarms:
                case HistoryLogEventCode.LoopCommsFailureFire_ZoneDefect:
                case HistoryLogEventCode.LoopCommsFailureCO_ZoneDefect:
                case HistoryLogEventCode.INPUTA:
                case HistoryLogEventCode.INPUTB:
                case HistoryLogEventCode.INPUTC:
                case HistoryLogEventCode.INPUTD:
                case HistoryLogEventCode.MIC1:
                case HistoryLogEventCode.MIC2:
                case HistoryLogEventCode.MIC3:
                case HistoryLogEventCode.MIC4:
                case HistoryLogEventCode.MIC5:
                case HistoryLogEventCode.Defects_InhibitWalkTest:
                case HistoryLogEventCode.Cause_Fire_ZoneDefect_SoullantZoneClosedDuringWalkTest:
                case HistoryLogEventCode.Cause_CO_ZoneDefect_SoullantZoneClosedDuringWalkTest:
                case HistoryLogEventCode.Return_Fire_ZoneDefect_SoullantZoneClosedDuringWalkTest:
                case HistoryLogEventCode.Return_CO_ZoneDefect_SoullantZoneClosedDuringWalkTest:
                case HistoryLogEventCode.HistoryInformation_NoOfZonesTryingToBeClosed:
                case HistoryLogEventCode.WalkTest_AlarmResetIgnored:
                case HistoryLogEventCode.WalkTest_ZoneInWalkTestItWillNotBeInhibited:
                case HistoryLogEventCode.WT_ZonalWalkTestClosedTheZoneWasClosedSuccessfullyDuringTheZonalWalkTest:
                case HistoryLogEventCode.WT_ZonalWalkTestClosedIgnoredClosingTheZoneDuringZoneWalkTestIsNotPossible:
                case HistoryLogEventCode.WT_ZonalWalkTestClosed_IgnoredThisFunctionIsOnlyAvailableWhileTheZoneWalkTestIsRunning:

                    EventCategroy = EventCategory.Device;
                    break;

                // Fault and PanelWarning are the only codes in Faults; the fault-bus switch faults
                // go to Loops instead.
                case HistoryLogEventCode.Fault:
                case HistoryLogEventCode.PanelWarning:
                    EventCategroy = EventCategory.Faults;
                    break;

                // Inhibit is the only code that maps to Inhibits.
                case HistoryLogEventCode.Inhibit:
                    EventCategroy = EventCategory.Inhibits;
                    break;

                // Panel housekeeping, modification, startup, clock, board data, several BPSU
                // readings and battery log signals map to System explicitly. Other BPSU readings
                // go to PowerSupply further down, so the BPSU prefix alone does not decide the
                // category.
                case HistoryLogEventCode.PanelMessageLogEntry:
                case HistoryLogEventCode.PanelInitialisationPowerOnReset:
                case HistoryLogEventCode.OverrideTestMode:
                case HistoryLogEventCode.LEDPanelPower:
                case HistoryLogEventCode.ManualEvacuationEvent:
                case HistoryLogEventCode.PanelPower_Bowthorpe_E2100_N_Type_and_Desmi_2000:
                case HistoryLogEventCode.PanelSystemSettings:
                case HistoryLogEventCode.LedPanelSystemSettings:
                case HistoryLogEventCode.ModificationTrigger:
                case HistoryLogEventCode.ModificationAcknowledgedPendingPermission:
                case HistoryLogEventCode.ModificationAcknowledgedUnexpancted:
                case HistoryLogEventCode.ModificationReject:
                case HistoryLogEventCode.ModificationExtended:
                case HistoryLogEventCode.ModificationSent:
                case HistoryLogEventCode.MessageToEN54RemoteSite:
                case HistoryLogEventCode.RSM_Message:
                case HistoryLogEventCode.InitialisingDevicesHistory_LogDevice:
                case HistoryLogEventCode.Startup_SystemUndergoingStartupProcedure:
                case HistoryLogEventCode.SET_ClockSetEventFromMMI:
                case HistoryLogEventCode.BoardData:
                case HistoryLogEventCode.GeneralEvents:
                case HistoryLogEventCode.OnBoardCurrent_GratisPark_Element10:
                case HistoryLogEventCode.BPSU_BatteryVoltageReading_ProPlus_Element10:
                case HistoryLogEventCode.BPSU_BatteryCurrentReading_ProPlus_Element10:
                case HistoryLogEventCode.BPSU_BatteryAndChargerDetails_ProPlus_Element10:
                case HistoryLogEventCode.BPSU_LoadAndMainSupplyDetails_ProPlus_Element10:
                case HistoryLogEventCode.Soak_SoakTest:
                case HistoryLogEventCode.BGM_BoardHardwareWarning_GrattisPark_Element10:
                case HistoryLogEventCode.LogEntrySingalForPanelMemoryLoss:
                case HistoryLogEventCode.SignalForBatteryFault:
                case HistoryLogEventCode.LogEntrySignalForBatteryLow:
                case HistoryLogEventCode.LogEntrySignalForPanelMainsSupplyFail:
                case HistoryLogEventCode.DegradedOperation:
                case HistoryLogEventCode.BatteryTrickleChargeVoltageStatusReportGratisPark:
                case HistoryLogEventCode.ModuleHardwareTestFail:
                case HistoryLogEventCode.BPSU_QEarthFaultFail:
                case HistoryLogEventCode.BPSU_AWDTFault_ProPlus_Element10:
                case HistoryLogEventCode.BPSU_BatteryConnection_ProPlus_Element10:
                    EventCategroy = EventCategory.System;
                    break;

                // Both the singular and plural isolation codes map to Isolations.
                case HistoryLogEventCode.Isolations:
                case HistoryLogEventCode.Isolation:
                    EventCategroy = EventCategory.Isolations;
                    break;

                // Every ExtraveSession update code maps to ExtraveSession, whether the update is
                // manual, on clone, configure, program change, site verification or project
                // import. ExtravehMIConnection maps there too.
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberManually:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberManually:
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberOnPerformingADACloneOperation:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberOnPerformingADACloneOperation:
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberOnConfigure:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberOnConfigure:
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberOnPerformingAProgramChange:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberOnPerformingAProgramChange:
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberOnPerformingASiteVerification:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberOnPerformingASiteVerification:
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberOnImportingAProject:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberOnImportingAProject:
                case HistoryLogEventCode.ExtravehMIConnection:
                case HistoryLogEventCode.ExtraveSessionUpdateEventLogSessionNumberManuallyCommandFromExtraveSuite:
                case HistoryLogEventCode.ExtraveSessionUpdateVisualisationSessionNumberManuallyCommandFromExtraveSuite:
                    EventCategroy = EventCategory.ExtraveSession;
                    break;

                // Login and logout both map to Users.
                case HistoryLogEventCode.UserLoggedOut:
                case HistoryLogEventCode.UserLoggedIn:
                    EventCategroy = EventCategory.Users;
                    break;

                case HistoryLogEventCode.LogEntrySignalForHuffmanAndCOGardConfigurationForZDU:
                case HistoryLogEventCode.LogEntrySignalForForCxGardZone_CODetectorConfiguration:
                    EventCategroy = EventCategory.Mills;
                    break;

                // The static-condition trickle-charge report, the remaining BPSU readings and
                // BatteryGlobalFaultLogEntry map to PowerSupply. The longer
                // BatteryGlobalFaultLogEntry variant below maps to Batteries instead.
                case HistoryLogEventCode.BatteryTrickleChargeVoltageStatusReportStaticBatteryCondition:
                case HistoryLogEventCode.BPSU_BatteryVoltageReading_Contego:
                case HistoryLogEventCode.BPSU_BatteryCurrentReading_Contego:
                case HistoryLogEventCode.BPSU_BatteryAndChargerDetails_Contego:
                case HistoryLogEventCode.BPSU_LoadAndMainSupplyDetails_Contego:
                case HistoryLogEventCode.BPSU_BoardHardwareWarning_Contego:
                case HistoryLogEventCode.BatteryGlobalFaultLogEntry:
                    EventCategroy = EventCategory.PowerSupply;
                    break;

                // Added, removed and replaced devices form Devices, which is separate from the
                // Device category above.
                case HistoryLogEventCode.AddedDevice:
                case HistoryLogEventCode.RemovedDevice:
                case HistoryLogEventCode.ReplacedDevice:
                    EventCategroy = EventCategory.Devices;
                    break;

                case HistoryLogEventCode.BatteryGlobalFaultLogEntryLessThanThirtyVoltsBusOrLessThanThreeVperBlock:
                    EventCategroy = EventCategory.Batteries;
                    break;

                // The enum member named System maps to OldCategory, not to the System category, so
                // keep the two names apart when editing.
                case HistoryLogEventCode.Fall_MethodtimeoutActivation:
                case HistoryLogEventCode.System:
                    EventCategroy = EventCategory.OldCategory;
                    break;

                // Loop disablement, equipment fitted or removed, loop communication faults and
                // their restoration, and fault-bus switch faults and clearances map to Loops.
                case HistoryLogEventCode.LoopDisablement:
                case HistoryLogEventCode.LoopEquipmentFitted:
                case HistoryLogEventCode.LoopCommunicationFault:
                case HistoryLogEventCode.LoopCommunicationFaultRestored:
                case HistoryLogEventCode.LoopEquipmentRemoved:
                case HistoryLogEventCode.FaultBusSwitchSystemBoardFault:
                case HistoryLogEventCode.FaultBusSwitchSystemBoardFaultClearance:
                case HistoryLogEventCode.FaultBusSwitchLoopFault:
                case HistoryLogEventCode.FaultBusSwitchLoopFaultClearance:
                    EventCategroy = EventCategory.Loops;
                    break;

                // Any code not listed, including byte values with no enum member, falls back to
                // System. A System category therefore cannot tell an explicitly mapped code from
                // an unmapped one.
                default:
                    EventCategroy = EventCategory.System;
                    break;
            }
        }

        /// <summary>
        /// Splits the packed loop byte. The loop number comes from Utilities.extract called with 0
        /// and 4, and bits 5, 6 and 7 become the three flags; bit 4 is not read.
        /// </summary>
        private void GetLoopNo(byte data)
        {
            // A BitArray built from a byte array numbers bits from the least significant. Get(5)
            // is therefore the 0x20 bit, Get(6) the 0x40 bit and Get(7) the 0x80 bit.
            BitArray bits = new BitArray(new byte[] { data });
            LoopNo = Utilities.extract<byte>(data, 0, 4);
            // Worked example: for the byte 0xA3 (binary 1010 0011), GroupNoInValid is true,
            // Peripheral is false and ZoneNoInvalid is true.
            GroupNoInValid = bits.Get(5);
            Peripheral = bits.Get(6);
            ZoneNoInvalid = bits.Get(7);
        }

        #endregion
    }
}
