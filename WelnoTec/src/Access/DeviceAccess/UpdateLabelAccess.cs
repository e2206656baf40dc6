/*
 * Reads DeviceUpdateModel rows from the mobile SQLite database through the BaseDataAccess
 * overrides, either one row by primary key or the whole table as base models.
 */
using DataAccess;
using WelnoTec.Model;
using System;
using System.Collections.Generic;
using SQLite;
namespace WelnoTec.Access.DeviceAccess
{
  public  class UpdateLabelAccess : BaseDataAccess
    {
      public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Throws when no row has this key.
                return dbConnection.Get<DeviceUpdateModel>(modelId);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

      public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> deviceObjectList = new List<BaseDataModel>();
                // Every row is returned, with no ISDeleted filter, and an empty table gives an
                // empty list.
                var query = dbConnection.Table<DeviceUpdateModel>();

                foreach (var item in query)
                {
                    deviceObjectList.Add(item);
                }

                return deviceObjectList;

            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
