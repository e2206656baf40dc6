using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using System.Diagnostics.CodeAnalysis;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// OnboardPzoneConf Model
    /// </summary>
    public class OnboardPzoneConf : BaseDetailsModel
    {
        /// <summary>
        /// Model for OnboardConf Mapping Parameters
        /// </summary>
        /// <param name="model"></param>
        public OnboardPzoneConf(EntityModel model) : base(model)
        {
        }

        /// <summary>
        /// Parameterless constructor used when rows are read back; all four ids start at zero and
        /// must be set before the record links an output to a zone.
        /// </summary>
        public OnboardPzoneConf()
        {
            InitializeDefaultValues();
        }

        /// <summary>
        /// Has no body, so no id gets a non-default value here.
        /// </summary>
        private void InitializeDefaultValues()
        {

        }

        /// <summary>
        /// Gets or sets the PanelId.
        /// </summary>
        public int PanelId { get; set; }

        /// <summary>
        /// Gets or sets the OnboardoutputTypeId.
        /// </summary>
        public int OnboardOutputTypeId { get; set; }

        /// <summary>
        /// Gets or sets the ZoneId.
        /// </summary>
        public int ZoneId { get; set; }

        /// <summary>
        /// Gets or sets the PZone Type Id.
        /// </summary>
        public int PZoneTypeId { get; set; }
    }
}
