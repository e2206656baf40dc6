namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// User is a Contact without role.
    /// </summary>
    public class User : Contact
    {
        /// <summary>
        /// The login name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            // Login name, distinct from the inherited Contact Name.
            get;
            set;
        }

        /// <summary>
        /// The user password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            // Held as a plain string; this class applies no hashing or check of its own.
            get;
            set;
        }
    }
}
