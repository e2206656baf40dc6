using System;
using System.Collections.Generic;
using SQLite;

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    /// <summary>
    /// Loop settings with planning defaults: resistance 120, protocol "MIAS UL", cable 0.5 and
    /// distribution 5. Detectors and Modules start as empty lists and are not stored.
    /// </summary>
    public class LoopModel : BaseDetailsModel
    {
        /// <summary>
        /// Gets or sets the reference to the Loop Resistance.
        /// </summary>
        public int LoopResistance { get; set; } = 120;

        /// <summary>
        /// Gets or sets the reference to the Loop Protocol.
        /// </summary>
        public string LoopProtocol { get; set; } = "MIAS UL";

        /// <summary>
        /// Gets or sets the reference to the Loop  Cable Type.
        /// </summary>
        public double CableType { get; set; } = 0.5;

        /// <summary>
        /// Gets or sets the reference to the Loop Device Destribution.
        /// </summary>
        public int DeviceDestribution { get; set; } = 5;

        /// <summary>
        /// Gets or sets the reference to the number of loops.
        /// </summary>
        public int LoopNumber { get; set; }

        /// <summary>
        /// Gets or sets the reference to the Loop Description.
        /// </summary>
        public string LoopDescription { get; set; }

        /// <summary>
        /// Gets or sets the reference to the Loop Device Profile.
        /// </summary>
        public string DeviceProfile { get; set; }

        /// <summary>
        /// Gets or sets the reference to the Loop PanelDetails.
        /// </summary>
        [Ignore]
        public PanelModel PanelDetails { get; set; } = new PanelModel();

        /// <summary>
        /// Gets or sets the reference to the Loop Device Count.
        /// </summary>
        public int DeviceCount { get; set; }

        /// <summary>
        /// Gets or sets the reference to the Loop Device Fault.
        /// </summary>
        public int DeviceFault { get; set; }

        /// <summary>
        /// Gets or sets the device detail visibility flag.
        /// </summary>
        public bool DevicesDetailsVisible { get; set; }

        /// <summary>
        /// Gets or sets the reference to the Loop Device Panel Id.
        /// </summary>
        public int PanelId { get; set; }
        /// <summary>
        /// Reference to the Detectors.
        /// </summary>
        [Ignore]
        public List<DetectorsModel> Detectors { get; set; } = new List<DetectorsModel>();
        /// <summary>
        /// Reference to the Modules.
        /// </summary>
        [Ignore]
        public List<ModulesModel> Modules { get; set; } = new List<ModulesModel>();
        /// <summary>
        /// initializes the new instance of the <A HREF="typeLoopModel.htm">LoopModel</A> class.
        /// </summary>
        /// <param name="model">The Entity Model.</param>
        public LoopModel(EntityModel model)  : base(model)
        {            
        }
        /// <summary>
        /// initializes the new instance of the <A HREF="typeLoopModel.htm">LoopModel</A> class.
        /// </summary>
        public LoopModel()
            : base()
        { 
        }
        /// <summary>
        /// Gets or sets the reference to the Loop QtyRelayIsolators connected.
        /// </summary>
        public int QtyRelayIsolators { get; set; }
    }
}
