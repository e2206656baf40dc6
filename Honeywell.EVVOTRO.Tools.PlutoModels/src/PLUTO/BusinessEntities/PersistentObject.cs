using System;

namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// Base class for all the entities within this code.
    /// </summary>
    public class PersistentObject
    {
        /// <summary>
        /// The unique Identifier for the entity.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id
        {
            // Each new instance gets a fresh GUID string, so two objects never share an Id unless
            // one is assigned over it.
            get;
            set;
        } = Guid.NewGuid().ToString();
        
        /// <summary>
        /// The Date Time when the record is inserted.
        /// </summary>
        public DateTime CreateOn
        {
            // Set from local time at construction, not on insert; a record loaded from storage
            // keeps the stored value once it is assigned.
            get;
            set;
        } = DateTime.Now;
    }
}
