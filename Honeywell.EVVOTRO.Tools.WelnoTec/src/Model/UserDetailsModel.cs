/*
 * Holds a user's profile, registration and licence state as a SQLite row; the job list is attached
 * in memory only.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class UserDetailsModel : BaseDataModel
    {
      
        public string UserName { get; set; }

        public string Designation { get; set; }

        public string Organization { get; set; }

        public string EmailID { get; set; }

        public long MobileNo { get; set; }

        public bool ISDeleted { get; set; }

        public bool IsMigrated { get; set; }

        public bool IsRegistered { get; set; }

        public int AppVersion { get; set; }

        public bool IsRegistred { get; set; }

        /// <summary>
        /// MaxLength gives the column a declared length of 100, but SQLite itself does not cut
        /// longer text.
        /// </summary>
        [MaxLength(100)]
        public string LicenseKey { get; set; }

        public bool IsLicenseValid { get; set; }

        [MaxLength(100)]
        public string BlobURI { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        [Ignore]
        public List<BaseDataModel> ListOfJobs { get; set; }
    }
}
