using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using System;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Onboard IO devices of one type on a panel, with per-device currents.
    /// </summary>
    public class OnBoardIOModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeOnBoardIOModel.htm">OnBoardIOModel</A> class.
        /// </summary>
        public OnBoardIOModel()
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
        /// Numeric key matching OnBoardIOMasterDefaultsModel.DeviceTypeID.
        /// </summary>
        public int DeviceTypeID { get; set; }

        public int PanelId { get; set; }

        /// <summary>
        /// OnBoard Device Type
        /// </summary>
        public OnBoardIODevice OnBoardDeviceType { get; set; }
        /// <summary>
        /// Alarm Current
        /// </summary>
        public double AlarmCurrent { get; set; }
        /// <summary>
        /// Quiscent Current
        /// </summary>
        public double QuiscentCurrent { get; set; }
        /// <summary>
        /// Number of devices of this type; the currents are per device, so totals need multiplying
        /// by it.
        /// </summary>
        public int Quantity { get; set; }
    }
}
