/*
 * Names one feature and carries migration, app version and timestamp fields for storage.
 */
using System;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class UserFeaturesModel : BaseDataModel
    {
        public string FeatureName { get; set; }
        public bool ISMigrated { get; set; }

        public int AppVersion { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }
    }
}
