/*
 * Describes a panel zone by number, description, availability and alarm dependency, and is
 * exported as EntityType Zone. Its detector and module lists are kept out of the table and of
 * export.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class ZoneModel : BaseDetailsModel
    {
        /// <summary>
        /// Starts as true on both constructors because the initialiser runs first. The import
        /// constructor changes it only when the map has a TypeB key.
        /// </summary>
        public bool TypeB { get; set; } = true;

        public ZoneModel(EntityModel model) : base(model)
        {

        }

        public ZoneModel()
        {

        }

        public int PanelId { get; set; }
        public int ZoneNumber { get; set; }
        public bool IsAvailable { get; set; }
        public string ZoneDescription { get; set; }

        [Ignore]
        public List<DetectorsModel> Detectors { get; set; }

        [Ignore]
        public List<ModulesModel> Modules { get; set; }

        public DependencyENAUS FireAlarmDependency { get; set; }
    }
}
