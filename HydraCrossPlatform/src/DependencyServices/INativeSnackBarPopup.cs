namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for short messages at the bottom of the screen and the app's version.
    /// </summary>
    public interface INativeSnackBarPopup
    {
        void ShowToast(string message);

        string GetVersionNumber();
    }
}
