/*
 * Associates a user id with a serial number and licence key, recording whether the licence is
 * valid, with soft-delete and migration flags, the app version and timestamps.
 */
using DataAccess;
using WelnoTec.Utils;
using System;

namespace WelnoTec.Model
{
    public class UserLicenseMapping : BaseDataModel
    {

        public int UserID { get; set; }

        public string SerialNo { get; set; }

        public string LicenseKey { get; set; }

        public bool IsValid { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsMigrated { get; set; }

        public int AppVersion { get; set; }
               
        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        public UserLicenseMapping()
        { }
    }
}
