namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// SiteAccess is the entity that connects an user with a site with an specific role.
    /// </summary>
    public class SiteAccess : PersistentObject
    {
        /// <summary>
        /// Links a User Id to a Site Id; several rows may give one user access to many sites with
        /// different roles.
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        public UserRoles Role
        {
            get;
            set;
        }

        public string SiteId
        {
            get;
            set;
        }
    }
}
