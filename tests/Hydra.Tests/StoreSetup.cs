using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.GeneralOptions;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.JobSite;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.LoopAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.QuickConfigAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.UserAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Newtonsoft.Json;
using HydraMigration = Honeywell.EVVOTRO.Tools.WelnoTec.Access.Migration.DataMigration;
using PlutoMigration = Honeywell.EVVOTRO.Tools.PlutoModels.Access.Migration.DataMigration;

namespace Hydra.Tests
{
    /// <summary>
    /// MIRRORS 014's LoadSetup (Services/LoadSetup.cs, HydraInitializePersistance and
    /// PlutoInitializePersistance) until 014 builds: the same registrations, file names, versions and
    /// scripts, with the folder given by the caller instead of IFolderProvider. The Pluto reference
    /// data is read from 014/src/Utils/LBC_DB.JSON with the shape of ReadJSONToModel's LBC_DB.
    /// Replace both with LoadSetup and ReadJSONToModel once 014 builds.
    /// </summary>
    static class StoreSetup
    {
        static bool plutoRegistered;

        public static DataPersistence OpenHydra(string folder)
        {
            DataPersistence ObjDataPersistence = DataPersistence.HydraPersistenceInstance;
            ObjDataPersistence.ReleaseConnection();
            ObjDataPersistence.AddDataModel(typeof(MasterDeviceTypes));
            ObjDataPersistence.AddDataModel(typeof(JobSiteModel));
            ObjDataPersistence.AddDataModel(typeof(UserDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(PanelDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(GeneralOptionsDataModel));
            ObjDataPersistence.AddDataModel(typeof(LoopDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(DeviceDetailModel));
            ObjDataPersistence.AddDataModel(typeof(ZoneDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(PatternDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(DetectionTimerDetailsModel));
            ObjDataPersistence.AddDataModel(typeof(PatternZoneMapping));
            ObjDataPersistence.AddDataAccess(typeof(MasterDeviceTypeAccess));
            ObjDataPersistence.AddDataAccess(typeof(UserRegistrationAccess));
            ObjDataPersistence.AddDataAccess(typeof(JobSiteAccess));
            ObjDataPersistence.AddDataAccess(typeof(PanelAccess));
            ObjDataPersistence.AddDataAccess(typeof(GeneralOptionsAccess));
            ObjDataPersistence.AddDataAccess(typeof(LoopAccess));
            ObjDataPersistence.AddDataAccess(typeof(ZoneAccess));
            ObjDataPersistence.AddDataAccess(typeof(DeviceAccess));
            ObjDataPersistence.AddDataAccess(typeof(ZoneAccess));
            ObjDataPersistence.AddDataAccess(typeof(QuickConfigAccess));
            ObjDataPersistence.AddDataAccess(typeof(PatternZoneAccess));
            ObjDataPersistence.AddDataAccess(typeof(PatternDeviceAccess));
            ObjDataPersistence.AddDataAccess(typeof(CommissioningProfileAccess));
            ObjDataPersistence.AddDataAccess(typeof(DetectionTimerAccessModel));

            Dictionary<int, string> DataMigrationUpdates = HydraMigration.GetUpdates();
            ObjDataPersistence.PersistencePath = folder + "/HydraDB.db3";
            ObjDataPersistence.Initialize(HydraMigration.MODEL_VERSION, DataMigrationUpdates, false);
            return ObjDataPersistence;
        }

        public static DataPersistence OpenPluto(string folder)
        {
            DataPersistence persistence = DataPersistence.PersistenceInstance;
            persistence.ReleaseConnection();
            // RegisterModelAccess refuses a second registration, and the instance lives for the
            // whole test run, so the registrations are made once.
            if (!plutoRegistered)
            {
                persistence.RegisterModelAccess(typeof(UserModel), typeof(UserRegAccess));
                persistence.RegisterModelAccess(typeof(SiteModel), typeof(SiteDataAccess));
                persistence.RegisterModelAccess(typeof(PanelModel), typeof(PanelDataAccess));
                persistence.RegisterModelAccess(typeof(TimerModel), typeof(TimerDataAccess));
                persistence.RegisterModelAccess(typeof(LoopModel), typeof(LoopDataAccess));
                persistence.RegisterModelAccess(typeof(DetectorsModel), typeof(DetectorsDataAccess));
                persistence.RegisterModelAccess(typeof(ModulesModel), typeof(ModulesDataAccess));
                persistence.RegisterModelAccess(typeof(ZoneModel), typeof(ZoneDataAccess));
                persistence.RegisterModelAccess(typeof(ProgZoneMapModel), typeof(ProgZoneDataAccess));
                persistence.RegisterModelAccess(typeof(ProgZoneTypesModel), typeof(ProgZoneTypesDataAccess));
                persistence.RegisterModelAccess(typeof(OnBoardIOMasterDefaultsModel), typeof(DevicesMasterDefaultsAccess));
                persistence.RegisterModelAccess(typeof(OnboardInputModel), typeof(OnBoardIODataAccess));
                persistence.RegisterModelAccess(typeof(OnboardOutputModel), typeof(OnBoardIODataAccess));
                persistence.RegisterModelAccess(typeof(OnBoardInputMasterModel), typeof(DevicesMasterDefaultsAccess));
                persistence.RegisterModelAccess(typeof(OnBoardOutputMasterModel), typeof(DevicesMasterDefaultsAccess));
                persistence.RegisterModelAccess(typeof(ModuleMDefaultsModel), typeof(DevicesMasterDefaultsAccess));
                persistence.RegisterModelAccess(typeof(DetectorMDefaultsModel), typeof(DevicesMasterDefaultsAccess));
                persistence.RegisterModelAccess(typeof(DeviceTypesModel), typeof(DeviceTypesDataAccess));
                persistence.RegisterModelAccess(typeof(PlutoEventDetails), typeof(PlutoEventDetailsDataAccess));
                persistence.RegisterModelAccess(typeof(FanControlEventModel), typeof(FanControlDataAccess));
                persistence.RegisterModelAccess(typeof(FanControlModel), typeof(FanControlDataAccess));
                persistence.RegisterModelAccess(typeof(LogicZoneModel), typeof(LogicZoneDataAccess));
                persistence.RegisterModelAccess(typeof(LogicZoneInputModel), typeof(LogicZoneDataAccess));
                persistence.RegisterModelAccess(typeof(LogicZoneOutputModel), typeof(LogicZoneDataAccess));
                persistence.RegisterModelAccess(typeof(RelayCardMasterModel), typeof(DevicesMasterDefaultsAccess));
                persistence.RegisterModelAccess(typeof(RelayModel), typeof(RelayDataAccess));
                plutoRegistered = true;
            }

            string PersistencePath = folder + "/PlutoDB.db3";
            Dictionary<int, string> DataMigrationUpdates = File.Exists(PersistencePath) ? PlutoMigration.GetUpdates() : new Dictionary<int, string>();
            persistence.PersistencePath = PersistencePath;
            LbcDb JSONReader = JsonConvert.DeserializeObject<LbcDb>(File.ReadAllText(LbcDbPath));
            persistence.Initialize(PlutoMigration.MODEL_VERSION, DataMigrationUpdates, true);
            persistence.LoadMasterdata(JSONReader.Detectors);
            persistence.LoadMasterdata(JSONReader.Modules);
            persistence.LoadMasterdata(JSONReader.OnboardInput);
            persistence.LoadMasterdata(JSONReader.OnboardOutput);
            persistence.LoadMasterdata(JSONReader.RelayCards);
            persistence.LoadMasterdata(JSONReader.FANControlEvents);
            return persistence;
        }

        /// <summary>
        /// 014/src/Utils/LBC_DB.JSON, located from this source file's path.
        /// </summary>
        public static string LbcDbPath => Path.Combine(Path.GetDirectoryName(SourcePath()), "..", "..", "014_HydraCrossPlatform", "src", "Utils", "LBC_DB.JSON");

        static string SourcePath([CallerFilePath] string path = "") => path;

        /// <summary>
        /// Same members as 014's ReadJSONToModel.LBC_DB.
        /// </summary>
        public class LbcDb
        {
            public List<DetectorMDefaultsModel> Detectors { get; set; }
            public List<ModuleMDefaultsModel> Modules { get; set; }
            public List<OnBoardInputMasterModel> OnboardInput { get; set; }
            public List<OnBoardOutputMasterModel> OnboardOutput { get; set; }
            public List<RelayCardMasterModel> RelayCards { get; set; }
            public List<FanControlEventModel> FANControlEvents { get; set; }
        }
    }
}
