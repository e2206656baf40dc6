using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// A class that represents the exported json structure
    /// </summary>
    public class ExportModel
    {
        /// <summary>
        /// The Application Version of the meta data
        /// </summary>
        public string AppVersion { get; set; }

        /// <summary>
        /// The Database version of the current Database
        /// </summary>
        public int DatabaseVersion { get; set; }

        /// <summary>
        /// Represents the user who created the file
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Represents the timestamp when the export file was created
        /// </summary>
        public string CreatedOn { get; set; }

        /// <summary>
        /// Represents the Job Data model
        /// </summary>
        public JobSiteModel Job { get; set; }

        /// <summary>
        /// Represents the list of entity data in the job site model
        /// </summary>
        public List<EntityModel> Entities { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ExportModel()
        {
            // Entities starts as an empty list, so it is never null even when the JSON omits it.
            Entities = new List<EntityModel>();
        }

        /// <summary>
        /// Returns the Json representation of the class
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Paramtererised Constructor
        /// </summary>
        /// <param name="jsonString"></param>
        public ExportModel(string jsonString)
        {
            // Newtonsoft adds deserialised items to the existing Entities list; because that list
            // starts empty, the result holds only what the JSON contains.
            JsonConvert.PopulateObject(jsonString, this);
        }
    }
}
