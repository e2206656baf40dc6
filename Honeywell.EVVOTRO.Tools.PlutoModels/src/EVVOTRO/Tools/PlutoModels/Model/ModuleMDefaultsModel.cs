/*
 * Holds one row of module default values, keyed by standard, protocol and device type, with
 * currents, flags and alarm and quiescent limits. Every member is a plain auto-property, so values
 * are stored and returned exactly as set.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class ModuleMDefaultsModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeModuleDeviceMappingDefaultsModel.htm">ModuleMDefaultsModel</A> class.
        /// </summary>
        public ModuleMDefaultsModel()
            : base()
        {
            // InitializeDefaultValues has an empty body, so a new instance keeps the language
            // defaults: zero for numbers, false for flags, null for DeviceTypeStr and the zero
            // value for each enum.
            InitializeDefaultValues();
        }
        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }

        public Standard Standard { get; set; }

        public Protocol Protocol { get; set; }

        public DeviceType DeviceType { get; set; }

        public string DeviceTypeStr { get; set; }

        public int DXDBRef { get; set; }

        public int PCSpecifier { get; set; }


        public double AlarmCurrent { get; set; }
        public double LEDCurrent { get; set; }
        public double SurgeCurrent { get; set; }
        public double QuiscentCurrent { get; set; }

        public int RawType { get; set; }
        public int Mode { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// Stored as set; unlike ModulesModel.ModulesCategory, this value is not recomputed from
        /// DeviceType.
        /// </summary>
        public ModuleCategory ModuleCategorys { get; set; }
        public DeviceAction Action { get; set; }
        public bool IsSilenceable { get; set; }
        public bool IsEvacuable { get; set; }
        public bool IsMonitored { get; set; }
        public bool IsPulsable { get; set; }
        public bool IsSounder { get; set; }

        /// <summary>
        /// MinAlarm, MaxAlarm, MinQuiescent and MaxQuiescent are independent values, and nothing
        /// here checks that a minimum stays at or below its maximum.
        /// </summary>
        public double MinAlarm { get; set; }

        public double MaxAlarm { get; set; }

        public double MinQuiescent { get; set; }

        public double MaxQuiescent { get; set; }
    }
}
