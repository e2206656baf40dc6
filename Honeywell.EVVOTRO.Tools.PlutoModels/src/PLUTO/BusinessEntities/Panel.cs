/*
 * Persistent panel record that links to a site through the string SiteId and carries the panel's
 * type, label, number, serial number and layout. Id and creation time come from PersistentObject.
 */
namespace Honeywell.PLUTO.BusinessEntities
{
    public class Panel : PersistentObject
    {
        public string SiteId
        {
            get;
            set;
        }

        public PanelType Type
        {
            get;
            set;
        }

        public string Label
        {
            get;
            set;
        }

        public int Number
        {
            get;
            set;
        }

        public string Serialnumber
        {
            get;
            set;
        }

        public PanelLayoutType LayoutType
        {
            get;
            set;
        }
    }
}
