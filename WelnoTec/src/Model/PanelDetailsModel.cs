/*
 * Holds one panel record stored through SQLite, tied to a job site by ProjectID, with a loop
 * count, service and connection dates, a serial number as text and delete and migration flags. The
 * job site link and the loop list are kept in memory only.
 */
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class PanelDetailsModel : BaseDetailsModel
    {
        public PanelDetailsModel() { }
        /// <summary>
        /// Only this constructor creates ListofLoops; after the parameterless one it is null until
        /// set.
        /// </summary>
        public PanelDetailsModel(EntityModel model)
            : base(model)
        {
            ListofLoops = new List<LoopDetailsModel>();
        }
        public int GeneralOptionsID { get; set; }
        public string PanelName { get; set; }
        public string PanelLocation { get; set; }
        public int ProjectID { get; set; }
        /// <summary>
        /// Not stored as a column, so it is null until code links the job site.
        /// </summary>
        [SQLite.Ignore]
        public JobSiteModel jobSiteModel { get; set; }
        public int NumberOfLoops { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        public DateTime NextServiceDate { get; set; }
        public DateTime LastConnected { get; set; }
        public Boolean ISDeleted { get; set; }
        public Boolean ISMigrated { get; set; }
        /// <summary>
        /// Held as text, unlike the int SerialNumber that LicenseSetting parses from the panel.
        /// </summary>
        public string SerialNumber { get; set; }
        public int AppVersion { get; set; }
        [SQLite.Ignore]
        public List<LoopDetailsModel> ListofLoops { get; set; }

    }
}
