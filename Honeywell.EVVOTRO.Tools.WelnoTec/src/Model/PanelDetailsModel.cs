/*
 * Holds one panel's stored details on top of BaseDetailsModel, with jobSiteModel and ListofLoops
 * marked [Ignore] so SQLite-net keeps them out of the table and they must be filled separately.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class PanelDetailsModel : BaseDetailsModel
    {
        /// <summary>
        /// New panels default to the MorleyDXc variant until something sets another value.
        /// </summary>
        public PanelVariant PanelVariant { get; set; } = PanelVariant.MorleyDXc;

        public PanelDetailsModel()
        { }
        public PanelDetailsModel(EntityModel model) : base(model)
        {
            // Only this constructor creates ListofLoops; after the parameterless one it stays null
            // until assigned.
            ListofLoops = new List<LoopDetailsModel>();
        }
        public int GeneralOptionsID { get; set; }
        public string PanelName { get; set; }
        public string PanelLocation { get; set; }
        public int ProjectID { get; set; }

        [Ignore]
        public BaseDataModel jobSiteModel { get; set; }
        public int NumberOfLoops { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        public DateTime NextServiceDate { get; set; }
        public DateTime LastConnected { get; set; }
        public bool ISDeleted { get; set; }
        public bool ISMigrated { get; set; }
        /// <summary>
        /// Stored as text, while LicenseSetting parses the serial number as an int, so moving a
        /// value between them needs a conversion.
        /// </summary>
        public string SerialNumber { get; set; }
        public int AppVersion { get; set; }


        [Ignore]
        public List<LoopDetailsModel> ListofLoops { get; set; }
    }
}
