/*
 * Holds one job site record stored through SQLite, linked to a user and to general options, with
 * timestamps, delete and migration flags and an app version; its panel list is kept in memory
 * only.
 */
using DeviceCommunicator.Utils;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class JobSiteModel : BaseDetailsModel
    {
        public int UserID { get; set; }
        public int GeneralOptionsID { get; set; }
        public string SiteName { get; set; }
        public string SiteLocation { get; set; }
        public string ProjectType { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        /// <summary>
        /// Not stored as a column, so the list stays null until code sets it.
        /// </summary>
        [SQLite.Ignore]
        public List<PanelDetailsModel> ListofPanels { get; set; }
        public Boolean ISDeleted { get; set; }
        public Boolean ISMigrated { get; set; }
        public int AppVersion { get; set; }
    }
}
