using System.Collections.Generic;

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Fan control set-up for one fan on a panel; each signal is located by a loop Id and an
    /// address on that loop.
    /// </summary>
    public class FanControlModel : BaseDetailsModel
    {
        /// <summary>
        /// initializes the new instance of the <A HREF="typeFanControlModel.htm">FanControlModel</A> class.
        /// </summary>
        public FanControlModel(EntityModel model) : base(model)
        {
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeFanControlModel.htm">FanControlModel</A> class.
        /// </summary>
        public FanControlModel()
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
        /// Fan Number
        /// </summary>
        public int FanNumber { get; set; }
        /// <summary>
        /// Panel Id
        /// </summary>
        public int PanelId { get; set; }
        /// <summary>
        /// Fan ON Loop.
        /// </summary>
        public int FanONLoopId { get; set; }
        /// <summary>
        /// Fan ON Address.
        /// </summary>
        public int FanONAddress { get; set; }
        /// <summary>
        /// Fan OFF Loop.
        /// </summary>
        public int FanOFFLoopId { get; set; }
        /// <summary>
        /// Fan OFF Address.
        /// </summary>
        public int FanOFFAddress { get; set; }
        /// <summary>
        /// Fan FB Loop.
        /// </summary>
        public int FanFBLoopId { get; set; }
        /// <summary>
        /// Fan FB Address.
        /// </summary>
        public int FanFBAddress { get; set; }
        /// <summary>
        /// Fan Fault Loop.
        /// </summary>
        public int FanFaultLoopId { get; set; }
        /// <summary>
        /// Fan Fault Address.
        /// </summary>
        public int FanFaultAddress { get; set; }
        /// <summary>
        /// Fan Function.
        /// </summary>
        public FanFunction FanFunction { get; set; } = FanFunction.FanControl;
        /// <summary>
        /// Enabled.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Duct Detector Zone.
        /// </summary>
        public int DuctDetectorZone { get; set; }
        /// <summary>
        /// Fan Operation In Alaram.
        /// </summary>
        public FanOperationInAlaram FanOperationInAlaram { get; set; }
        /// <summary>
        /// Fan CBE Zone.
        /// </summary>
        public FanCBEZone FanCBEZone { get; set; }

        /// <summary>
        /// Assigned Modules.
        /// </summary>
        [Ignore]
        public List<ModulesModel> AssignedModules { get; set; }
        /// <summary>
        /// Zone.
        /// </summary>
        [Ignore]
        public ZoneModel Zone { get; set; }
    }
}
