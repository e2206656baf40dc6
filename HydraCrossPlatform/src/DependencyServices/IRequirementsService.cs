namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// What the device must have for the app to run. Space and Charge are the names the settings
    /// use for FreeSpace and BatteryChargePercent.
    /// </summary>
    public enum RequirementType
    {
        FreeSpace,
        BatteryChargePercent,
        Space = FreeSpace,
        Charge = BatteryChargePercent
    }

    /// <summary>
    /// A requirement, the device's value and the message shown when the value falls short; a fatal
    /// one closes the app.
    /// </summary>
    public class RequirementData
    {
        public RequirementType Type { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The minimum, as the settings hold it.
        /// </summary>
        public string Requirement { get; set; }

        public int Value { get; set; }

        public bool Fatal { get; set; }
    }

    /// <summary>
    /// Platform contract for the minimum the device must have of each requirement.
    /// </summary>
    public interface IRequirementsService
    {
        string GetRequirement(RequirementType type);
    }
}
