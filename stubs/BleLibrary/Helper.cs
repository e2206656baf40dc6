// Stand-in for the BLE library's helper classes on the Java side: HONLogger (logcat lines at the
// manager's debug level) and BluetoothUuid (the client characteristic configuration descriptor).
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace BleLibrary
{
    [Register("com/honeywell/mobile/android/ble/helper/HONLogger")]
    public class HONLogger
    {
        /// <summary>
        /// A debug line, when the manager's level takes debug lines.
        /// </summary>
        [Register("debugLog", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static void DebugLog(string tag, string message)
        {
            if ((HONBleManager.mDebugLevel & HONBleManager.DEBUG_LEVEL_D) != 0)
                Log.Debug(tag, message);
        }

        /// <summary>
        /// An error line, when the manager's level takes error lines.
        /// </summary>
        [Register("errorLog", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static void ErrorLog(string tag, string message)
        {
            if ((HONBleManager.mDebugLevel & HONBleManager.DEBUG_LEVEL_E) != 0)
                Log.Error(tag, message);
        }
    }

    [Register("com/honeywell/mobile/android/ble/helper/BluetoothUuid")]
    public sealed class BluetoothUuid
    {
        /// <summary>
        /// The client characteristic configuration descriptor (0x2902).
        /// </summary>
        [Register("CCC_UUID")]
        public static readonly ParcelUuid CCC_UUID = ParcelUuid.FromString("00002902-0000-1000-8000-00805f9b34fb");
    }
}
