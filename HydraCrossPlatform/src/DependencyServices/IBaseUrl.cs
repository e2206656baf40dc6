namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for the address of the app's bundled web pages.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
