namespace Honeywell.PLUTO.BusinessEntities
{
    /// <summary>
    /// Functionality of each country.
    /// </summary>
    public enum CountryFunctionality
    {
        /// <summary>
        /// The britian
        /// </summary>
        Britian,
        /// <summary>
        /// The german
        /// </summary>
        German
    }
}
