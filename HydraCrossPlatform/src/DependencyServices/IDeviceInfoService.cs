namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for facts about the device: free space in megabytes, app version and
    /// battery charge in percent.
    /// </summary>
    public interface IDeviceInfoService
    {
        int GetFreeSpace();

        string GetAppVersion();

        int GetBattetyChargePercent();
    }
}
