/*
 * Persistent record of a module in a numbered slot, tied to its panel through the string PanelId.
 */
namespace Honeywell.PLUTO.BusinessEntities
{
    public class PanelModule : PersistentObject
    {
        public string Label
        {
            get;
            set;
        }

        public string PanelId
        {
            get;
            set;
        }

        public int SlotNumber
        {
            get;
            set;
        }

        public ModuleType ModuleType { get; set; }
    }
}
