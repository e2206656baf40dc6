/*
 * Holds the app user's profile, registration and licence details and usage counters as a SQLite
 * row, with ListOfJobs kept out of the table and of export. There is only the parameterless
 * constructor, so it cannot be built from an EntityModel, and GetEntityType reports it as Panel.
 */
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// model class for holds the user data
    /// </summary>
    public class UserModel: BaseDetailsModel
    {
        public string UserName { get; set; }
        public string Designation { get; set; }
        public string Organization { get; set; }
        public string EmailID { get; set; }
        public string MobileNo { get; set; }
        public bool IsMigrated { get; set; }
        public bool IsRegistered { get; set; }
        public string AppVersion { get; set; }
        public bool IsRegistred { get; set; }
        /// <summary>
        /// SQLite-net sizes the licence key column to 100 characters.
        /// </summary>
        [MaxLength(100)]
        public string LicenseKey { get; set; }
        public bool IsLicenseValid { get; set; }
        public string BlobURI { get; set; }
        public DateTime CreatedTimeStamp { get; set; }

        /// <summary>
        /// holds the collection of object SiteModel for the user
        /// </summary>
        [Ignore]
        public List<SiteModel> ListOfJobs {get;set;}

        public int NumberofTimeAppUsed { get;set;}
        public bool IsAppRated { get;set;}
        public DateTime LastModifiedTimeStamp { get;set; }
    }
}
