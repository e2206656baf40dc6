/*
 * Reads device type definitions from the MasterDeviceTypes table over a SQLite connection that the
 * caller opens and owns. Get looks a row up by its key. GetAll and GetDeviceDetails return only
 * rows whose Model is 'Generic', and GetDeviceDetails also narrows them to one DType. Any
 * exception is rethrown to the caller.
 */
using System;
using SQLite;
using System.Transactions;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Access
{
    public class MasterDeviceTypeAccess : BaseDataAccess
    {
        //Get operation

        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            try
            {
                // sqlite-net's Get matches on the primary key and throws when no row has that key,
                // so a missing id surfaces as an exception rather than as null.
                return dbConnection.Get<MasterDeviceTypes>(modelId);

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            try
            {
                List<BaseDataModel> deviceList = new List<BaseDataModel>();
                foreach (var item in dbConnection.Query<MasterDeviceTypes>("select * from MasterDeviceTypes where Model='Generic'"))
                {
                    deviceList.Add(item);
                }
               

                return deviceList;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }
        public List<MasterDeviceTypes> GetDeviceDetails(SQLiteConnection dbConnection, string DeviceType)
        {
            try
            {
                List<MasterDeviceTypes> deviceDetails = new List<MasterDeviceTypes>();
                // Both conditions are exact matches, so a device type with no Generic row gives an
                // empty list rather than an exception.
                foreach (var item in dbConnection.Table<MasterDeviceTypes>().Where(v => v.DType.Equals(DeviceType) && v.Model.Equals("Generic")))
                {
                    deviceDetails.Add(item);
                }

                return deviceDetails;

            }
            catch (Exception exc)
            {

                throw exc;
            }

        }


    }
}
