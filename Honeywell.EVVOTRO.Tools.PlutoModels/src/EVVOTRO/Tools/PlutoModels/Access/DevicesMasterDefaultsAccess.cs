/*
 * Reads the master default tables for detectors, modules, on-board I/O, on-board inputs and
 * outputs, and relay cards, each as a full list from a connection the caller passes in. Single-row
 * lookup by id is not supported and throws. Each reader returns null when the connection is null
 * and otherwise returns every row of its table. GetAll and GetDetectorMaster read the same table:
 * GetAll types the rows as base models to meet the base contract, and GetDetectorMaster keeps them
 * as DetectorMDefaultsModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Access
{
    public class DevicesMasterDefaultsAccess : BaseDataAccess
    {
        public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId)
        {
            // Master defaults are only read as whole tables; any lookup by id throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection)
        {
            IEnumerable<BaseDataModel> DataModels = null;
            if (dbConnection != null)
            {
               // Covariance lets the detector defaults list sit in an IEnumerable<BaseDataModel>,
               // and the return below copies it into the List<BaseDataModel> the base method
               // needs.
               DataModels = dbConnection.Table<DetectorMDefaultsModel>().ToList();
               
            }

            return DataModels?.ToList();
        }
        public List<ModuleMDefaultsModel> GetModulesMaster(SQLiteConnection dbConnection)
        {
            IEnumerable<ModuleMDefaultsModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<ModuleMDefaultsModel>().ToList();
            }

            return DataModels?.ToList();
        }

        public List<DetectorMDefaultsModel> GetDetectorMaster(SQLiteConnection dbConnection)
        {
            IEnumerable<DetectorMDefaultsModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<DetectorMDefaultsModel>().ToList();


                // With a connection the method returns from inside this branch, so the later
                // return only runs with a null connection and yields null.
                return DataModels?.ToList();
            }

            return DataModels?.ToList();
        }

        public List<OnBoardIOMasterDefaultsModel> GetOnBoardMaster(SQLiteConnection dbConnection)
        {
            IEnumerable<OnBoardIOMasterDefaultsModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<OnBoardIOMasterDefaultsModel>().ToList();


                // As in GetDetectorMaster, this return covers the connected case and the one below
                // yields null.
                return DataModels?.ToList();
            }

            return DataModels?.ToList();
        }
        public List<OnBoardInputMasterModel> GetOnBoardInputMaster(SQLiteConnection dbConnection)
        {
            IEnumerable<OnBoardInputMasterModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<OnBoardInputMasterModel>().ToList();
            }

            return DataModels?.ToList();
        }
        public List<OnBoardOutputMasterModel> GetOnBoardOutputMaster(SQLiteConnection dbConnection)
        {
            IEnumerable<OnBoardOutputMasterModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<OnBoardOutputMasterModel>().ToList();
            }

            return DataModels?.ToList();
        }
        public List<RelayCardMasterModel> GetRelayCardMaster(SQLiteConnection dbConnection)
        {
            IEnumerable<RelayCardMasterModel> DataModels = null;
            if (dbConnection != null)
            {
                DataModels = dbConnection.Table<RelayCardMasterModel>().ToList();
            }

            return DataModels?.ToList();
        }
    }
}
