using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// A module placed on a loop. ModulesCategory is forced by DeviceTypeId for some types, and
    /// fields marked Ignore are not stored.
    /// </summary>
    public class ModulesModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeModulesModel.htm">ModulesModel</A> class.
        /// </summary>
        public ModulesModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeModulesModel.htm">ModulesModel</A> class.
        /// </summary>
        public ModulesModel()
            : base()
        {
            InitializeDefaultValues();
        }

        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }
        /// <summary>
        /// Gets or sets the database reference.
        /// </summary>
        /// <value>
        /// The database reference.
        /// </value>
        public int DxDbRef { get; set; }

        /// <summary>
        /// Copied from the module defaults with DxDbRef.
        /// </summary>
        public int PcSpecifier { get; set; }

        /// <summary>
        /// Reference to the protocol enum.
        /// </summary>
        public Protocol Protocol { get; set; }

        /// <summary>
        /// Gets or sets the  device type identifier.
        /// </summary>
        /// <value>
        /// The  device type identifier.
        /// </value>
        public DeviceType DeviceTypeId { get; set; }

        /// <summary>
        /// Reference to the device type string.
        /// </summary>
        public string DeviceTypeStr { get; set; }


        /// <summary>
        /// Loop and zone references are integer Ids, while ZoneNumber further down is a string.
        /// </summary>
        public int RawType { get; set; }
        public int ZoneId { get; set; }
        public string ZoneDescription { get; set; }
        public string Comment { get; set; }
        public int LoopId { get; set; }

        /// <summary>
        /// Stored category; the getter ignores it for the S85ST types listed below.
        /// </summary>
        private ModuleCategory modulecategory;
        /// <summary>
        /// Gets or sets the module category.
        /// </summary>
        /// <value>
        /// The module category.
        /// </value>
        public ModuleCategory ModulesCategory
        {
            get
            {
                // Types not listed return the stored category unchanged.
                ModuleCategory moduleCategory = this.modulecategory;
                switch (this.DeviceTypeId)
                {
                    case DeviceType.MON:
                    case DeviceType.ZoneMonitor:
                    case DeviceType.CallPoint:
                        // The S85ST input and CPU types always read as MCP, whatever was set.
                        moduleCategory = ModuleCategory.Input_Modules;
                        break;
                    case DeviceType.CTRL:
                    case DeviceType.Relay:
                    case DeviceType.Sounder:
                        // The S85ST output and tower types always read as AO.
                        moduleCategory = ModuleCategory.Output_Modules;
                        break;
                    default:
                        break;
                }

                return moduleCategory;
            }
            set
            {
                this.modulecategory = value;
            }
        }
        /// <summary>
        /// Reference to the Action value.
        /// </summary>
        public DeviceAction Action { get; set; }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public int Mode { get; set; }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public int Level { get; set; }

        /// <summary>
        /// All module flags start false, unlike DeviceModel where they start true.
        /// </summary>
        public bool IsMonitorModuleType { get; set; } = false;
        public bool IsLatched { get; set; } = false;
        public bool IsSilenceable { get; set; } = false;
        public bool IsEvacuable { get; set; } = false;
        public bool IsMonitored { get; set; } = false;
        public bool IsPulsable { get; set; } = false;

        public bool IsSounder { get; set; } = false;

        public string DeviceAddress { get; set; }

        public string Description { get; set; }
        /// <summary>
        /// Delay in seconds; no range is enforced here.
        /// </summary>
        public int DelaySeconds { get; set; }

        /// <summary>
        /// Gets or sets the alarm current.
        /// </summary>
        /// <value>The alarm current.</value>
        public double AlarmCurrent { get; set; }

        /// <summary>
        /// Gets or sets the led current.
        /// </summary>
        /// <value>The led current.</value>
        public double LedCurrent { get; set; }

        /// <summary>
        /// Gets or sets the surge current.
        /// </summary>
        /// <value>The surge current.</value>
        public double SurgeCurrent { get; set; }

        /// <summary>
        /// Gets or sets the quiscent current.
        /// </summary>
        /// <value>The quiscent current.</value>
        public double QuiscentCurrent { get; set; }

        /// <summary>
        /// Current bounds copied from the type defaults.
        /// </summary>
        public double MinAlarm { get; set; }
        public double MaxAlarm { get; set; }

        public double MinQuiescent { get; set; }
        public double MaxQuiescent { get; set; }

        public bool IsADF { get; set; }
        public bool IsFireTripLatching { get; set; }

        /// <summary>
        /// Marks the module as taken by fan control; FanEvent holds the event number used.
        /// </summary>
        public bool ConfiguredFanControl { get; set; } = false;

        public int FanEvent { get; set; }

        /// <summary>
        /// Falls back to 1 when LoopDetails is null; the default LoopModel gives 0.
        /// </summary>
        [Ignore]
        public int LoopNumber
        {
            get
            {
                return this.LoopDetails != null ? this.LoopDetails.LoopNumber : 1;
            }
        }

        /// <summary>
        /// Runtime flag only, not stored.
        /// </summary>
        [Ignore]
        public bool IsAssigned { get; set; }

        /// <summary>
        /// Starts empty; ProgZonesByType starts null.
        /// </summary>
        [Ignore]
        public List<ProgZoneMapModel> ProgZonesList { get; set; } = new List<ProgZoneMapModel>();

        [Ignore]
        public List<PrgZonesList> ProgZonesByType { get; set; }

        /// <summary>
        /// The ProgZone strings are display values only and are not stored.
        /// </summary>
        [Ignore]
        public string ProgZoneOn { get; set; }

        [Ignore]
        public string ProgZonePulse { get; set; }
        [Ignore]
        public string ProgZoneDelay { get; set; }
        [Ignore]
        public string ProgZoneCoincide { get; set; }
        [Ignore]
        public string ProgZoneCoincide3 { get; set; }

        /// <summary>
        /// Not stored; a new empty LoopModel is made per instance.
        /// </summary>
        [Ignore]
        public LoopModel LoopDetails { get; set; } = new LoopModel();

        [Ignore]
        public ZoneModel ZoneDetails { get; set; } = new ZoneModel();

        /// <summary>
        /// LogicZone_No links the module to a logic zone by number.
        /// </summary>
        public string ZoneNumber { get; set; }
        public int LogicZone_No { get; set; }
    }
}
