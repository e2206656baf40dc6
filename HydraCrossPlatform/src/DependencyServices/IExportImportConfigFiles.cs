/*
 * Platform contract to export a config file as bytes and import one.
 */
using HydraCrossPlatform.Services.Interfaces;

namespace HydraCrossPlatform.DependencyServices
{
    public interface IExportImportConfigFiles 
    {
        byte[] ExportCofigFile();
        void ImportConfigFile();
      
    }
}
