/*
 * Groups the panel software, the general options and lists of devices, zones, patterns,
 * pattern-zone mappings and loops into one profile that can be written to and read from JSON.
 */
using DataAccess;
using WelnoTec.Model.GeneralOptions;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace WelnoTec.Model
{
   public  class CommissioningProfile:BaseDataModel
    {
       public PanelSoftware panelSoftware;
       public GeneralOptionsDataModel genOptions;
       public List<DeviceDetailModel> lstDeviceDetailsModel;
       public List<ZoneDetailsModel> lstZoneDetailsModel;
       public List<PatternDetailsModel> lstPatternDetailsModel;
       public List<PatternZoneMapping> lstPatternZoneMapping;
       public List<LoopDetailsModel> lstLoopDetails;
       
       

       /// <summary>
       /// Starts every member empty so callers can add items without null checks.
       /// </summary>
       public CommissioningProfile()
        {
            panelSoftware = new PanelSoftware();
            genOptions = new GeneralOptionsDataModel();
            lstLoopDetails = new List<LoopDetailsModel>();
            lstDeviceDetailsModel = new List<DeviceDetailModel>();
            lstZoneDetailsModel = new List<ZoneDetailsModel>();
            lstPatternDetailsModel = new List<PatternDetailsModel>();
            lstPatternZoneMapping = new List<PatternZoneMapping>();
        }

        /// <summary>
        /// This constructor does not run the parameterless one, so any member absent from the JSON
        /// stays null.
        /// </summary>
        public CommissioningProfile(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Newtonsoft serializes public fields as well, so the whole profile, nested lists
        /// included, ends up in the string.
        /// </summary>
        public string GetJsonString()
        {
            string data = string.Empty;
            data = JsonConvert.SerializeObject(this);
            return data;
        }
        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }
        /// <summary>
        /// Returns 100 zero bytes; no profile member is written into them.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] dataByte = new byte[100];

            return dataByte;
        }
        public string getJsonPayload()
        {
            return GetJsonString();
        }
    }
}
