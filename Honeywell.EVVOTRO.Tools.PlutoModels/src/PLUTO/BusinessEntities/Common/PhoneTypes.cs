namespace Honeywell.PLUTO.BusinessEntities.Common
{
    /// <summary>
    /// Phone type of <seealso cref="ContactDetail"/>
    /// </summary>
    public enum PhoneTypes
    {
        /// <summary>
        /// Office phone.
        /// </summary>
        Office,
        /// <summary>
        /// Mobile phone
        /// </summary>
        Mobile
    }
}
