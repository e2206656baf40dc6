namespace BraneRen.Communicator.Common_Classes
{
    /// <summary>
    /// Texts the app shows or compares when it talks to a Hydra panel: the outcome toasts of the
    /// panel jobs, the platform names Device.RuntimePlatform reports, a paired device's status,
    /// and the tag and message its logger writes.
    /// </summary>
    public static class CommonLiterals
    {
        public const string A_ANDROID = "Android";
        public const string A_IOS = "iOS";
        public const string BONDED = "Bonded";
        public const string CONNECTING_TO_PANEL = "Connecting to panel...";
        public const string HOMEVIEWMODEL = "HomeViewModel";
        public const string ONDEVICESELECTITEM_EXCEPTION = "OnDeviceSelectItem failed: ";
        public const string INVALIDACCESSCODE = "Invalid access code";
        public const string INVALIDSETDATETIME = "Setting the panel's date and time failed";
        public const string INVALIDSENDCOMMISSION = "Sending the configuration failed";
        public const string INVALIDINITIATETRANSFER = "The panel did not start the transfer";
        public const string INVALIDRECEIVECOMMISSION = "Reading the configuration failed";
        public const string SETTING_LEVEL3_ACC_UNSUCCESS = "Level 3 access was refused";
        public const string DATE_TIME_SUCCESSFULLY_SET = "Date and time set successfully";
        public const string SETTING_DATE_TIME_UNSUCCESS = "Setting the date and time was unsuccessful";
        public const string SEND_COMMISSION_PROFILE_SUCCESSFUL = "Configuration sent successfully";
        public const string RECEIVING_COMMISSION_PROFILE_IS_SUCCESSFUL = "Configuration received successfully";
        public const string RECEIVING_COMMISSION_PROFILE_WAS_UNSUCCESSFUL = "Receiving the configuration was unsuccessful";
    }
}
