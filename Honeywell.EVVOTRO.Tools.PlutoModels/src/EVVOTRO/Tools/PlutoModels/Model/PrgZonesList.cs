/*
 * Holds a programmable zone type's id and description, plus the zones assigned to it as text; it
 * is the item type of RelayModel.ProgZonesByType.
 */
namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model
{
    public class PrgZonesList
    {
        public int ProgZoneTypeId { get; set; }
        public string ProgZoneTypeDesc { get; set; }
        public string ProgZoneAssigned { get; set; }

        public PrgZonesList()
        {
            
        }
    }
}
