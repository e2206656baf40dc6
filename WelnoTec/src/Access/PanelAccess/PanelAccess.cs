using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

using WelnoTec.Model;
using DataAccess;

namespace WelnoTec.Access.PanelAccess
{
    /// <summary>
    /// Represents the Panel access class that performs the DB access operation on the Panel
    /// model.this class implmement the Base data access class.
    /// </summary>
    public class PanelAccess : BaseDataAccess
    {
        /// <summary>
        /// Gets the Panel data model based on the ID.
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <param name="modelId">Panel id to fetch the model details.</param>
        /// <returns>Returns the panel model.</returns>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                return dbConnection.Get<PanelDetailsModel>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public int getCount(SQLiteConnection dbConnection)
        {
            try
            {
                // Only panels that are not flagged as deleted are counted.
                return dbConnection.ExecuteScalar<int>("select count(Id) from PanelDetailsModel where ISDeleted='0'");
                
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        public List<BaseDataModel> GetAllObjectsBasedonID(SQLiteConnection dbConnection, int modelID)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                // Only live panels of the given project are returned; an unknown project gives an
                // empty list.
                foreach (var v in dbConnection.Table<PanelDetailsModel>().Where(v => v.ProjectID.Equals(modelID) && v.ISDeleted.Equals(0)))
                    modelList.Add(v);

                return modelList;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Gets the panel data model list for the given connection.
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <returns>Returns the list of panel data mode.</returns>
        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> modelList = new List<BaseDataModel>();
                foreach (var v in dbConnection.Table<PanelDetailsModel>().Where(v =>
                      v.ISDeleted.Equals(0)))
                    modelList.Add(v);

                return modelList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        ///  Updaates the Serial number for the given panelDetailsModel
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <param name="serialNo">Serial number of the panel.</param>
        /// <param name="LCTime">Time the panel was last connected.</param>
        /// <param name="Id">Panel details model id.</param>
        /// <returns>Returns the given panel id.</returns>
        public int UpdateSerialNumber(SQLiteConnection dbConnection, string serialNo, DateTime LCTime, int Id)
        {
            // The return value is the Id that was passed in, not the number of rows the update
            // touched.
            dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set SerialNumber=?,LastConnected=? where Id=?", serialNo,LCTime, Id);
            return Id;
        }
        /// <summary>
        /// Updates the panel details model to the database
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <param name="model">Object model containing the Panel details.</param>
        /// <returns>Returns the number of rows updated.</returns>
        public int Update(SQLiteConnection dbConnection, PanelDetailsModel model)
        {
            try
            {
                List<LoopDetailsModel> loopList = new List<LoopDetailsModel>();

                //Updates the PanelDetailsmodel to the database.
                var result = dbConnection.Update(model);

                // Loops are ordered by Id so that the earliest-created loops are the ones kept and
                // the newest ones are flagged when the count shrinks.
                List<LoopDetailsModel> LoopDetailsModelList = (from v in dbConnection.Table<LoopDetailsModel>()
                                                               where v.PanelID.Equals(model.Id) && v.ISDeleted.Equals(0)
                                                               orderby v.Id
                                                               select v).ToList();

                int LoopCount = LoopDetailsModelList.Count();
                // Shrinking flags loops from index NumberOfLoops upward; for example 8 live loops
                // and NumberOfLoops 6 flags the loops at positions 6 and 7 in Id order, along with
                // their live devices.
                if (LoopCount > model.NumberOfLoops)
                {
                    for (int loopCount = model.NumberOfLoops; loopCount < LoopCount; loopCount++)
                    {
                        int loopId = LoopDetailsModelList[loopCount].Id;

                        // Loops are only flagged as deleted, never removed, so their rows and Ids
                        // remain in the table.
                        dbConnection.Query<LoopDetailsModel>("Update LoopDetailsModel set ISDeleted='1' where Id=?", loopId);

                        var deviceList = dbConnection.Table<DeviceDetailModel>()
                                                           .Where(v => v.LoopID.Equals(loopId) && v.ISDeleted.Equals(0));
                        if (deviceList.Count() > 0)
                        {
                            foreach (var k in deviceList)
                            {
                                dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set ISDeleted='1' where Id=?", k.Id);
                            }
                        }

                    }
                }
                else
                {
                    // Growing appends only the missing loops and numbers them after the live
                    // count; for example 4 live loops and NumberOfLoops 6 add "Loop 5" and "Loop
                    // 6". When the counts are equal the loop adds nothing and InsertAll gets an
                    // empty list.
                    for (int loopCount = 1; loopCount <= model.NumberOfLoops - LoopCount; loopCount++)
                        loopList.Add(new LoopDetailsModel
                        {
                            LoopName = "Loop " + (LoopCount + loopCount),
                            PanelID = model.Id,
                            CreatedTimeStamp = DateTime.Today,
                            LastModifiedTimeStamp = DateTime.Today,
                            AppVersion = 0
                        });

                    dbConnection.InsertAll(loopList);
                }


                // The result is the row count from updating the panel itself; loop and device
                // changes are not counted in it.
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Deletes the panel details from the given model Id.
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <param name="modelId">Panel details model id.</param>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Pattern-zone links are removed outright, while the panel, its patterns, loops
                // and devices are only flagged as deleted.
                dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set ISDeleted='1' where Id=?", modelId);
                dbConnection.Query<PatternZoneMapping>("Delete From PatternZoneMapping Where PanelId=?",  modelId);
                dbConnection.Query<WelnoTec.Model.PatternDetailsModel>("Update PatternDetailsModel set ISDeleted='1' where PanelId=?",  modelId);

                // This query has no ISDeleted filter, so loops that were already flagged are
                // flagged again and their live devices are also flagged.
                var loopList = from v in
                                   dbConnection.Table<LoopDetailsModel>()
                               where v.PanelID.Equals(modelId)
                               select v;

                foreach (var loop in loopList)
                {
                    dbConnection.Query<LoopDetailsModel>("Update LoopDetailsModel set ISDeleted='1' where Id=?", loop.Id);

                    var deviceList = dbConnection.Table<DeviceDetailModel>()
                                                       .Where(v => v.LoopID.Equals(loop.Id) && v.ISDeleted.Equals(0));

                    if (deviceList.Count() > 0)
                    {
                        foreach (var k in deviceList)
                        {
                            dbConnection.Query<DeviceDetailModel>("Update DeviceDetailModel set ISDeleted='1' where Id=?", k.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Saves the model to the database.
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <param name="model">Object model containing the Panel details.</param>
        /// <returns>Returns the PanelDetailsModel id.</returns>
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // Save always creates a new panel with its default loops, zones, patterns and
            // mappings.
            return Create(dbConnection, model, true);
        }

        /// <summary>
        /// Creates the panel configuration for the given inputs.
        /// </summary>
        /// <param name="dbConnection">Database connection instance.</param>
        /// <param name="panelDataModel">Panel model</param>
        /// <param name="createDefaults">Flag to denotes the panel configuration to be created with default configuration
        ///                                 or empty.
        /// </param>
        /// <returns>Returns the unique id of the Panel details created.</returns>
        public int Create(SQLiteConnection dbConnection, BaseDataModel panelDataModel, bool createDefaults)
        {
            try
            {
                List<ZoneDetailsModel> zoneList = new List<ZoneDetailsModel>();
                List<PatternDetailsModel> patternList = new List<PatternDetailsModel>();
                List<LoopDetailsModel> loopList = new List<LoopDetailsModel>();
                List<PatternZoneMapping> patternZoneList = new List<PatternZoneMapping>();
                PanelDetailsModel model = new PanelDetailsModel();
                model = panelDataModel as PanelDetailsModel;
                // After Insert, SQLite-net sets model.Id to the new row id, so every child row
                // below must be created after this line to get the right PanelID.
                dbConnection.Insert(model);

                if (createDefaults)
                {
                    //Inserts the creates default loop model based on number of loop.
                    for (int loopCount = 1; loopCount < model.NumberOfLoops + 1; loopCount++)
                        loopList.Add(new LoopDetailsModel
                        {
                            LoopName = "Loop " + loopCount,
                            PanelID = model.Id,
                            CreatedTimeStamp = DateTime.Today,
                            LastModifiedTimeStamp = DateTime.Today,
                            AppVersion = 0,

                        });
                    dbConnection.InsertAll(loopList);

                    //Inserts the 5 zone by default along with All loop zone.
                    for (int zoneCount = 1; zoneCount < 6; zoneCount++)
                        zoneList.Add(new ZoneDetailsModel
                        {
                            ZoneNumber = zoneCount,
                            ZoneDescription = "Zone " + zoneCount,
                            PanelID = model.Id,
                            CreatedTimeStamp = DateTime.Today,
                            LastModifiedTimeStamp = DateTime.Today,
                            AppVersion = 0,
                            ISGrouped = 0,
                        });

                    // Zone 161 is a single grouped entry that stands in for zones 6 to 160, so
                    // only six zone rows are stored rather than 160.
                    zoneList.Add(new ZoneDetailsModel
                    {
                        ZoneNumber = 161,
                        ZoneDescription = "Zone 6-160",
                        PanelID = model.Id,
                        CreatedTimeStamp = DateTime.Today,
                        LastModifiedTimeStamp = DateTime.Today,
                        AppVersion = 0,
                        ISGrouped = 1,
                    });
                    dbConnection.InsertAll(zoneList);

                    //Inserts the 5 Patterns by default.
                    for (int patternCount = 1; patternCount < 6; patternCount++)
                        patternList.Add(new PatternDetailsModel
                        {
                            PatternNumber = patternCount,
                            PatternName = "Pattern " + patternCount,
                            PanelID = model.Id,
                            PatternDelay = 0,
                            CreatedTimeStamp = DateTime.Today,
                            LastModifiedTimeStamp = DateTime.Today,
                            AppVersion = 0,
                        });
                    dbConnection.InsertAll(patternList);

                    // Each of patterns 1 to 5 is linked with mode ON to the grouped zone 161 and
                    // to zones 1 to 5, which gives 5 × 6 = 30 mapping rows.
                    for (int patterncount = 1; patterncount < 6; patterncount++)
                    {
                        patternZoneList.Add(new PatternZoneMapping()
                        {
                            PatternID = patterncount,
                            ZoneID = 161,
                            patternMode = PatternMode.ON,
                            PanelID = model.Id,
                        });
                        for (int zoneCount = 1; zoneCount < 6; zoneCount++)
                        {
                            patternZoneList.Add(new PatternZoneMapping()
                            {
                                PatternID = patterncount,
                                ZoneID = zoneCount,
                                patternMode = PatternMode.ON,
                                PanelID = model.Id,
                            });
                        }
                    }
                    dbConnection.InsertAll(patternZoneList);
                }

                return model.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
