/*
 * Declares an asynchronous export that builds an ExportModel from the item with the given id, the
 * app and database versions, a site and an application type.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    /// <summary>
    /// Exports the Model Async
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IModelExporter<T> where T : BaseDetailsModel
    {
        Task<ExportModel> ExportModelAsync(int id,string appVersion, int databaseVersion, SiteModel site,ApplicationType Application ); 

    }
}
