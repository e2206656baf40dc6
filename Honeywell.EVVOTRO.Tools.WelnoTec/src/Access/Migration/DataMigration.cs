/*
 * Collects the SQL scripts embedded in this assembly as resources and returns a map from a version
 * number, taken from each resource's name, to the script text. Resources that are empty or whose
 * names carry no numeric version are left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.Migration
{
    public static class DataMigration
    {
        /// <summary>
        /// Public and not readonly, so any code can change this value while the program runs.
        /// </summary>
        public static int MODEL_VERSION = 1;

        public static Dictionary<int, string> GetUpdates()
        {
            Assembly assembly = typeof(DataMigration).GetTypeInfo().Assembly;

            // Lower-casing the name makes the suffix test ignore case, so names ending in ".SQL"
            // also match.
            IEnumerable<string> filenames = assembly.GetManifestResourceNames().Where(arg => arg.ToLower().EndsWith(".sql", StringComparison.CurrentCulture));
            Dictionary<int, string> result = new Dictionary<int, string>();

            foreach (var item in filenames)
            {
                using (var stream = assembly.GetManifestResourceStream(item))
                {
                    string content = string.Empty;
                    using (var reader = new StreamReader(stream))
                    {
                        content = reader.ReadToEnd();
                    }

                    if (content != null && content.Length > 0)
                    {
                        // The segment just before the extension is the version. For example, a
                        // name ending "Scripts.3.sql" splits into [..., "3", "sql"] and yields key
                        // 3; a name whose segment there is not a number is skipped.
                        string[] items = item.Split('.');

                        if (items.Count() >= 2)
                        {
                            string version = items[items.Count() - 2];

                            int val = 0;

                            if (int.TryParse(version, out val))
                            {
                                // Indexer assignment, so a later resource with the same version
                                // number replaces the earlier one instead of throwing.
                                result[val] = content;
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
