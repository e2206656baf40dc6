namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// The kinds of event the event log can be narrowed to.
    /// </summary>
    public enum EventFilters
    {
        All,
        Fault,
        Fire,
        Disablement,
        Supervisory,
        Test
    }
}
