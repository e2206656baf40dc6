/*
 * Holds connected devices by name in one process-wide instance, so one caller can leave a device
 * and another can collect it later. Each name holds at most one device, and fetching it removes
 * it, so a parked device is handed out once. Only creation of the instance is locked; the
 * dictionary itself is not.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using System.Collections.Generic;
using static Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.PayloadBuilder;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator
{
    public class DeviceParking
    {
      
        /**
        * Singleton instance of DeviceParking
        */
        private static DeviceParking _instance;

        private static readonly object synclock = new object();

        /**
        * Parked devices by device name
        */
        private Dictionary<string, IConnectedDevice> mParkedDevices;

        private DeviceParking()
        {
            mParkedDevices = new Dictionary<string, IConnectedDevice>();
        }

        public static DeviceParking DeviceParkingInstance
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the instance exists. The
                // inner test stops two threads that both saw null from each building one.
                if (_instance == null)
                {
                    lock (synclock)
                    {
                        if (_instance == null)
                        {
                            _instance = new DeviceParking();
                        }
                    }
                }
                return _instance;
            }

        }

       

        /// <summary>
        /// Parking under a name already in use replaces the earlier device.
        /// </summary>
        public void ParkDevice(string deviceName, IConnectedDevice device)
        {
            if (mParkedDevices.ContainsKey(deviceName))
            {
                mParkedDevices.Remove(deviceName);
            }
            mParkedDevices.Add(deviceName, device);
        }

        public IConnectedDevice getParkedDevice(string deviceName)
        {
            IConnectedDevice device;
             // An unknown name leaves device null and makes Remove a no-op, so the caller gets
             // null.
             mParkedDevices.TryGetValue(deviceName, out device);
            mParkedDevices.Remove(deviceName);
            return device;
        }
    }

}
