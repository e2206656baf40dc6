/*
 * Holds a detection timer's settings in a detail model: start and end times as TimeSpan values, a
 * repeat mode whose days are kept as a string, and a foreign key to general options. It also keeps
 * creation, modification, deletion, migration and version fields. Both constructors only pass
 * through to the base class.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Newtonsoft.Json;
using System;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DetectionTimerDetailsModel : BaseDetailsModel
    {
        public DetectionTimerDetailsModel() : base()
        {

        }
        public DetectionTimerDetailsModel(EntityModel model) : base(model)
        {

        }

        //============Configurable Parameters
        // Foreign key
        public int GeneralOptionsID { get; set; }
        //Detection Timer Start Note
        public TimeSpan StartTime { get; set; }
        //Detection Timer End Note
        public TimeSpan EndTime { get; set; }

        public RepeatMode Repeatmode { get; set; }
        public string RepeatDays { get; set; }

        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        public bool ISDeleted { get; set; }
        public bool ISMigrated { get; set; }
        public int AppVersion { get; set; }
    }

}
