using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Linq;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// Handle exporting a typed model to an ExportModel
    /// </summary>
    /// <typeparam name="T">The model type e.g. ProjectModel</typeparam>
    public interface IModelExporter<T> where T : BaseDetailsModel
    {
        /// <summary>
        /// Asynchronously export a model to the export interchange format model.
        /// </summary>
        /// <param name="id">the id of the model to export</param>
        /// <param name="appVersion">The version of the application that called the export function.</param>
        /// <param name="databaseVersion">The version of the database from which the data was exported.</param>
        /// <returns>an export model with all the data from a model with a particular id</returns>
        Task<ExportModel> ExportModelAsync(int id, string appVersion, int databaseVersion,JobSiteModel site);

    }
}
