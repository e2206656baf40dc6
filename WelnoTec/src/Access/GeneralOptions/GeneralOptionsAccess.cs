/*
 * Stores and reads GeneralOptionsDataModel rows in the mobile SQLite database. Rows are inserted
 * and updated whole and removed only by setting ISDeleted to 1 for a whole panel. GetAll returns
 * just the rows whose ISDeleted is 0, so a soft-deleted panel's options vanish from listings while
 * Get by key can still return them.
 */
using DataAccess;
using WelnoTec.Model;
using System.Collections.Generic;
using System;
using WelnoTec.Model.GeneralOptions;
using SQLite;
namespace WelnoTec.Access.GeneralOptions
{
    public class GeneralOptionsAccess :BaseDataAccess
    {
       
        public override int Save(SQLiteConnection dbConnection, BaseDataModel objGenOptObject)
        {
            try
            {
                // Only a GeneralOptionsDataModel is inserted, and any other model type returns -1
                // with nothing written. If the model's key is auto-incremented, Insert writes the
                // new key back into Id before it is returned.
                if (objGenOptObject is GeneralOptionsDataModel)
                {
                    GeneralOptionsDataModel genOptObj = objGenOptObject as GeneralOptionsDataModel;
                    dbConnection.Insert(genOptObj);
                    return genOptObj.Id;
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Method to Update general options into mobile database
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            try
            {
                int count = dbConnection.Update(model);
                // Returns the model's own Id whatever the number of rows updated, including zero.
                return model.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
          public void Delete(SQLiteConnection dbConnection, int modelId)
          {
              try
              {
                  // Marks every options row of the given panel as deleted, not a single row by Id,
                  // because the parameter is matched against PanelID.
                  List<GeneralOptionsDataModel> geoptionList = dbConnection.Query<GeneralOptionsDataModel>("Update GeneralOptionsDataModel set ISDeleted='1' where PanelID=?", new object[]{modelId});

              }
              catch(Exception ex)
              {
                  throw ex;
              }
          }
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<GeneralOptionsDataModel>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> returnObjectList = new List<BaseDataModel>();
                var query = dbConnection.Table<GeneralOptionsDataModel>().Where(v=>v.ISDeleted.Equals(0));

                foreach (var item in query)
                {
                    returnObjectList.Add(item);
                }

                return returnObjectList;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
