using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Master row for an onboard output type, its output properties, and one flag per panel variant
    /// telling where it applies.
    /// </summary>
    public class OnBoardOutputMasterModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnBoardOutputMasterModel.htm">OnBoardOutputMasterModel</A> class.
        /// </summary>
        public OnBoardOutputMasterModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnBoardOutputMasterModel.htm">OnBoardOutputMasterModel</A> class.
        /// </summary>
        public OnBoardOutputMasterModel()
            : base()
        {
            // Not called by the EntityModel constructor.
            InitializeDefaultValues();
        }

        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }

        /// <summary>
        /// Onboard Output Type
        /// </summary>
        public int OnboardOutputTypeId { get; set; }

        /// <summary>
        /// Supervisory
        /// </summary>
        public bool IsSupervisory { get; set; }

        #region Output Properties

        /// <summary>
        /// Sounder
        /// </summary>
        public bool Sounder { get; set; }
        /// <summary>
        /// Monitered
        /// </summary>
        public bool Monitered { get; set; }
        /// <summary>
        /// Silence
        /// </summary>
        public bool Silence { get; set; }
        /// <summary>
        /// Evac
        /// </summary>
        public bool Evac { get; set; }
        /// <summary>
        /// Pulse
        /// </summary>
        public bool Pulse { get; set; }
        /// <summary>
        /// Start XUL
        /// </summary>
        public bool StartXUL { get; set; }
        /// <summary>
        /// Smart XUL
        /// </summary>
        public bool SmartXUL { get; set; }
        /// <summary>
        /// Start XEN
        /// </summary>
        public bool StartXEN { get; set; }
        /// <summary>
        /// Smart XEN
        /// </summary>
        public bool SmartXEN { get; set; }
        /// <summary>
        /// Smart XAUS
        /// </summary>
        public bool SmartXAUS { get; set; }

        #endregion
    }
}
