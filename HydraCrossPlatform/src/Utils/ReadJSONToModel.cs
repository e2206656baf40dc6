/*
 * Loads a JSON document embedded in the assembly once, in the ReadJSONToModel constructor, and
 * deserializes it into LBC_DB. Each of LBC_DB's six lists is then kept for later lookups. LBC_DB
 * only gives Newtonsoft.Json a shape to fill: its property names are what the JSON keys are
 * matched against. The Get methods return the stored lists without reading or copying anything
 * further.
 */
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.Utils
{
    public class LBC_DB
    {
        public List<DetectorMDefaultsModel> Detectors { get; set; }
        public List<ModuleMDefaultsModel> Modules { get; set; }
        public List<OnBoardInputMasterModel> OnboardInput { get; set; }
        public List<OnBoardOutputMasterModel> OnboardOutput { get; set; }

        public List<RelayCardMasterModel> RelayCards { get; set; }
        
        public List<FanControlEventModel> FANControlEvents { get; set; }
        
        public LBC_DB()
        {

        }
    }

    public class ReadJSONToModel
    {
        private readonly List<DetectorMDefaultsModel> lstDetectors = new List<DetectorMDefaultsModel>();
        private readonly List<ModuleMDefaultsModel> lstModules = new List<ModuleMDefaultsModel>();
        private readonly List<OnBoardInputMasterModel> lstOnboardInput = new List<OnBoardInputMasterModel>();
        private readonly List<OnBoardOutputMasterModel> lstOnboardOutput = new List<OnBoardOutputMasterModel>();
        private readonly List<RelayCardMasterModel> lstRelayCards = new List<RelayCardMasterModel>();
        private readonly List<FanControlEventModel> lstFanControlEvents = new List<FanControlEventModel>();
        public ReadJSONToModel()
        {
            var assembly = typeof(ReadJSONToModel).GetTypeInfo().Assembly;
            // The resource name must match exactly under a current-culture comparison. If no
            // manifest resource has that name, the loop never runs and strReadJson stays empty
            // when it is deserialized.
            var res = assembly.GetManifestResourceNames().Where(arg => arg.Equals("HydraCrossPlatform.Utils.LBC_DB.JSON", System.StringComparison.CurrentCulture));
            string strReadJson = string.Empty;

            foreach (var r in res)
            {
                Stream stream = assembly.GetManifestResourceStream(r);
                // Disposing the StreamReader also closes the underlying resource stream.
                using (StreamReader sr = new StreamReader(stream))
                {
                    strReadJson = sr.ReadToEnd();
                }
            }

            var db =  JsonConvert.DeserializeObject<LBC_DB>(strReadJson);

            // The deserialized lists replace the empty lists created by the field initializers;
            // the readonly fields can still be assigned here because this is the constructor. A
            // list whose key is absent from the JSON stays null on db, so its field becomes null
            // too.
            this.lstDetectors = db.Detectors;
            this.lstModules = db.Modules;
            this.lstOnboardInput = db.OnboardInput;
            this.lstOnboardOutput = db.OnboardOutput;
            this.lstRelayCards = db.RelayCards;
            this.lstFanControlEvents = db.FANControlEvents;
        }
        /// <summary>
        /// Returns the stored list itself, so any change a caller makes is seen by every later
        /// caller on this instance.
        /// </summary>
        public List<DetectorMDefaultsModel> GetDetectorsMaster()
        {
            return lstDetectors;
        }

        public List<ModuleMDefaultsModel> GetModulesMaster()
        {
            return lstModules;
        }

        public List<OnBoardInputMasterModel> GetOnBoardInputMaster()
        {
            return lstOnboardInput;
        }

        public List<OnBoardOutputMasterModel> GetOnBoardOutputMaster()
        {
            return lstOnboardOutput;
        }
        
        public List<RelayCardMasterModel> GetRelayCardMaster()
        {
            return lstRelayCards;
        }
        
        public List<FanControlEventModel> GetFanControlEventsMaster()
        {
            return lstFanControlEvents;
        }

    }
}
