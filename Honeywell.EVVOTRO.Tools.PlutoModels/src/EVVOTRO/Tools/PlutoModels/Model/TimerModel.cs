/*
 * Describes a panel timer with start and end times, repeat days, repeat mode and a day count.
 * BaseDetailsModel exports it as DetectionTimer, and the EntityModel constructor restores it on
 * import.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class TimerModel : BaseDetailsModel
    {
        public TimerModel(EntityModel model) : base(model)
        {

        }

        public TimerModel()
        {

        }

        public int PanelId { get; set; }
        /// <summary>
        /// Held as strings rather than TimeSpan, so import takes the general ChangeType path, not
        /// the TimeSpan parse.
        /// </summary>
        public string StartTime { get; set; }
        public string RepeatDays { get; set; }
        public string EndTime { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public int NoOfDays { get; set; }
    }
}
