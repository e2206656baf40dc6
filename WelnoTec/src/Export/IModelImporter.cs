/*
 * Contract for building a details model of type T from an ExportModel, given a project id and a
 * model id.
 */
using WelnoTec.Model;
using System.Threading.Tasks;

namespace WelnoTec.Export
{
    public interface IModelImporter<T> where T : BaseDetailsModel
    {
        Task<T> ImportModelAsync(int projectId, int modelId, ExportModel model);
    }
}
