/*
 * An empty class with no members, data or behaviour.
 */
using WelnoTec.Model.GeneralOptions;

namespace WelnoTec.Model
{
    public class PanelOptionLang
    {
    }
}
