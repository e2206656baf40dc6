// Stand-in for the BLE library's Java side: the registration that makes its Java classes (written
// in C# in this folder) reachable through the Android stand-in's JNI, as loading the library's
// classes does on a phone.
using Android.Runtime;

namespace BleLibrary
{
    public static class Library
    {
        static bool registered;

        /// <summary>
        /// Makes the library's Java classes known to the JNI stand-in; call once before the app
        /// starts (later calls do nothing).
        /// </summary>
        public static void Register()
        {
            lock (typeof(Library))
            {
                if (registered)
                    return;
                JavaSide.Register(typeof(HONBleManager));
                JavaSide.Register(typeof(CysaBex));
                JavaSide.Register(typeof(HONLogger));
                JavaSide.Register(typeof(BluetoothUuid));
                registered = true;
            }
        }
    }
}
