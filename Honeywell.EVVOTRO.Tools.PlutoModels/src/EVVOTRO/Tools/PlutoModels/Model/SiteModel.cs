using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class SiteModel : BaseDetailsModel
    {
        private string _label;
        /// <summary>
        /// Labels must be unique and are compared without case, so "Site A" and "site a" clash on
        /// insert.
        /// </summary>
        [Unique]
        [NotNull]
        [Collation("NOCASE")]
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                // The value is trimmed before it is stored, so " A " and "A" count as the same
                // label; setting null throws.
                _label = value.Trim();
            }
        }
        public string Address { get; set; }

        public string AddressLine2 { get; set; }

        public string City { get; set; }

        /// <summary>
        /// Nullable, so a site can be saved with no zip code.
        /// </summary>
        public int? ZipCode { get; set; }

        public string Country { get; set; }
        public string SiteType { get; set; }

        /// <summary>
        /// holds the count of panels associated with the job
        /// </summary>
        [Ignore]
        public uint PanelCount { get; set; }
        /// <summary>
        /// holds the list(collection) of panels associated with the job
        /// </summary>
        [Ignore]
        public List<PanelModel> PanelList { get; set; } = null;
    }
}
