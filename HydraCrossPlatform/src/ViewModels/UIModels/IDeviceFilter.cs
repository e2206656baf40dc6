namespace HydraCrossPlatform.ViewModels.UIModels
{
    /// <summary>
    /// One entry of a filter list: its text and whether it is ticked.
    /// </summary>
    public interface IDeviceFilter
    {
        string FilterText { get; set; }

        bool IsFilterChecked { get; set; }
    }
}
