/*
 * Wraps a BLEService in a Binder so a client holding this binder can call GetBLEService to reach
 * the service directly.
 */
using Android.OS;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth
{
    class BLEServiceBinder : Binder
    {
        private BLEService _service;

        public BLEServiceBinder(BLEService service)
        {
            this._service = service;
        }

        public BLEService GetBLEService()
        {
            return this._service;
        }
    }
}
