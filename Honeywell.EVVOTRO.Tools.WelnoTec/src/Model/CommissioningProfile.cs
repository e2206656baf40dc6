/*
 * Gathers a whole commissioning configuration into one object that round-trips through JSON with
 * Newtonsoft: panel software, general options, and lists of loops, devices, zones, patterns and
 * pattern-to-zone mappings. The parameterless constructor creates every member empty. The string
 * constructor fills the instance from JSON. The payload methods only forward to GetJsonString and
 * GetBytes.
 */
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class CommissioningProfile : Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel 
    {

        public PanelSoftware panelSoftware { get; set; }

        public GeneralOptionsDataModel genOptions { get; set; }

        public List<DeviceDetailModel> lstDeviceDetailsModel { get; set; }

        public List<ZoneDetailsModel> lstZoneDetailsModel { get; set; }

        public List<PatternDetailsModel> lstPatternDetailsModel { get; set; }

        public List<PatternZoneMapping> lstPatternZoneMapping { get; set; }

        public List<LoopDetailsModel> lstLoopDetails { get; set; }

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
        /// PopulateObject runs on a fresh instance whose members were not preset, so any property
        /// missing from the JSON stays null rather than becoming an empty list or object.
        /// </summary>
        public CommissioningProfile(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }
        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }

        public byte[] GetBytes()
        {
            return new Byte[100];
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }
    }
}
