using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Lookup row naming a device type and whether it counts as a detector, a module, or neither.
    /// </summary>
    public class DeviceTypesModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeDeviceTypesModel.htm">DeviceTypesModel</A> class.
        /// </summary>
        public DeviceTypesModel()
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
        /// Gets or sets the Device Type.
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the Detector Type.
        /// </summary>
        public bool IsDetector { get; set; }

        /// <summary>
        /// Gets or sets the Module Type.
        /// </summary>
        public bool IsModule { get; set; }
    }
}
