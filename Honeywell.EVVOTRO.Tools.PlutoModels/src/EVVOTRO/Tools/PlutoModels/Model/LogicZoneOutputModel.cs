using System;

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// One output driven by a logic zone, mirroring LogicZoneInputModel.
    /// </summary>
    public class LogicZoneOutputModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeLogicZoneOutputModel.htm">LogicZoneOutputModel</A> class.
        /// </summary>
        public LogicZoneOutputModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeLogicZoneOutputModel.htm">LogicZoneOutputModel</A> class.
        /// </summary>
        public LogicZoneOutputModel()
            : base()
        {
            // Not called by the EntityModel constructor.
            InitializeDefaultValues();
        }

        /// <summary>
        /// set the default values for the property.
        /// </summary>
        private void InitializeDefaultValues()
        {
        }

        /// <summary>
        /// Output Type
        /// </summary>
        public OutputCategoryType OutputType { get; set; }
        /// <summary>
        /// Selected Output
        /// </summary>
        public int SelectedOutput { get; set; }
        /// <summary>
        /// Selected Output Description
        /// </summary>
        public string SelectedOutputDescription { get; set; }
        /// <summary>
        /// Panel ID
        /// </summary>
        public int PanelId { get; set; }
        /// <summary>
        /// Loop ID
        /// </summary>
        public int LoopId { get; set; }
        /// <summary>
        /// Logic Zone ID
        /// </summary>
        public int LogicZoneId { get; set; }
    }
}
