using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using SQLite;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// A model representing the job site details including the panel details.
    /// </summary>
    public class JobSiteModel : BaseDetailsModel
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public JobSiteModel()
        {
          
        }

        #region Public Properties
        /// <summary>
        /// The Id representing User ID
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// The name of the site
        /// </summary>
        public string SiteName { get; set; }

        /// <summary>
        /// The type of the project
        /// </summary>
        public string ProjectType { get; set; }

        /// <summary>
        /// The Id of the project's general options
        /// </summary>
        public int GeneralOptionsID { get; set; }

        /// <summary>
        /// The location of the site
        /// </summary>
        public string SiteLocation { get; set; }

        /// <summary>
        /// The date in which the data was created.
        /// </summary>
        public DateTime CreatedTimeStamp { get; set; }

        /// <summary>
        /// The date in which the data was last modified.
        /// </summary>
        public DateTime LastModifiedTimeStamp { get; set; }

        /// <summary>
        /// A list of panels that the current Site releated to.
        /// </summary>
        [Ignore]
        public List<PanelDetailsModel> ListofPanels { get; set; }

        /// <summary>
        /// To check if the data is flagged for delete
        /// </summary>
        public bool ISDeleted { get; set; }

        /// <summary>
        /// To check if the data is migrated
        /// </summary>
        public bool ISMigrated { get; set; }

        /// <summary>
        /// Refers to the application version.
        /// </summary>
        public int AppVersion { get; set; }
        
        #endregion
    }
}
