/*
 * Manages panels and the rows created under them (loops, devices, zones, patterns and pattern-zone
 * mappings) over a caller-supplied SQLite connection. Create inserts a panel and, when asked, its
 * default loops, zones, patterns and mappings. Update keeps the panel's loop rows in step with its
 * NumberOfLoops. Delete removes the panel together with its loops, devices, patterns and mappings
 * inside a transaction opened on DataPersistence.PersistenceInstance. The small update methods
 * change single columns through raw SQL and return the Id they were given.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using SQLite;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess
{
   public class PanelAccess:BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // Looks up by primary key without checking ISDeleted.
                return dbConnection.Get<PanelDetailsModel>(modelId);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #region Get All Site Saved Devices
        public int getCount(SQLiteConnection dbConnection)
        {
            try
            {
                // Counts only panels that are not flagged as deleted.
                return dbConnection.ExecuteScalar<int>("select count(Id) from PanelDetailsModel where ISDeleted='0'");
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

                List<BaseDataModel> modelList = new List<BaseDataModel>();

                foreach (var item in dbConnection.Table<PanelDetailsModel>().Where(v => v.ISDeleted.Equals(0)))
                {
                    modelList.Add(item);
                }


                return modelList;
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

                // Selects a project's panels through ProjectID and leaves out flagged rows.
                foreach (var item in dbConnection.Table<PanelDetailsModel>().Where(v => v.ProjectID.Equals(modelID)&& v.ISDeleted.Equals(0)))
                {
                    modelList.Add(item);
                }


                return modelList;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion
        #region Update  only serialNumber and Last Connected
        public int UpdateSerialNumber(SQLiteConnection dbConnection,string serialNo,DateTime LCTime,DateTime modified,int Id)
        {
            // Sets only these three columns; the rest of the row keeps its values. Returns the
            // passed Id whether or not a row matched.
            dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set SerialNumber=?,LastConnected=?,LastModifiedTimeStamp=? where Id=?",new object[] {serialNo,LCTime,modified,Id });
            return Id;
        }
        #endregion

        #region Update NumberOfLoops
        public int UpdateNumberOfLoops(SQLiteConnection dbConnection, int NoofLoops, int Id)
        {
            // Changes only the stored count. Unlike Update, it adds or removes no loop rows, so
            // the loop rows can differ from this number.
            dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set NumberOfLoops=? where Id=?", new object[] { NoofLoops, Id });
            return Id;
        }
        #endregion
        #region Update SiteID
        public int UpdateSiteID(SQLiteConnection dbConnection, int SiteId, int Id)
        {
            // Moves the panel to another project by rewriting ProjectID.
            dbConnection.Query<PanelDetailsModel>("Update PanelDetailsModel set ProjectID=? where Id=?", new object[] { SiteId, Id });
            return Id;
        }
        #endregion
        /// <summary>
        /// Writes the panel row first, then compares its live loops with NumberOfLoops and either
        /// removes the surplus or appends the missing ones. Returns the count of panel rows
        /// updated, not the number of loops changed.
        /// </summary>
        public int Update(SQLiteConnection dbConnection, PanelDetailsModel model)
        {
            try
            {
                List<LoopDetailsModel> loopList = new List<LoopDetailsModel>();

                PanelDetailsModel panelModel = (PanelDetailsModel)model;
                int val = dbConnection.Update(panelModel);

                // Ordering by Id makes the surplus loops the ones created most recently.
                List<LoopDetailsModel> lstLoop= dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(model.Id)&& v.ISDeleted.Equals(0)).OrderBy(v=>v.Id).ToList();

                // With no existing loops the append branch runs, so a panel with zero loops gets
                // NumberOfLoops new loops starting at "Loop 1".
                if (lstLoop != null)
                {
                    int existingloops = lstLoop.Count();
                    if (existingloops > panelModel.NumberOfLoops)
                    {
                        // Example: with 5 live loops and NumberOfLoops 3, i runs over 3 and 4, so
                        // the fourth and fifth loops are deleted along with their live devices.
                        for (int i = panelModel.NumberOfLoops; i < existingloops; i++)
                        {
                            int loopId = lstLoop[i].Id;
                            // Only devices that are not flagged as deleted are removed together
                            // with the loop.
                            var lstDevices = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loopId)&&v.ISDeleted.Equals(0));
                            if (lstDevices.Count() > 0)
                            {
                                foreach (DeviceDetailModel device in lstDevices)
                                {
                                    dbConnection.Query<DeviceDetailModel>("Delete from DeviceDetailModel where Id=?", new object[] { device.Id });
                                }
                            }
                            dbConnection.Query<LoopDetailsModel>("Delete from LoopDetailsModel where Id=?", new object[] { loopId });
                        }
                    }
                    else {
                        // Names continue from the existing count: with 2 loops and NumberOfLoops
                        // 4, this adds "Loop 3" and "Loop 4". Equal counts add nothing.
                        for (int i = 1; i <= (panelModel.NumberOfLoops - existingloops); i++)
                        {
                            loopList.Add(new LoopDetailsModel() { LoopName = "Loop " + (existingloops + i).ToString(), PanelID = panelModel.Id, CreatedTimeStamp = DateTime.Now, LastModifiedTimeStamp= DateTime.Now, AppVersion = 0 });
                        }
                        // The second argument makes the batch insert run in one transaction.
                        dbConnection.InsertAll(loopList,true);
                    }



                }



                return val;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes in a fixed order: devices, then loops, then patterns and mappings, and the panel
        /// last. Any error rolls the transaction back and rethrows.
        /// </summary>
        public void Delete(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                DataPersistence.PersistenceInstance.BeginTransaction();
                // This query is deferred and is enumerated twice, once to reach the devices and
                // once to delete the loops. Every loop with this PanelID is included, flagged or
                // not.
                var lstLoop = dbConnection.Table<LoopDetailsModel>().Where(v => v.PanelID.Equals(modelId));

                foreach (var item in lstLoop)
                {
                    LoopDetailsModel loop= (LoopDetailsModel)item;
                    var lstDevices = dbConnection.Table<DeviceDetailModel>().Where(v => v.LoopID.Equals(loop.Id));
                    foreach (var device in lstDevices)
                    {
                        dbConnection.Query<DeviceDetailModel>("Delete From DeviceDetailModel where Id=?", new object[] { device.Id });
                    }
                }
                foreach (var item in lstLoop)
                {
                    dbConnection.Query<LoopDetailsModel>("Delete From LoopDetailsModel where Id=?", new object[] { ((LoopDetailsModel)item).Id });
                }


                // Patterns and mappings are matched on PanelId directly rather than through the
                // loops.
                dbConnection.Query<PatternDetailsModel>("Delete From PatternDetailsModel where PanelId=?", new object[] { modelId });
                dbConnection.Query<PatternZoneMapping>("Delete From PatternZoneMapping Where PanelId=?", new object[] { modelId });
                dbConnection.Query<PanelDetailsModel>("Delete From PanelDetailsModel where Id=?", new object[] { modelId });
                DataPersistence.PersistenceInstance.CommitTransaction();
            }
            catch (Exception ex)
            {
                DataPersistence.PersistenceInstance.RollbackTransaction();
                throw ex;
            }
        }
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // A plain save always creates the default child rows.
            return Create(dbConnection, model, true);
        }
        /// <summary>
        /// Inserts the panel first, because every default row needs its new Id as PanelID; the
        /// insert writes that Id back into panelModel. With createDefaults false, only the panel
        /// row is written. Returns the panel's new key.
        /// </summary>
        public int Create(SQLiteConnection dbConnection, BaseDataModel panelDataModel, bool createDefaults)
        {
            try
            {
                List<ZoneDetailsModel> lstzoneDefModel = new List<ZoneDetailsModel>();
                List<PatternDetailsModel> lstpatternDefModel = new List<PatternDetailsModel>();
                List<LoopDetailsModel> lstLoopDefModel = new List<LoopDetailsModel>();
                List<PatternZoneMapping> lstPatternZoneMappingDefModel = new List<PatternZoneMapping>();
                PanelDetailsModel panelModel = new PanelDetailsModel();
                panelModel = panelDataModel as PanelDetailsModel;
                dbConnection.Insert(panelModel);

                if (createDefaults)
                {
                    #region Create Default Loops
                    // Creates one loop per NumberOfLoops, named "Loop 1" to "Loop N"; a count of
                    // zero or less creates none.
                    for (int i = 1; i < panelModel.NumberOfLoops + 1; i++)
                    {
                        lstLoopDefModel.Add(new LoopDetailsModel() { LoopName = "Loop " + i.ToString(), PanelID = panelModel.Id, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0 });
                    }
                    dbConnection.InsertAll(lstLoopDefModel, true);
                    #endregion

                    #region Create Default Zones
                    // Zones 1 to 5 each get their own row, and a single grouped row numbered 161
                    // stands for zones 6 to 160.
                    for (int i = 1; i < 6; i++)
                    {
                        lstzoneDefModel.Add(new ZoneDetailsModel() { ZoneNumber = i, ZoneDescription = "Zone " + i.ToString(), PanelID = panelModel.Id, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0, ISGrouped = 0 });
                    }
                    lstzoneDefModel.Add(new ZoneDetailsModel() { ZoneNumber = 161, ZoneDescription = "Zone 6-160", PanelID = panelModel.Id, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0, ISGrouped = 1 });
                    dbConnection.InsertAll(lstzoneDefModel, true);
                    #endregion

                    #region Create Default Patterns
                    // Creates five default patterns, numbered 1 to 5, with no delay.
                    for (int i = 1; i < 6; i++)
                    {
                        lstpatternDefModel.Add(new PatternDetailsModel() { PatternNumber = i, PatternName = "Pattern " + i.ToString(), PanelID = panelModel.Id, PatternDelay = 0, CreatedTimeStamp = DateTime.Today, LastModifiedTimeStamp = DateTime.Today, AppVersion = 0 });
                    }
                    dbConnection.InsertAll(lstpatternDefModel, true);

                    #endregion

                    #region Create Pattern Zone Mapping
                    // Each of the five patterns is mapped ON to zone 161 and to zones 1 to 5,
                    // giving 6 rows per pattern and 30 in total. PatternID and ZoneID hold the
                    // pattern and zone numbers, not the Ids of the rows inserted above.
                    for (int i = 1; i < 6; i++)
                    {
                        lstPatternZoneMappingDefModel.Add(new PatternZoneMapping() { PatternID = i, ZoneID = 161,patternMode=PatternMode.ON, PanelID = panelModel.Id });

                        for (int j = 1; j < 6; j++)
                        {
                            lstPatternZoneMappingDefModel.Add(new PatternZoneMapping() { PatternID = i, ZoneID = j, patternMode = PatternMode.ON, PanelID = panelModel.Id });
                        }
                    }
                    dbConnection.InsertAll(lstPatternZoneMappingDefModel, true);
                    #endregion
                }//end if

                return panelModel.Id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
