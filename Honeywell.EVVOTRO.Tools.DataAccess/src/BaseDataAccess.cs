/*
 * Defines the shared base for per-table data-access classes, which
 * DataPersistence.PerformOperation creates by reflection and calls with its connection as the
 * first argument. Subclasses must implement Get and GetAll, while the insert, update and delete
 * methods pass the model straight to the sqlite-net connection.
 */
using System.Collections.Generic;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    public abstract class BaseDataAccess
    {
        protected SQLiteCommand sqliteCommand;

        /// <summary>
        /// These strings equal method names below, so they can be passed as the method argument of
        /// PerformOperation, which looks the method up by name.
        /// </summary>
        public static readonly string SAVE = "Save";

        public static readonly string UPDATE = "Update";
        
        public static readonly string GET = "Get";

        public static readonly string GET_ALL = "GetAll";

        public static readonly string DELETE = "Delete";

        public static readonly string Save_ALL = "SaveAll";

        public abstract BaseDataModel Get(SQLiteConnection dbConnection, int modelId); 
        public abstract List<BaseDataModel> GetAll(SQLiteConnection dbConnection);
        public virtual int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // Relies on sqlite-net writing the generated [AutoIncrement] key back into
                // model.Id, which is returned in place of a row count.
                dbConnection.Insert(model);
                return model.Id;
            }
            catch
            {
                throw;
            }
        }
        public virtual int SaveAll(SQLiteConnection dbConnection,IEnumerable<BaseDataModel> model)
        {
            return dbConnection.InsertAll(model);
        }
        public virtual int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            return dbConnection.Update(model);
        }
        public virtual int UpdateAll(SQLiteConnection dbConnection, List<BaseDataModel> models)
        {
            // -1 is returned when no connection is given; otherwise the count comes from
            // UpdateAll.
            var rowsaffected = -1;
            if (dbConnection != null)
            {
                rowsaffected = dbConnection.UpdateAll(models);
            }
            return rowsaffected;
        }
        public virtual int Delete(SQLiteConnection dbConnection, BaseDataModel model)
        {
            var recordsdeleted = dbConnection.Delete(model);
            return recordsdeleted;
        }
    }
}
