using System.Collections.Generic;

using Honeywell.PLUTO.BusinessEntities.Common;

namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// Contact is the entity that identifies the users, electrician or installers, in the system.
    /// </summary>
    public class Contact : PersistentObject
    {
        /// <summary>
        /// Defines the Contact name.
        /// </summary>
        /// <value>The name of the contact.</value>
        public string Name
        {
            // Contact name; nothing here prevents null or empty.
            get;
            set;
        }

        /// <summary>
        /// Defines the phones.
        /// </summary>
        /// <value>The phones.</value>
        public IEnumerable<Phone> Phones
        {
            // Left null by default, so callers must check before enumerating.
            get;
            set;
        }

        /// <summary>
        /// Defines the Address.
        /// </summary>
        /// <value>The addresses.</value>
        public IEnumerable<Address> Addresses
        {
            // Left null by default, like Phones; a contact may have several addresses.
            get;
            set;
        }

        /// <summary>
        /// Defines the Email.
        /// </summary>
        /// <value>The email.</value>
        public string Email
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the path where the photo is stored.
        /// </summary>
        /// <value>The path to the photo.</value>
        public string PhotoPath
        {
            // Only the path is kept here; the photo itself is stored elsewhere.
            get;
            set;
        }
    }
}
