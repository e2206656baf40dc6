/*
 * Android implementation of the database helper interface; it declares only an empty constructor.
 */
using HydraCrossPlatform.DependencyServices;
namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class DatabaseHelper : IDatabaseHelper
    {
        public DatabaseHelper()
        {
        }
    }
}
