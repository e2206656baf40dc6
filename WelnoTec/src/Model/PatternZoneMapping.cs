/*
 * Links one zone to one pattern within a panel by their IDs, recording the pattern mode that zone
 * uses.
 */
namespace WelnoTec.Model
{
    public class PatternZoneMapping : BaseDetailsModel
    {

        public PatternZoneMapping() { }
        public PatternZoneMapping(EntityModel model)
            : base(model)
        {

        }
        public int ZoneID { get; set; }
        public int PatternID { get; set; }
        public PatternMode patternMode { get; set; }
        public int PanelID { get; set; }
    }
}
