// Stand-in for the BLE library's listener class on the Java side: the profile listener an app
// extends. Its methods do nothing; an app's managed subclass overrides the ones it wants, and the
// manager's calls reach those overrides through the JNI stand-in.
using Android.Bluetooth;
using Android.Runtime;

namespace BleLibrary
{
    [Register("com/honeywell/mobile/android/ble/listener/CysaBex")]
    public class CysaBex
    {
        public const string DeviceSignature = "(Landroid/bluetooth/BluetoothDevice;)V";
        public const string ErrorSignature = "(Landroid/bluetooth/BluetoothDevice;Ljava/lang/String;I)V";
        public const string CharacteristicSignature = "(Landroid/bluetooth/BluetoothDevice;Landroid/bluetooth/BluetoothGattCharacteristic;)V";
        public const string MtuSignature = "(Landroid/bluetooth/BluetoothDevice;II)V";

        [Register("onBleConnected", DeviceSignature, "")]
        public void OnBleConnected(BluetoothDevice device)
        {
        }

        [Register("onBleDisconnected", DeviceSignature, "")]
        public void OnBleDisconnected(BluetoothDevice device)
        {
        }

        [Register("onBleError", ErrorSignature, "")]
        public void OnBleError(BluetoothDevice device, string message, int errorCode)
        {
        }

        [Register("onBleNotification", CharacteristicSignature, "")]
        public void OnBleNotification(BluetoothDevice device, BluetoothGattCharacteristic characteristic)
        {
        }

        [Register("onBleWrite", CharacteristicSignature, "")]
        public void OnBleWrite(BluetoothDevice device, BluetoothGattCharacteristic characteristic)
        {
        }

        [Register("onMtuChanged", MtuSignature, "")]
        public void OnMtuChanged(BluetoothDevice device, int mtu, int status)
        {
        }
    }
}
