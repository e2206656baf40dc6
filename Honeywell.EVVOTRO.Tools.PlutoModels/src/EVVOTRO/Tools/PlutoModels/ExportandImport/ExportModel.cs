/*
 * Bundles version and creator details, the job and a list of entity maps, and converts the whole
 * object to and from JSON with Newtonsoft.Json.
 */
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport
{
    public class ExportModel
    {
        public string AppVersion { get; set; }
        public int DatabaseVersion { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public SiteModel Job { get; set; }
        public List<EntityModel> Entities { get; set; }

        public ExportModel()
        {
            Entities = new List<EntityModel>();
        }

        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so Entities stays null when the JSON
        /// has no Entities member.
        /// </summary>
        public ExportModel(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }

    }
}
