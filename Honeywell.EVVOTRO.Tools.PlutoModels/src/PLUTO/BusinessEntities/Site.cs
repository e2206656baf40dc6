/*
 * Persistent site record holding its label, customer, status, address, contacts and country
 * functionality. Id and CreateOn come from PersistentObject, while LastChanged is a plain property
 * that nothing here updates.
 */
using System.Collections.Generic;

using Honeywell.PLUTO.BusinessEntities.Common;

namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// Site is the entity that identifies the Site where user want to perform the commissioning.
    /// </summary>
    public class Site : PersistentObject
    {
        public string Label
        {
            get;
            set;
        }

        public string CustomerName
        {
            get;
            set;
        }
    
        public SiteStates Status
        {
            get;
            set;
        }

        public Address Address
        {
            get;
            set;
        }

        /// <summary>
        /// Contacts is an IEnumerable that starts null, so readers must check for null before
        /// enumerating it.
        /// </summary>
        public IEnumerable<Contact> Contacts
        {
            get;
            set;
        }

        public System.DateTime LastChanged
        {
            get;
            set;
        }
        public string CustomerReferenceText
        {
            get;
            set;
        }

        public CountryFunctionality CountryFunctionality { get; set; }
    }
}
