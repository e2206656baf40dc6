/*
 * Holds a zone ID, pattern ID, panel ID and the PatternMode for that pairing; both constructors
 * add nothing beyond BaseDetailsModel.
 */
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class PatternZoneMapping : BaseDetailsModel
    {
        public PatternZoneMapping()
        {
        }
        public PatternZoneMapping(EntityModel model)
            : base(model)
        {
        }
        public int ZoneID { get; set; }
        public int PatternID { get; set; }
        public int PanelID {get;set;}
        public PatternMode patternMode { get; set; }
    }
}
