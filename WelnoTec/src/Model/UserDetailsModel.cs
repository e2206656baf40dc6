/*
 * Holds one user's profile, registration and licence state, soft-delete and migration flags, and
 * timestamps as a database model.
 */
using DataAccess;
using WelnoTec.Utils;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class UserDetailsModel : BaseDataModel
    {       
        public String UserName{get;set;}

        public String Designation { get; set; }

        public String Organization { get; set; }

        public String EmailID { get; set; }

        public long MobileNo { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsMigrated { get; set; }

        public bool IsRegistered { get; set; }

        public int AppVersion { get; set; }

        public bool IsRegistred { get; set; }

        /// <summary>
        /// SQLite.MaxLength sets a column length limit of 100, here and on BlobURI.
        /// </summary>
        [SQLite.MaxLength(100)]
        public string LicenseKey { get; set; }

        public bool IsLicenseValid { get; set; }

        [SQLite.MaxLength(100)]
        public string BlobURI { get; set; }

        public DateTime CreatedTimeStamp{get;set;}

        public DateTime LastModifiedTimeStamp{get;set;}

        /// <summary>
        /// Ignored by SQLite, so the user's job list is not a column and is not stored with the
        /// row.
        /// </summary>
        [SQLite.Ignore]
        public List<JobSiteModel> ListOfJobs { get; set; }

        public UserDetailsModel()
        {
            
        }
    }
}
