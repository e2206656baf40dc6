/*
 * Wraps a list of EntityModel records with app and database versions and creator details, and
 * converts the whole set to and from JSON with Newtonsoft.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class ExportModel
    {
        public String AppVersion { set; get; }
        public int DatabaseVersion { get; set; }
        public String CreatedBy { get; set; }
        public String CreatedOn { get; set; }

        public List<EntityModel> Entities;

        public ExportModel()
        {
            Entities = new List<EntityModel>();
        }

        public String GetJsonString()
        {
            String JsonValue = String.Empty;
            JsonValue = JsonConvert.SerializeObject(this);
            return JsonValue;
        }

        /// <summary>
        /// This constructor does not run the parameterless one, so Entities stays null if the JSON
        /// has no Entities entry.
        /// </summary>
        public ExportModel(String jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }
    }
}
