/*
 * Wraps a BLEService in a Binder so whoever holds the binder can get the instance back through
 * GetBLEService.
 */
using Android.OS;
using Xamarin.Forms;

namespace DeviceCommunicator.Droid.Communicator.Bluetooth
{
    internal class BLEServiceBinder : Binder
    {
        private BLEService _service;
        public BLEServiceBinder(BLEService service)
        {
            _service = service;
        }

        public BLEService GetBLEService() { return _service; }
    }

}
