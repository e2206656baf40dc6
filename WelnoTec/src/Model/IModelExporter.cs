/*
 * Contract that turns the item with the given id into an ExportModel, given app and database
 * versions.
 */
using System.Threading.Tasks;

namespace WelnoTec.Model
{
    public interface IModelExporter<T> where T : BaseDetailsModel
    {
        Task<ExportModel> ExportModelAsync(int id,string appVersion, int databaseVersion);
    }
}
