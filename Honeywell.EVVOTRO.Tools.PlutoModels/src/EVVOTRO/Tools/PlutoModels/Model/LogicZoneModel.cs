using System.Collections.Generic;

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Logic zone combining its inputs with Operator, optionally inverted by IsNOTApplied. Inputs
    /// and Outputs are not stored and start null.
    /// </summary>
    public class LogicZoneModel : BaseDetailsModel
    {
        /// <summary>
        /// Logic Zone Number
        /// </summary>
        public int LogicZoneNumber { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Panel ID
        /// </summary>
        public int PanelId { get; set; }
        /// <summary>
        /// Operator
        /// </summary>
        public OperatorType Operator { get; set; }
        /// <summary>
        /// NOT applied
        /// </summary>
        public bool IsNOTApplied { get; set; }

        /// <summary>
        /// Inputs
        /// </summary>
        [Ignore]
        public List<LogicZoneInputModel> Inputs { get; set; }
        /// <summary>
        /// Outputs
        /// </summary>
        [Ignore]
        public List<LogicZoneOutputModel> Outputs { get; set; }
        /// <summary>
        /// Unlike the sibling models, no EntityModel constructor is given here.
        /// </summary>
        public LogicZoneModel()
        {
        }
    }
}
