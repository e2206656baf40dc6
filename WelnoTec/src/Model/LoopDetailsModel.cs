/*
 * Holds one loop record stored through SQLite under a panel by PanelID, with timestamps, delete
 * and migration flags and an app version; the panel reference and device list live only in memory.
 */
using System;
using System.Collections.Generic;

namespace WelnoTec.Model
{
    public class LoopDetailsModel : BaseDetailsModel
    {
        public LoopDetailsModel() { }
        /// <summary>
        /// Only this constructor creates the device list; after the parameterless one it is null
        /// until set.
        /// </summary>
        public LoopDetailsModel(EntityModel model)
            : base(model)
        {
            ListofDevices = new List<DeviceDetailModel>();
        }

        public int PanelID { get; set; }
        /// <summary>
        /// Not stored as a column, so it is null until code links the panel.
        /// </summary>
        [SQLite.Ignore]
        public PanelDetailsModel panelDetails { get; set; }
        public string LoopName { get; set; }
        public Boolean DevicesDetailsVisible { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public DateTime LastModifiedTimeStamp { get; set; }
        public Boolean ISDeleted { get; set; }
        public Boolean ISMigrated { get; set; }
        public int AppVersion { get; set; }
        [SQLite.Ignore]
        public List<DeviceDetailModel> ListofDevices { get; set; }

    }
}
