/*
 * Holds string constants that are shared as message keys. The sender and the subscriber must use
 * the same constant, because the string value is what matches, not the field name.
 */
namespace HydraCrossPlatform.ViewModels.Base {
    /// <summary>
    /// These are const fields, so their values are compiled into every assembly that uses them.
    /// Changing a value therefore needs a rebuild of every assembly that references it.
    /// </summary>
    public class MessengerKeys {
        public const string ReportSent = "ReportSent";
        public const string GoBackFromReportRequest = "GoBackFromReportRequest";
        public const string ProfileUpdated = "ProfileUpdated";
        public const string iOSMainPageCurrentChanged = "iOSMainPageCurrentChanged";

        public const string SendReadConfig = "SendReadConfig";

        public const string CreatedJob = "CreatedJob";
        public const string IsSelectedJob = "IsSelectedJob";
        public const string IsSelectedPanel = "IsSelectedPanel";
        public const string QuickConfigPanelData = "QuickConfigPanelData";

        public const string ZoneSelected = "ZoneSelected";
        public const string ZoneScreenClosed = "ZoneScreenClosed";
        public const string ZoneAssigned = "ZoneAssigned";

        public const string CreatedPanel = "CreatedPanel";

        public const string CreatedTimer = "CreatedTimer";

        public const string Jobsitelist = "Jobsitelist";

        /// <summary>
        /// The value is "Panelfound", with a lowercase f, unlike the field name. String keys
        /// compare case-sensitively, so callers should use the constant instead of typing the text.
        /// </summary>
        public const string PanelFound = "Panelfound";
        public const string PanelList = "PanelList";
        public const string PanelSerialNumber = "PanelSerialNumber";
        public const string SelectedJob = "SelectedJob";

        public const string CopiedJob = "CopiedJob";

        public const string CreatedJobAdvanceSettings = "CreatedJobAdvanceSettings";
        public const string CreatedPanelAdvanceSettings = "CreatedPanelAdvanceSettings";
        public const string DeviceInfo = "DeviceInfo";
        public const string ApplyFilters = "ApplyFilters";

        public const string ZoneDetails = "ZoneDetails";
        public const string AddDeviceToZone = "AddDeviceToZone";

        public const string PatternsDetails = "PatternsDetails";
        public const string AddDeviceToPatterns = "AddDeviceToPatterns";
        public const string DeviceAdded = "DeviceAdded";
        public const string DeviceEdited = "DeviceEdited";
        public const string ApplicationStarted = "ApplicationStarted";
        public const string ApplicationClosed = "ApplicationClosed";
    }
}
