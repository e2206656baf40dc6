using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Default row for a detector type; values are read from the local database and copied into
    /// DetectorsModel.
    /// </summary>
    public class DetectorMDefaultsModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeDetectorDeviceMappingDefaultsModel.htm">DetectorMDefaultsModel</A> class.
        /// </summary>
        public DetectorMDefaultsModel()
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
        /// Reference to the Standard enum.
        /// </summary>
        public Standard Standard { get; set; }

        /// <summary>
        /// Reference to the protocol enum.
        /// </summary>
        public Protocol Protocol { get; set; }

        /// <summary>
        /// Reference to the device type enum.
        /// </summary>
        public DeviceType DeviceType { get; set; }


        /// <summary>
        /// Reference to the device type string.
        /// </summary>
        public string DeviceTypeStr { get; set; }

        /// <summary>
        /// Reference to the Group value.
        /// </summary>
        public int DXMinAV { get; set; }
        /// <summary>
        /// Reference to the Group value.
        /// </summary>
        public int DXMaxAV { get; set; }

        /// <summary>
        /// Reference to the database ref.
        /// </summary>
        public int DxDbRef { get; set; }

        /// <summary>
        /// Reference to the PCspecifier.
        /// </summary>
        public int PcSpecifier { get; set; }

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
        /// Gets or sets the raw type.
        /// </summary>
        /// <value>The raw type.</value>
        public int RawType { get; set; }


        /// <summary>
        /// The two letter pairs D and N hold separate pre-alarm and full-alarm levels;
        /// DetectorsModel applies floors to them by device type.
        /// </summary>
        public int DPreAlarm { get; set; }


        public int DFullAlarm { get; set; }

        public int NPreAlarm { get; set; }


        public int NFullAlarm { get; set; }

        /// <summary>
        /// Min and max bounds for alarm and quiescent current of this detector type.
        /// </summary>
        public double MinAlarm { get; set; }
        public double MaxAlarm { get; set; }
        public double MinQuiescent { get; set; }
        public double MaxQuiescent { get; set; }
    }
}
