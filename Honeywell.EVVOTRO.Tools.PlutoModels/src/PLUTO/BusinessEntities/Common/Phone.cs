/*
 * Pairs a phone number, kept as free text, with its PhoneTypes category.
 */
namespace Honeywell.PLUTO.BusinessEntities.Common
{
    public class Phone
    {
        public PhoneTypes Type
        {
            get;
            set;
        }

        public string Number
        {
            get;
            set;
        }
    }
}
