/*
 * Holds per-variant panel figures as plain auto-properties: the loop count, plus standby and alarm
 * currents for the panel itself and for the Ann80, AnnIO and AuxPower groups.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class PanelLbcModel : BaseDetailsModel
    {
        public PanelLbcModel()
            : base()
        {
        }
        // Properties

        public PanelVariant Variant { get; set; }

        public int NoOfLoops { get; set; }

        /// <summary>
        /// These currents are float, while the module and detector models use double, so values
        /// copied between them are converted.
        /// </summary>
        public float StandByCurrent { get; set; }

        public float AlarmCurrent { get; set; }

        public float Ann80StandBy { get; set; }

        public float Ann80AlarmCurrent { get; set; }

        public float AnnIOStandBy { get; set; }

        public float AnnIoAlarmCurrent { get; set; }

        public float AuxPowerStandBy { get; set; }

        public float AuxPowerAlarmCurrent { get; set; }
    }
}
