/*
 * Reads EventDetails rows from the mobile SQLite database, either one by key, the whole table, or
 * the events whose PanelID matches a given panel. Results come back as BaseDataModel lists, and
 * any exception is rethrown to the caller.
 */
using DataAccess;
using WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;

namespace WelnoTec.Access.EventAccess
{
  public  class EventAccess :BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Throws when no row has this key, so callers that may ask for a missing event
                // must catch.
                return dbConnection.Get<EventDetails>(modelId);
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
                List<BaseDataModel> listObjects = new List<BaseDataModel>();
                var query = dbConnection.Table<EventDetails>();

                foreach (var item in query)
                {
                    listObjects.Add(item);
                }

                return listObjects;

            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        public List<BaseDataModel> GetEventsForPanel(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> listObjects = new List<BaseDataModel>();


                // sqlite-net turns this Where into SQL, so the filtering runs in the database; a
                // panel with no events gives an empty list.
                var query = dbConnection.Table<EventDetails>().Where(v => v.PanelID.Equals(modelID));

                foreach (var item in query)
                {
                    listObjects.Add(item);
                }

                return listObjects;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
