using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// A detector placed on a loop. The alarm level getters change stored values depending on
    /// DeviceTypeId, so reading a level back may not return what was set.
    /// </summary>
    public class DetectorsModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeDetectorsModel.htm">DetectorsModel</A> class.
        /// </summary>
        public DetectorsModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeDetectorsModel.htm">DetectorsModel</A> class.
        /// </summary>
        public DetectorsModel()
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
        /// Starts empty rather than null, unlike the other strings here.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        public int DxDbRef { get; set; }

        public int PcSpecifier { get; set; }

        /// <summary>
        /// Reference to the protocol enum.
        /// </summary>
        public Protocol Protocol { get; set; }

        /// <summary>
        /// Reference to the device type enum.
        /// </summary>
        public DeviceType DeviceTypeId { get; set; }


        /// <summary>
        /// Reference to the device type string.
        /// </summary>
        public string DeviceTypeStr { get; set; }

        /// <summary>
        /// Reference to the Raw Type value.
        /// </summary>
        public int RawType { get; set; }

        /// <summary>
        /// Reference to the Zone value.
        /// </summary>
        public int ZoneId { get; set; }

        /// <summary>
        /// Reference to the Zone Description value.
        /// </summary>
        public string ZoneDescription { get; set; }

        /// <summary>
        /// Reference to the Comment value.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Reference to the Loop value.
        /// </summary>
        public int LoopId { get; set; }

        public DeviceAction Action { get; set; }

        /// <summary>
        /// Reference to the Led Blink value.
        /// </summary>
        public bool IsLedBlink { get; set; }

        /// <summary>
        /// Gets or sets the latched.
        /// </summary>
        /// <value>
        /// The latched.
        /// </value>
        public bool IsLatched { get; set; }

        /// <summary>
        /// Raw stored value; the getter applies the per-type floor.
        /// </summary>
        private int dPAlarm;
        public int DPreAlarm
        {
            get
            {
               // Other device types return the stored value unchanged.
               int value = this.dPAlarm;
                switch (DeviceTypeId)
                {
                    case DeviceType.Optical_Smoke:
                    case DeviceType.Multi_Sensor:
                    case DeviceType.ION_Smoke_Sensor:
                    case DeviceType.Heat_Sensor:
                        // Series 85 and 65 conventional types raise any value under 80 to 80, e.g.
                        // 50 reads as 80 and 95 stays 95.
                        value = this.dPAlarm < 80 ? 80 : dPAlarm;
                        break;
                    case DeviceType.Beam_Sensor:
                        // XPERT conventional treats 0 or negative as unset and reads as 3.
                        value = this.dPAlarm < 1 ? 3 : dPAlarm;
                        break;
                    default:
                        break;
                }
                return value;
            }
            set
            {
                this.dPAlarm = value;
            }
        }


        /// <summary>
        /// Raw stored value for DFullAlarm; the getter may replace it.
        /// </summary>
        private int dFAlarm;
        public int DFullAlarm
        {
            get
            {
               int  value = this.dFAlarm;
                switch (DeviceTypeId)
                {
                    case DeviceType.Optical_Smoke:
                    case DeviceType.Multi_Sensor:
                    case DeviceType.ION_Smoke_Sensor:
                    case DeviceType.Heat_Sensor:
                        // Below 80 reads as 100, not 80, so 79 becomes 100 while 80 stays 80.
                        value = this.dFAlarm < 80 ? 100 : dFAlarm;
                        break;
                    case DeviceType.Beam_Sensor:
                        // 0 or negative reads as 4 for XPERT conventional.
                        value = this.dFAlarm < 1 ? 4 : dFAlarm;
                        break;
                    default:
                        break;
                }
                return value;
            }
            set
            {
                this.dFAlarm = value;
            }
        }

        /// <summary>
        /// Raw stored value for NPreAlarm; the getter uses the same rule as DPreAlarm.
        /// </summary>
        private int nPAlarm;
        public int NPreAlarm
        {
            get
            {
              int  value = this.nPAlarm;
                switch (DeviceTypeId)
                {
                    case DeviceType.Optical_Smoke:
                    case DeviceType.Multi_Sensor:
                    case DeviceType.ION_Smoke_Sensor:
                    case DeviceType.Heat_Sensor:
                        // Values under 80 read as 80 for Series 85 and 65 conventional.
                        value = this.nPAlarm < 80 ? 80 : nPAlarm;
                        break;
                    case DeviceType.Beam_Sensor:
                        // 0 or negative reads as 3 for XPERT conventional.
                        value = this.nPAlarm < 1 ? 3 : nPAlarm;
                        break;
                    default:
                        break;
                }
                return value;
            }
            set
            {
                this.nPAlarm = value;
            }
        }

        /// <summary>
        /// Raw stored value; ignored by the getter for conventional types listed below.
        /// </summary>
        private int nFAlarm;
        public int NFullAlarm
        {
            get
            {
               // For types not listed, the stored value is returned as set.
               int value = this.nFAlarm;
                switch (DeviceTypeId)
                {
                    case DeviceType.Optical_Smoke:
                    case DeviceType.Multi_Sensor:
                    case DeviceType.ION_Smoke_Sensor:
                    case DeviceType.Heat_Sensor:
                        // 108 = Auto, 90 = Low, 80 = High 
                        value = (Sensitivity == SenstivityType.High) ? 108 : ((Sensitivity == SenstivityType.Low) ? 90 : 80);
                        // The setter value is discarded here; Sensitivity alone decides the
                        // result.
                        break;
                    case DeviceType.Beam_Sensor:
                        // AUTO gives 3, LOW 2, MEDIUM 1, any other sensitivity 6.
                        value = (Sensitivity == SenstivityType.High) ? 3 : ((Sensitivity == SenstivityType.Low) ? 2 : ((Sensitivity == SenstivityType.Medium) ? 1 : 6));
                        break;
                    default:
                        break;
                }
                return value;
            }
            set
            {
                this.nFAlarm = value;
            }
        }

        /// <summary>
        /// Address is a string here, while DeviceModel uses an int.
        /// </summary>
        public string DeviceAddress { get; set; }

        public string ZoneNumber { get; set; }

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

        /// <summary>
        /// Reference to the Sensitivity value.
        /// </summary>
        public SenstivityType Sensitivity { get; set; } = SenstivityType.High;

        /// <summary>
        /// Reference to the Zone details.
        /// </summary>
        [Ignore]
        public ZoneModel ZoneDetails { get; set; } = new ZoneModel();

        /// <summary>
        /// Reference to the Loop details.
        /// </summary>
        [Ignore]
        public LoopModel LoopDetails { get; set; } = new LoopModel();

        /// <summary>
        /// Falls back to loop 1 when LoopDetails is null; a default LoopModel gives LoopNumber 0.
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
        /// Runtime flag only; [Ignore] keeps it out of the SQLite table.
        /// </summary>
        [Ignore]
        public bool IsAssigned { get; set; }
    }
}
