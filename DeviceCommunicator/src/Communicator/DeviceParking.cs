using System.Collections.Generic;
using DeviceCommunicator.Communicator;

/*
 * This class help with caching the device for
 * later use.
 * IMPORTANT NOTE: The device if cached from one place, has to be called out from
 * the same place
 */
namespace DeviceCommunicator.Communicator
{
    /// <summary>
    /// Process-wide cache of connected devices keyed by name; getting a device also removes it, so
    /// each parked device can be taken out only once.
    /// </summary>
    public class DeviceParking
    {
        private static readonly object synclock = new object();

        private static DeviceParking _instance;

        private Dictionary<string, IConnectedDevice> mParkedDevices;

        private DeviceParking()
        {
            mParkedDevices = new Dictionary<string, IConnectedDevice>();
        }

        public static DeviceParking DeviceParkingInstance
        {
            get
            {
                if (_instance == null)
                {
                    // Double-checked lock so only one instance is created when first accessed from
                    // several threads.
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

        /*
         * Parks the device in the cache
         */
        public void ParkDevice(string deviceName, IConnectedDevice device)
        {
            // Parking under an existing name replaces the earlier device instead of throwing.
            if (mParkedDevices.ContainsKey(deviceName))
            {
                mParkedDevices.Remove(deviceName);
            }
            mParkedDevices.Add(deviceName, device);
        }

        /*
         * Calls back the device and removes it from the cache
         */
        public IConnectedDevice getParkedDevice(string deviceName)
        {
            IConnectedDevice device;
            // A missing name returns null, and Remove on a missing key has no effect.
            mParkedDevices.TryGetValue(deviceName, out device);
            mParkedDevices.Remove(deviceName);
            return device;
        }
    }
}
