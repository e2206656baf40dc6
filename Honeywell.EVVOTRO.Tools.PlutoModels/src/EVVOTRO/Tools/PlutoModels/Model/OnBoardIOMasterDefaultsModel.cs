using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Default current figures per onboard IO device type, from the local database.
    /// </summary>
    public class OnBoardIOMasterDefaultsModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnBoardIOMasterDefaultsModel.htm">OnBoardIOMasterDefaultsModel</A> class.
        /// </summary>
        public OnBoardIOMasterDefaultsModel()
            : base()
        {
            // Only a parameterless constructor is given here.
            InitializeDefaultValues();
        }

        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }

        /// <summary>
        /// Numeric type key beside the OnBoardDeviceType enum.
        /// </summary>
        public int DeviceTypeID { get; set; }

        /// <summary>
        /// OnBoard Device Type
        /// </summary>
        public OnBoardIODevice OnBoardDeviceType { get; set; }

        /// <summary>
        /// Onboard device alarm current
        /// </summary>
        public double AlarmCurrent { get; set; }

        /// <summary>
        /// Onboard device quiscent current
        /// </summary>
        public double QuiscentCurrent { get; set; }
    }
}
