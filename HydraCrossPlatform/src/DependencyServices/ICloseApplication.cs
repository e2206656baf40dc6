namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for closing the app.
    /// </summary>
    public interface ICloseApplication
    {
        void CloseApp();
    }
}
