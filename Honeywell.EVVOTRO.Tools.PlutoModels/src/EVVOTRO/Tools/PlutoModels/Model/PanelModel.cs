using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using SQLite;

using DataAccessModels = Honeywell.EVVOTRO.Tools.DataAccess;
using SystemModels = Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// class for panel model
    /// </summary>
    public class PanelModel : BaseDetailsModel
    {

        /// <summary>
        /// Written only by the Protocol setter and never read, so an assigned protocol has no
        /// effect on what Protocol returns.
        /// </summary>
        private LoopDriverProtocol protocol;
        /// <summary>
        /// Persisted columns start here; anything without the Ignore attribute becomes part of the
        /// stored panel row.
        /// </summary>
        public int SiteId { get; set; }
        /// <summary>
        /// Protocol is derived from this value, so changing the variant changes the reported loop
        /// protocol.
        /// </summary>
        public PanelVariant Variant { get; set; }

        public string Label { get; set; }
        public string SerialNumber { get; set; }
        public int EventLogPosition { get; set; }
        public int EventLogSize { get; set; }
        /// <summary>
        /// Defaults to one loop so a new panel is never created with zero loops.
        /// </summary>
        public int NoOfLoops { get; set; } = 1;

        public DateTime LastConnected { get; set; }
        public int AppVersion { get; set; }
        /// <summary>
        /// Computed on every read from Variant: only the two Zenrerio DXc variants give Zenrerio
        /// and every other variant, including an unset one, gives ESP.
        /// </summary>
        public LoopDriverProtocol Protocol
        {
            get
            {
                if (Variant == PanelVariant.MorleyDXc || Variant == PanelVariant.MorleyDXc)
                {
                    return LoopDriverProtocol.MorelyIAS;
                }
                else
                {
                    return LoopDriverProtocol.Honeywell;// here we assign the Default one as ESP
                }
            }
            // The stored value is ignored by the getter, so setting Protocol alone cannot switch a
            // panel's protocol.
            set => protocol = value;
        }
        public bool IsBlinking { get; set; } = true;
        /// <summary>
        /// Placeholder text shown until a connection replaces it.
        /// </summary>
        public string SoftwareVer { get; set; } = "No Panel Connected";
        public PanelLanguage Language { get; set; } = PanelLanguage.English;

        public bool IsIOCardFitted { get; set; }
        public bool IsFatFbeFitted { get; set; }
        public int IOSounderId { get; set; }
        public int InhibitTimeout { get; set; }

        /// <summary>
        ///  gets or sets date format
        /// </summary>
        public bool DateFormat { get; set; } = true;

        /// <summary>
        ///  gets or sets Access Timeout
        /// </summary>
        public int AccessTimeout { get; set; } = 10;

        /// <summary>
        ///  gets or sets auto resound
        /// </summary>
        public bool IsAutoResound { get; set; } = true;

        /// <summary>
        ///  gets or sets Default Sounder Mode
        /// </summary>
        public int DefaultSounderMode { get; set; } = 16;

        /// <summary>
        ///  gets or sets No of Fault Polls
        /// </summary>
        public int NoofFaultPolls { get; set; } = 4;

        /// <summary>
        ///  gets or sets NextServiceDate
        /// </summary>
        public DateTime NextServiceDate { get; set; } = DateTime.Now;

        /// <summary>
        ///  gets or sets Delay T1
        /// </summary>
        public int DelayT1 { get; set; } = 60;

        /// <summary>
        ///  gets or sets Delay T2
        /// </summary>
        public int DelayT2 { get; set; } = 120;

        /// <summary>
        ///  gets or sets Verification T1
        /// </summary>
        public int VerificationT1 { get; set; } = 30;

        /// <summary>
        ///  gets or sets Verification T2 
        /// </summary>
        public int VerificationT2 { get; set; } = 300;

        /// <summary>
        ///  gets or sets Battery Cap Normal Op HRS
        /// </summary>
        public int BatteryCapNormalOpHRS { get; set; } = 24;

        /// <summary>
        ///  gets or sets Battery Cap In Alarm Mins
        /// </summary>
        public int BatteryCapInAlarmMins { get; set; } = 20;

        /// <summary>
        ///  gets or sets ADF Timer
        /// </summary>
        public int ADFTimer { get; set; } = 300;

        /// <summary>
        /// Settings below have no initialiser and start at the CLR default (zero, false or null).
        /// </summary>
        public int NumberOfRepeater { get; set; }
        public bool IsLogDiagnostic { get; set; }
        public bool IsExtendedPSUFitted { get; set; }
        public bool IsSounderDisable { get; set; }
        public bool Stage { get; set; }
        public string PhoneNo { get; set; }

        /// <summary>
        /// Named with a lowercase prefix to stay apart from the Loops list further down, which
        /// holds the loop records.
        /// </summary>
        public DataAccessModels.Loops enumLoops { get; set; }

        public DataAccessModels.SysIOSounder2 SysIOSounder2 { get; set; }
        public bool PanelNetwork { get; set; }
        public bool AutoCaliberate { get; set; }
        public bool PrinterEnabled { get; set; }
        public DetectionMode Detectionmode { get; set; }
        public bool IsRelayCardFitted { get; set; }
        public bool Integration_Mode { get; set; }
        public string Service_Company_Name { get; set; }

        /// <summary>
        /// Navigation members below are excluded from the table and are never loaded with the row;
        /// they start empty and must be filled separately.
        /// </summary>
        [Ignore]
        public SiteModel Site { get; set; }
        [Ignore]
        public List<LoopModel> Loops { get; set; } = new List<LoopModel>();
        [Ignore]
        public List<ZoneModel> Zones { get; set; } = new List<ZoneModel>();
        [Ignore]
        public List<TimerModel> TimersList { get; set; } = new List<TimerModel>();
        [Ignore]
        public List<OnboardInputModel> OnBoardInput { get; set; } = new List<OnboardInputModel>();
        [Ignore]
        public List<OnboardOutputModel> OnBoardOutput { get; set; } = new List<OnboardOutputModel>();
        [Ignore]
        public List<LogicZoneModel> LogicZones { get; set; } = new List<LogicZoneModel>();
        [Ignore]
        public List<FanControlModel> FanControls { get; set; } = new List<FanControlModel>();
        [Ignore]
        public List<RelayModel> RelayModels { get; set; } = new List<RelayModel>();

        /// <summary>
        /// Builds the panel from an entity record; the property initialisers above still run first,
        /// so the listed defaults apply before the base constructor runs.
        /// </summary>
        public PanelModel(EntityModel model) : base(model)
        {
        }

        /// <summary>
        /// Used when rows are materialised and for new panels; it relies on the property
        /// initialisers for the factory defaults.
        /// </summary>
        public PanelModel()
        {

        }
    }
}
