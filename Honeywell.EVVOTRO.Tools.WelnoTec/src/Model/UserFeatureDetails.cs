/*
 * Records, per user and feature, how many times the feature was requested and when it expires,
 * with migration, app version and timestamp fields for storage.
 */
using System;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class UserFeatureDetails : BaseDataModel
    {
        public int FeatureID { get; set; }
        public int UserID { get; set; }
        public long FeatureRequestCount { get; set; }
        public DateTime FeatureExpiryDateTime { get; set; }
        public bool ISMigrated { get; set; }

        public int AppVersion { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

    }
}
