// Stand-in for the BLE library's manager on the Java side: one per app process, it connects to a
// device over the Android stand-in's GATT, asks for the MTU, turns notifications on, writes
// requests and disconnects, and tells the registered profile listeners (CysaBex) what happened,
// on the connection's binder thread as the GATT callbacks come.
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace BleLibrary
{
    [Register("com/honeywell/mobile/android/ble/HONBleManager")]
    public class HONBleManager
    {
        public const sbyte DEBUG_LEVEL_E = 1;
        public const sbyte DEBUG_LEVEL_D = 8;

        /// <summary>
        /// Every level: errors, warnings, information and debug lines.
        /// </summary>
        [Register("DEBUG_LEVEL_V")]
        public static readonly sbyte DEBUG_LEVEL_V = 1 | 2 | 4 | 8;

        /// <summary>
        /// What HONLogger writes; errors only until the app sets it.
        /// </summary>
        [Register("mDebugLevel")]
        public static sbyte mDebugLevel = DEBUG_LEVEL_E;

        /// <summary>
        /// The status Android reports for a connection that could not be made (GATT_ERROR).
        /// </summary>
        const int GattError = 133;
        static readonly byte[] EnableNotificationValue = { 1, 0 };
        static readonly byte[] DisableNotificationValue = { 0, 0 };
        static HONBleManager instance;
        readonly Context context;
        readonly List<CysaBex> listeners = new List<CysaBex>();
        readonly Dictionary<BluetoothDevice, Connection> connections = new Dictionary<BluetoothDevice, Connection>();

        HONBleManager(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// The manager of the app the context belongs to.
        /// </summary>
        [Register("getInstance", "(Landroid/content/Context;)Lcom/honeywell/mobile/android/ble/HONBleManager;", "")]
        public static HONBleManager GetInstance(Context context)
        {
            var application = context.ApplicationContext;
            lock (typeof(HONBleManager))
            {
                if (instance == null || instance.context != application)
                    instance = new HONBleManager(application);
                return instance;
            }
        }

        [Register("registerProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V", "")]
        public void RegisterProfileListener(CysaBex listener)
        {
            lock (listeners)
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
        }

        [Register("unregisterProfileListener", "(Lcom/honeywell/mobile/android/ble/listener/CysaBex;)V", "")]
        public void UnregisterProfileListener(CysaBex listener)
        {
            lock (listeners)
                listeners.Remove(listener);
        }

        /// <summary>
        /// Connects over GATT; onBleConnected follows once the device's services are known, or
        /// onBleError when the device cannot be reached. A device already connected is reported
        /// connected again.
        /// </summary>
        [Register("bleConnect", "(Landroid/bluetooth/BluetoothDevice;)V", "")]
        public void BleConnect(BluetoothDevice device)
        {
            var connection = Find(device);
            if (connection != null)
            {
                if (connection.Ready)
                    Report("onBleConnected", CysaBex.DeviceSignature, device);
                return;
            }
            connection = new Connection(this, device);
            lock (connections)
                connections[device] = connection;
            connection.Gatt = device.ConnectGatt(context, false, connection);
            if (!connection.Gatt.Connect())
            {
                Forget(connection);
                connection.Gatt.Close();
                Report("onBleError", CysaBex.ErrorSignature, device, "Connection failed", GattError);
            }
        }

        /// <summary>
        /// Drops the link; onBleDisconnected follows.
        /// </summary>
        [Register("bleforceDisconnect", "(Landroid/bluetooth/BluetoothDevice;)V", "")]
        public void BleforceDisconnect(BluetoothDevice device)
        {
            Find(device)?.Gatt.Disconnect();
        }

        /// <summary>
        /// Asks for the MTU; onMtuChanged follows with the MTU granted.
        /// </summary>
        [Register("configureMTU", "(Landroid/bluetooth/BluetoothDevice;I)Z", "")]
        public bool ConfigureMTU(BluetoothDevice device, int mtu)
        {
            return Find(device)?.Gatt.RequestMtu(mtu) ?? false;
        }

        /// <summary>
        /// Turns notifications of a characteristic on or off, writing its client configuration
        /// descriptor.
        /// </summary>
        [Register("bleEnableNotification", "(Landroid/bluetooth/BluetoothDevice;ZLandroid/os/ParcelUuid;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;)Z", "")]
        public bool BleEnableNotification(BluetoothDevice device, bool enable, ParcelUuid service, ParcelUuid characteristic, ParcelUuid descriptor)
        {
            var gatt = Find(device)?.Gatt;
            var gattCharacteristic = gatt?.GetService(service.Uuid)?.GetCharacteristic(characteristic.Uuid);
            var gattDescriptor = gattCharacteristic?.GetDescriptor(descriptor.Uuid);
            if (gattDescriptor == null || !gatt.SetCharacteristicNotification(gattCharacteristic, enable))
                return false;
            gattDescriptor.SetValue(enable ? EnableNotificationValue : DisableNotificationValue);
            return gatt.WriteDescriptor(gattDescriptor);
        }

        /// <summary>
        /// Writes the bytes to a characteristic with the write type given; onBleWrite follows when
        /// the device has taken them, onBleError when it refused them.
        /// </summary>
        [Register("bleWriteRequest", "(Landroid/bluetooth/BluetoothDevice;Landroid/os/ParcelUuid;Landroid/os/ParcelUuid;[BI)Z", "")]
        public bool BleWriteRequest(BluetoothDevice device, ParcelUuid service, ParcelUuid characteristic, byte[] value, int writeType)
        {
            var gatt = Find(device)?.Gatt;
            var gattCharacteristic = gatt?.GetService(service.Uuid)?.GetCharacteristic(characteristic.Uuid);
            if (gattCharacteristic == null)
                return false;
            gattCharacteristic.WriteType = (GattWriteType)writeType;
            gattCharacteristic.SetValue(value);
            return gatt.WriteCharacteristic(gattCharacteristic);
        }

        Connection Find(BluetoothDevice device)
        {
            lock (connections)
                return connections.TryGetValue(device, out var connection) ? connection : null;
        }

        void Forget(Connection connection)
        {
            lock (connections)
                if (Find(connection.Device) == connection)
                    connections.Remove(connection.Device);
        }

        /// <summary>
        /// Calls every registered listener as Java does, so an app's override runs.
        /// </summary>
        void Report(string method, string signature, params object[] args)
        {
            CysaBex[] targets;
            lock (listeners)
                targets = listeners.ToArray();
            foreach (var listener in targets)
                JavaSide.Call(listener, method, signature, args);
        }

        /// <summary>
        /// One device's GATT connection and the callbacks the library turns into listener calls.
        /// </summary>
        sealed class Connection : BluetoothGattCallback
        {
            readonly HONBleManager manager;

            public Connection(HONBleManager manager, BluetoothDevice device)
            {
                this.manager = manager;
                Device = device;
            }

            public BluetoothDevice Device { get; }

            public BluetoothGatt Gatt { get; set; }

            /// <summary>
            /// Connected and its services discovered.
            /// </summary>
            public bool Ready { get; private set; }

            public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
            {
                Gatt = gatt;
                if (newState == ProfileState.Connected)
                    gatt.DiscoverServices();
                else if (newState == ProfileState.Disconnected)
                {
                    Ready = false;
                    manager.Forget(this);
                    gatt.Close();
                    manager.Report("onBleDisconnected", CysaBex.DeviceSignature, Device);
                }
            }

            public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
            {
                if (status != GattStatus.Success)
                {
                    manager.Report("onBleError", CysaBex.ErrorSignature, Device, "Service discovery failed", (int)status);
                    return;
                }
                Ready = true;
                manager.Report("onBleConnected", CysaBex.DeviceSignature, Device);
            }

            public override void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status)
            {
                manager.Report("onMtuChanged", CysaBex.MtuSignature, Device, mtu, (int)status);
            }

            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
            {
                if (status == GattStatus.Success)
                    manager.Report("onBleWrite", CysaBex.CharacteristicSignature, Device, characteristic);
                else
                    manager.Report("onBleError", CysaBex.ErrorSignature, Device, "Write failed", (int)status);
            }

            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                manager.Report("onBleNotification", CysaBex.CharacteristicSignature, Device, characteristic);
            }
        }
    }
}
