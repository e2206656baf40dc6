/*
 * Plain postal address value made of five string auto-properties. Each starts null and none is
 * validated, so the building number and postal code stay free text.
 */
namespace Honeywell.PLUTO.BusinessEntities.Common
{
    public class Address
    {
        public string BuildingNumber
        {
            get;
            set;
        }

        public string Street
        {
            get;
            set;
        }

        public string City
        {
            get;
            set;
        }

        public string PostalCode
        {
            get;
            set;
        }

        public string Country
        {
            get;
            set;
        }
    }
}
