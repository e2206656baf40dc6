using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions
{
    /// <summary>   Access for general options. </summary>
    public class GeneralOptionsAccess : BaseDataAccess
    {
        /// <summary>   Saves an object. </summary>
        /// <param name="dbConnection">     The database connection. </param>
        /// <param name="objGenOptObject">  The object general operation object to save. </param>
        ///
        /// <returns>   The saved object. </returns>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel objGenOptObject)
        {
            try
            {
                // Any other model type is not saved, and the caller gets -1 in place of an id.
                if (objGenOptObject is GeneralOptionsDataModel)
                {
                    GeneralOptionsDataModel modObj = objGenOptObject as GeneralOptionsDataModel;
                    // SQLite-net sets the auto-increment key on the object during Insert, so the
                    // Id read next is the new row's id.
                    dbConnection.Insert(modObj);
                    return modObj.Id;
                }

                return -1;
            }
            catch (Exception excpt)
            {
                // Rethrowing the caught variable resets the stack trace to this line.
                throw excpt;
            }
        }

        /// <summary>   Updates the given model. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="model">        The model. </param>
        ///
        /// <returns>   An int. </returns>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                // Update matches the row by primary key, so the model must carry the Id of an
                // existing row.
                dbConnection.Update(model);
                return model.Id;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }

        /// <summary>   Deletes.  </summary>
        /// <param name="dbConnection">  The database connection. </param>
        /// <param name="modelId">      Identifier for the model. </param>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // This soft-deletes by PanelID rather than by row Id, so every general-options row
                // of that panel is marked deleted. The row stays in the table and is only left out
                // by GetAll.
                dbConnection.Query<GeneralOptionsDataModel>("Update GeneralOptionsDataModel set ISDeleted='1' where PanelID=?", modelId);
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }

        /// <summary>   Gets a model. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="modelId">      Identifier for the model. </param>
        ///
        /// <returns>   The model. </returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Get throws when no row has this key, so a missing id shows up as an exception,
                // not as null.
                return dbConnection.Get<GeneralOptionsDataModel>(modelId);
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }

        /// <summary>   Gets all. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        ///
        /// <returns>
        ///     A list of this object model that allow you to enumerate the items in the collection.
        /// </returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Rows marked deleted by Delete are left out; ISDeleted is compared against 0.
                var loopList = dbConnection.Table<GeneralOptionsDataModel>()
                    .Where(v => v.ISDeleted.Equals(0));
                foreach (GeneralOptionsDataModel modObj in loopList)
                {
                    modelList.Add(modObj);
                }

                return modelList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
    }
}
