using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.EventAccess
{
   /// <summary>
   /// Read-only access to EventDetails rows; events have no soft-delete flag, so every stored row
   /// counts.
   /// </summary>
   public class EventAccess : BaseDataAccess
    {

        /// <summary>   Gets a model. </summary>
        /// <param name="dbConnection"> The database connection. </param>
        /// <param name="modelId">      Identifier for the model. </param>
        ///
        /// <returns>   The model. </returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<EventDetails>(modelId);
            }
            catch (Exception excp)
            {
                throw excp;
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
                List<BaseDataModel> eventsList = new List<BaseDataModel>();   
               // Every event row is returned, for all panels.
               var  loopList = dbConnection.Table<EventDetails>();
               
                foreach (EventDetails enventmodel in loopList)
                {
                    eventsList.Add(enventmodel);
                }

                return eventsList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
        public List<BaseDataModel> GetEventsForPanel(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> eventsList = new List<BaseDataModel>();
                // Only events whose PanelID equals the given id are returned; an unknown panel
                // gives an empty list.
                var loopList = dbConnection.Table<EventDetails>().Where(v => v.PanelID.Equals(modelID));
                
                foreach (EventDetails enventmodel in loopList)
                {
                    eventsList.Add(enventmodel);
                }

                return eventsList;
            }
            catch (Exception excpt)
            {
                throw excpt;
            }
        }
    }
}
