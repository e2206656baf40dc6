/*
 * Reads and writes detector rows in an SQLite database through a connection passed to every
 * method, and the class declares no fields of its own. The base data-access overrides handle
 * single models. The other methods work by loop, on lists of detectors, or on single columns given
 * as raw SQL. Get, GetAll and the by-loop reader return null when the connection is null, and the
 * count and zone update return -1 in that case. Delete and Update stamp transaction details on the
 * model before handing it to the base class.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class DetectorsDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Looks the row up by primary key through the connection's typed Get; a null connection
        /// gives null without touching the database.
        /// </summary>
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            BaseDataModel DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Get<DetectorsModel>(modelId);
            }
            return DataModels;
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            IEnumerable<BaseDataModel> DataModels = null;
            if (dbConnection != null)
            {
                // The List<DetectorsModel> is assigned to an IEnumerable<BaseDataModel> by
                // covariance, and the ToList below copies it into the List<BaseDataModel> the base
                // signature requires.
                DataModels = dbConnection.Table<DetectorsModel>().ToList();
            }

            return DataModels?.ToList();
        }
        public List<DetectorsModel> GetDetectorsByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            List<DetectorsModel> DevicesModle = null;
            if (dbConnection != null)
            {
               
               // Only detectors on the given loop are loaded; the loop row is then fetched once
               // and the same LoopModel instance is shared by every detector in the list.
               DevicesModle = dbConnection.Table<DetectorsModel>().Where(e => e.LoopId == loopId).ToList();

                // First throws when no loop row has this Id, even if detectors were found for it.
                var loopDetail = (dbConnection.Table<LoopModel>().Where(e => e.Id == loopId).ToList()).First();
                DevicesModle.ForEach(i => i.LoopDetails = loopDetail);
               
            }
            return DevicesModle;
        }
        public int GetDetectorsCountByLoopId(SQLiteConnection dbConnection, int loopId)
        {
            int DevicesModle = -1;
            if (dbConnection != null)
            {
                // Counts by loading the matching rows and taking the list's Count, so 0 means a
                // loop with no detectors while -1 means no connection.
                DevicesModle = dbConnection.Table<DetectorsModel>().Where(e => e.LoopId == loopId).ToList().Count;
            }
            return DevicesModle;
        }
        public override int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            return base.Save(dbConnection, model);
        }
        /// <summary>
        /// Inserts the detectors one at a time in input order and returns a new list holding the
        /// same objects that were passed in.
        /// </summary>
        public List<DetectorsModel> Save(SQLiteConnection dbConnection, List<DetectorsModel> detector)
        {
            try
            {
                List<DetectorsModel> detectorList = new List<DetectorsModel>();
                foreach (var item in detector)
                {
                    // With a null connection the null-conditional gives a null int?, and the cast
                    // to int throws.
                    int status = (int)dbConnection?.Insert(item);
                    detectorList.Add(item);
                }
                return detectorList;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public override int SaveAll(SQLiteConnection dbConnection, IEnumerable<BaseDataModel> models)
        {
            // The true argument makes sqlite-net run all inserts in one transaction; the result is
            // the number of rows inserted.
            return dbConnection.InsertAll(models, true);
        }

        public override int Delete(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel dataModel = BaseDataModel.SetTransactionDetails(model, TransactionType.Delete);
            return base.Delete(dbConnection, dataModel);
        }
        public void Delete(SQLiteConnection dbConnection, List<DetectorsModel> DataModel)
        {
      
            foreach (var item in DataModel)
            {
                // Each row is removed by Id with its own statement; Query only runs the statement
                // here and its empty result is dropped.
                dbConnection.Query<DetectorsModel>("Delete from DetectorsModel where Id=?",item.Id);
            }         
        }

        public void UpdateList(SQLiteConnection dbConnection, List<DetectorsModel> listDataModel)
        {
            try
            {
                if (dbConnection != null && listDataModel != null)
                {
                    foreach (var item in listDataModel)
                    {
                        // Each detector is updated by its primary key in turn; a null connection
                        // or list makes the method do nothing.
                        dbConnection.Update(item);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public override int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            BaseDataModel dataModel = BaseDataModel.SetTransactionDetails(model, TransactionType.Update);
            return base.Update(dbConnection, dataModel);
        }
        public int UpdatewithZone(SQLiteConnection dbConnection, int zoneID, int deviceID)
        {
            int val = -1;
            if (dbConnection != null)
            {
               // Execute returns the number of rows changed, so 0 means no detector has deviceID
               // and -1 means no connection.
               val = dbConnection.Execute("Update DetectorsModel set ZoneID=? where Id=?", zoneID, deviceID);
            }
            return val;
        }
        public int UpdateAll(SQLiteConnection dbConnection, IEnumerable<BaseDataModel> models)
        {
            int val = -1;
            if (dbConnection != null)
            {
                // The true argument runs all updates in one transaction, and the result is the
                // number of rows updated.
                val = dbConnection.UpdateAll(models, true);
            }
            return val;
        }


        public int UpdateDeviceLabel(SQLiteConnection dbConnection,string Description,int Id)
        {
            // The statement's result is dropped, and the Id given is returned whether or not any
            // row matched.
            dbConnection.Query<DetectorsModel>("Update DetectorsModel set Description=? where Id=?", Description, Id);
            return Id;
        }

        public int UpdateDeviceLabelandSettings(SQLiteConnection dbConnection, string Description, int DPre, int DFull, int NPre,int NFull, int Id)
        {
            // Writes the label and the four alarm settings in one statement; as with the
            // label-only update, the returned value is just the Id passed in.
            dbConnection.Query<DetectorsModel>("Update DetectorsModel set " +
                "Description=?, DPreAlarm=?, DFullAlarm=?, NPreAlarm =?, NFullAlarm=? where Id=?", Description, DPre, DFull, NPre,NFull, Id);
            return Id;
        }

        public int UpdateDeviceType(SQLiteConnection dbConnection, DeviceType DeviceType,int Id)
        {
            // The DeviceType value is bound as the new DeviceTypeID, and the given Id is returned
            // unchanged.
            dbConnection.Query<DetectorsModel>("Update DetectorsModel set DeviceTypeID=? where Id=?", DeviceType, Id);
            return Id;
        }

    }
}
