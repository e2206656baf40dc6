/*
 * Android implementation of config file export and import; export returns null and import performs
 * no work.
 */
using HydraCrossPlatform.DependencyServices;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class ExportImportConfigFilesClass : IExportImportConfigFiles
    {
        public byte[] ExportCofigFile()
        {
            return null;
        }

        public void ImportConfigFile()
        {

        }
    }
}
