/*
 * Declares an asynchronous import that builds a T from an ExportModel for a project and model id.
 */
using System.Threading.Tasks;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    public interface IModelImporter<T> where T:BaseDetailsModel
    {
        Task<T> ImportModelAsync(int projectId,int modelId,ExportModel model);
    }
}
