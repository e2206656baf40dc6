using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Export
{
    /// <summary>
    /// Handle importing an ExportModel into the application.
    /// </summary>
    /// <typeparam name="T">The type of model being imported</typeparam>
    public interface IModelImporter<T> where T : BaseDetailsModel
    {

        /// <summary>
        /// Asynchronously import the exported model
        /// </summary>
        /// <param name="model">a project model in export interchange format</param>
        /// <returns>any type of model returned as a result of the import</returns>
        Task<T> ImportModelAsync(int projectId,int modelId,ExportModel model);

    }
}
