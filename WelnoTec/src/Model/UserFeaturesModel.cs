/*
 * Describes one named feature with soft-delete and migration flags, the app version, and creation
 * and modification timestamps.
 */
using DataAccess;
using WelnoTec.Utils;
using System;

namespace WelnoTec.Model
{
    public class UserFeaturesModel : BaseDataModel
    {
        
        public string FeatureName { get; set; }

        public bool ISDeleted { get; set; }

        public bool ISMigrated { get; set; }

        public int AppVersion { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        public UserFeaturesModel()
        { }
    }
}
