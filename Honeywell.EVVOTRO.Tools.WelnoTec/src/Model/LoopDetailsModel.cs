/*
 * Holds one loop's stored details on top of BaseDetailsModel; ListofDevices and panelDetails are
 * marked [Ignore], so SQLite-net leaves them out of the table and they must be filled separately.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SQLite;
using Honeywell.EVVOTRO.Tools.DataAccess;
namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class LoopDetailsModel : BaseDetailsModel
    {
        [Ignore]
        public List<DeviceDetailModel> ListofDevices { get; set; } = new List<DeviceDetailModel>();
        public LoopDetailsModel()
        { }
        public LoopDetailsModel(EntityModel model)
            : base(model)
        {
            // Swaps in a new empty list; the parameterless constructor keeps the initializer's
            // list, so neither path leaves ListofDevices null.
            ListofDevices = new List<DeviceDetailModel>();
        }
        public int PanelID { get; set; }

        [Ignore]
        public PanelDetailsModel panelDetails { get; set; }
        public string LoopName { get; set; }
        public bool DevicesDetailsVisible { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        public bool ISDeleted { get; set; }
        public bool ISMigrated { get; set; }
        public int AppVersion { get; set; }
    }
}
