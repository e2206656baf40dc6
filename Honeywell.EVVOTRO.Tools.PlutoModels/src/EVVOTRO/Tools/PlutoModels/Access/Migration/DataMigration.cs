/*
 * Reads the SQL scripts embedded as resources in this assembly and returns them keyed by the
 * version number in each resource name. Each .sql resource is read in full, and empty scripts or
 * names with no numeric segment before the extension are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access.Migration
{
    public static class DataMigration
    {

        public static int MODEL_VERSION = 2;

        public static Dictionary<int, string> GetUpdates()
        {

            Assembly _assembly = typeof(DataMigration).GetTypeInfo().Assembly;

            _assembly.GetManifestResourceNames();

            var names = _assembly.GetManifestResourceNames().Where(arg => arg.ToLower().EndsWith(".sql", StringComparison.CurrentCulture));
            Dictionary<int, string> sqlScripts = new Dictionary<int, string>();

            foreach (var item in names)
            {
                Stream stream = _assembly.GetManifestResourceStream(item);

                string sqlScript = string.Empty;

                using (StreamReader reader = new StreamReader(stream))
                {
                    sqlScript = reader.ReadToEnd();
                }


                if (!string.IsNullOrEmpty(sqlScript))
                {
                    string[] referenceNames = item.Split('.');
                    if (referenceNames.Count() >= 2)
                    {
                        // The segment before the extension is the version: "A.Migrations.3.sql"
                        // splits into A, Migrations, 3 and sql, which yields 3, and the length
                        // check above keeps this index in range.
                        string versionNoString = referenceNames[referenceNames.Count() - 2];

                        int versionNo = 0;

                        if (int.TryParse(versionNoString, out versionNo))
                        {
                            // Indexer assignment lets a later resource with the same number
                            // replace an earlier one instead of throwing.
                            sqlScripts[versionNo] = sqlScript;
                        }

                    }

                }
            }


            return sqlScripts;
        }

    }
}
