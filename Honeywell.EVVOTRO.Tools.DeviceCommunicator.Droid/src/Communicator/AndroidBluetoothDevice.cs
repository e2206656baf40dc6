/*
 * Wraps an Android BluetoothDevice so shared code can read its name, hardware address and bond
 * state as plain strings through IBluetoothDevice.
 */
using Android.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator
{
    public class AndroidBluetoothDevice : IBluetoothDevice
    {
        private BluetoothDevice _device;

        public AndroidBluetoothDevice(BluetoothDevice device)
        {
            this._device = device;
        }

        public BluetoothDevice Device { get { return _device; } }

        public string Name()
        {
            return Device.Name;
        }

        public string Address()
        {
            return Device.Address;
        }

        public string Status()
        {
            // The bond state enum name, such as Bonded or None, is passed on unchanged.
            return Device.BondState.ToString();
        }
    }
}
