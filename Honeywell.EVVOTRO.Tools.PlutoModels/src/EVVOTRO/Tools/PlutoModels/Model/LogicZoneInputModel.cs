using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// One input to a logic zone, linked through LogicZoneId, PanelId and LoopId.
    /// </summary>
    public class LogicZoneInputModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeLogicZoneInputModel.htm">LogicZoneInputModel</A> class.
        /// </summary>
        public LogicZoneInputModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeLogicZoneInputModel.htm">LogicZoneInputModel</A> class.
        /// </summary>
        public LogicZoneInputModel()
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
        /// Input Type
        /// </summary>
        public InputCategoryType InputType { get; set; }
        /// <summary>
        /// Selected Input
        /// </summary>
        public int SelectedInput { get; set; }
        /// <summary>
        /// Selected Input Description
        /// </summary>
        public string SelectedInputDescription { get; set; }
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
