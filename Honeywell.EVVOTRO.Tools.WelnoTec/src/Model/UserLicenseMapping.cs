/*
 * Links a user to a serial number and licence key, with a validity flag and the same migration,
 * version and timestamp fields as the other user records.
 */
using System;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class UserLicenseMapping :BaseDataModel
    {
        public int UserID { get; set; }

        public string SerialNo { get; set; }

        public string LicenseKey { get; set; }

        public bool IsValid { get; set; }

        public bool IsMigrated { get; set; }

        public int AppVersion { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }
    }
}
