/*
 * Holds a detection timer's start and end times, repeat mode, repeat days and record bookkeeping
 * on top of the base details model.
 */
using WelnoTec.Utils;
using System;
using SQLite;
namespace WelnoTec.Model
{
    public class DetectionTimerDetailsModel : BaseDetailsModel
    {
        public DetectionTimerDetailsModel()
            : base()
        {

        }

        /// <summary>
        /// Passes the entity model to the base constructor; this class adds no setup of its own.
        /// </summary>
        public DetectionTimerDetailsModel(EntityModel model)
            : base(model)
        {

        }

        public int GeneralOptionsID { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public RepeatMode Repeatmode { get; set; }
        public string DaysTobeRepeated { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        public bool ISDeleted { get; set; }
        public bool ISMigrated { get; set; }
        public int AppVersion { get; set; }

    }
}
