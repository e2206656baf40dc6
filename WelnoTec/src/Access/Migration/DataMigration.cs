using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WelnoTec.Access.Migration
{
    /// <summary>
    /// Represents the Data Migration class that logic migration of model and the schema from 
    /// one version to another.
    /// </summary>
    public static class DataMigration
    {
        /// <summary>
        /// Represents the current model version number.
        /// </summary>
        public static int MODEL_VERSION = 1;
                

        /// <summary>
        /// Gets the list of migration from the embedded resource in the assembly.
        /// </summary>
        /// <returns>Returns the SQL scripts keyed by their upgrade number.</returns>
        public static Dictionary<int, string> GetUpdates()
        {
            var assembly = typeof(DataMigration).GetTypeInfo().Assembly;

            // Any embedded resource whose name ends in .sql, compared case-insensitively, is
            // treated as an upgrade script.
            var resources = from m in assembly.GetManifestResourceNames() where m.ToLower().EndsWith(".sql") select m;
            Dictionary<int, string> resourceDictionary = new Dictionary<int, string>();
            foreach (var resource in resources)
            {
                var resourceStream = assembly.GetManifestResourceStream(resource);
                
                string data = string.Empty;

                using (var reader = new StreamReader(resourceStream))
                {
                    data = reader.ReadToEnd();
                }


                //Extracts the upgrade number from the SQL file name and create the dictionary of upgrades.
                if (data != null && data.Length > 0)
                {
                    var resourceName = resource.Split('.');
                    // A name with no dot cannot contain a version segment, so it is skipped.
                    if (resourceName.Count() < 2) { continue; }

                    // The version is the segment just before the extension; for example
                    // "x.Scripts.3.sql" gives 3. A name whose segment is not a number is skipped.
                    var resourceVersion = resourceName[resourceName.Count() - 2];

                    int versionNumber = 0;
                   
                    if (Int32.TryParse(resourceVersion, out versionNumber))
                    {
                        // If two scripts parse to the same number, the one read later replaces the
                        // earlier one. Empty scripts never get an entry.
                        resourceDictionary[versionNumber] = data;
                    }
                }
            }
            return resourceDictionary;
        }

    } 
}
