namespace HydraCrossPlatform.DependencyServices
{
    /// <summary>
    /// Platform contract for database helpers; it declares no members.
    /// </summary>
    public interface IDatabaseHelper
    {
    }
}
