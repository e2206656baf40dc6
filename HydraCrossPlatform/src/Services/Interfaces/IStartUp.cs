/*
 * Startup hooks: two persistence initializers and a logger initializer.
 */
namespace HydraCrossPlatform.Services.Interfaces
{
    public interface IStartUp
    {

        void PlutoInitializePersistance();
        void HydraInitializePersistance();
        void InitializeLogger();
    }
}
