/*
 * Empty type holding no data, with only a parameterless constructor.
 */
using SQLite;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class PanelOptionLang
    {
        public PanelOptionLang()
        {

        }

}
}
