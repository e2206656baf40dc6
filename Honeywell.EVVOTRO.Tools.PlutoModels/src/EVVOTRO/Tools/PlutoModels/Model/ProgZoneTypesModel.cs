/*
 * Holds a programmable zone type name for storage, while ProgZoneAssigned is kept out of the table
 * and of export. GetEntityType has no case for this type and reports it as Panel.
 */
using Honeywell.EVVOTRO.Tools.PlutoModels.ExportandImport;
using SQLite;
using static System.Collections.Specialized.BitVector32;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class ProgZoneTypesModel : BaseDetailsModel
    {
        public ProgZoneTypesModel()
        {
            InitializeDefaultValues();
        }

        private void InitializeDefaultValues()
        {
        }
        public string ProgZoneType { get; set; }

        [Ignore]
        public string ProgZoneAssigned { get; set; }
    }
}
