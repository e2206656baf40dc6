// Stand-in for android.bluetooth as a plain in-memory radio: the adapter is on, discovery finds
// the remote devices the host has put in range (IRemoteDevice), bonding succeeds for a device in
// range, and GATT connections route writes and notification subscriptions to the remote device,
// whose notifications come back as characteristic changes on a binder thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Util;

namespace Android.Bluetooth
{
    /// <summary>
    /// A remote device the host puts in range (AndroidHost.PutInRange): what it advertises, the
    /// GATT layout it serves (service UUID to characteristic UUIDs) and what it does with what a
    /// phone sends it.
    /// </summary>
    public interface IRemoteDevice
    {
        string Name { get; }

        string Address { get; }

        BluetoothDeviceType Type { get; }

        IReadOnlyDictionary<Guid, Guid[]> Services { get; }

        /// <summary>
        /// A phone has connected over GATT; notifications go back through the link.
        /// </summary>
        void Connected(IGattLink link);

        void Disconnected();

        /// <summary>
        /// A write to a characteristic; false refuses it.
        /// </summary>
        bool Write(Guid service, Guid characteristic, byte[] value);

        /// <summary>
        /// The phone wrote the characteristic's client configuration descriptor.
        /// </summary>
        void SetNotifications(Guid service, Guid characteristic, bool enabled);

        /// <summary>
        /// A classic RFCOMM serial stream, for a device that offers one.
        /// </summary>
        Stream OpenSerial() => null;
    }

    /// <summary>
    /// The remote device's way back to the phone that connected to it.
    /// </summary>
    public interface IGattLink
    {
        void Notify(Guid service, Guid characteristic, byte[] value);
    }

    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12,
    }

    public enum BluetoothDeviceType
    {
        Unknown = 0,
        Classic = 1,
        Le = 2,
        Dual = 3,
    }

    public enum BluetoothTransports
    {
        Auto = 0,
        Bredr = 1,
        Le = 2,
    }

    public enum GattStatus
    {
        Success = 0,
        Failure = 257,
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
    }

    public enum GattWriteType
    {
        NoResponse = 1,
        Default = 2,
        Signed = 4,
    }

    /// <summary>
    /// The radio's state: devices in range, devices the phone knows and bonds.
    /// </summary>
    static class Radio
    {
        internal static readonly Guid Ccc = Guid.Parse("00002902-0000-1000-8000-00805f9b34fb");
        static readonly object gate = new object();
        static readonly Dictionary<string, IRemoteDevice> inRange = new Dictionary<string, IRemoteDevice>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, BluetoothDevice> known = new Dictionary<string, BluetoothDevice>(StringComparer.OrdinalIgnoreCase);
        internal static BluetoothAdapter Adapter { get; private set; } = new BluetoothAdapter();

        /// <summary>
        /// The phone's Bluetooth setting, on at start.
        /// </summary>
        internal static bool Enabled { get; set; } = true;

        internal static void Reset()
        {
            lock (gate)
            {
                inRange.Clear();
                known.Clear();
                Adapter = new BluetoothAdapter();
                Enabled = true;
            }
        }

        internal static void PutInRange(IRemoteDevice device)
        {
            lock (gate)
                inRange[device.Address] = device;
        }

        internal static void TakeOutOfRange(string address)
        {
            lock (gate)
                inRange.Remove(address);
        }

        internal static IRemoteDevice InRange(string address)
        {
            lock (gate)
                return inRange.TryGetValue(address, out var device) ? device : null;
        }

        internal static IRemoteDevice[] AllInRange()
        {
            lock (gate)
                return inRange.Values.ToArray();
        }

        internal static BluetoothDevice Device(string address)
        {
            lock (gate)
            {
                if (!known.TryGetValue(address, out var device))
                    known[address] = device = new BluetoothDevice(address);
                return device;
            }
        }

        internal static BluetoothDevice[] Bonded()
        {
            lock (gate)
                return known.Values.Where(d => d.BondState == Bond.Bonded).ToArray();
        }

        internal static void Broadcast(string action, BluetoothDevice device)
        {
            var intent = new Intent(action);
            if (device != null)
            {
                intent.PutExtra(BluetoothDevice.ExtraDevice, device);
                intent.PutExtra(BluetoothDevice.ExtraBondState, (int)device.BondState);
            }
            Application.Context.SendBroadcast(intent);
        }
    }

    public sealed class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        int discovery;

        internal BluetoothAdapter()
        {
        }

        public static BluetoothAdapter DefaultAdapter => Radio.Adapter;

        public bool IsEnabled => Radio.Enabled;

        public bool IsDiscovering { get; private set; }

        public ICollection<BluetoothDevice> BondedDevices => Radio.Bonded();

        public BluetoothDevice GetRemoteDevice(string address)
        {
            // Any string is accepted as an address here; Android throws for a string that is not a
            // valid Bluetooth hardware address.
            return Radio.Device(address);
        }

        /// <summary>
        /// Reports every device in range as found, then that discovery has finished.
        /// </summary>
        public bool StartDiscovery()
        {
            var session = Interlocked.Increment(ref discovery);
            IsDiscovering = true;
            Radio.Broadcast(ActionDiscoveryStarted, null);
            Looper.Main.Post(() =>
            {
                if (session != discovery)
                    return;
                foreach (var remote in Radio.AllInRange())
                    Radio.Broadcast(BluetoothDevice.ActionFound, Radio.Device(remote.Address));
                IsDiscovering = false;
                Radio.Broadcast(ActionDiscoveryFinished, null);
            });
            return true;
        }

        public bool CancelDiscovery()
        {
            Interlocked.Increment(ref discovery);
            if (IsDiscovering)
            {
                IsDiscovering = false;
                Radio.Broadcast(ActionDiscoveryFinished, null);
            }
            return true;
        }
    }

    public sealed class BluetoothDevice : Java.Lang.Object, IParcelable
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ActionPairingRequest = "android.bluetooth.device.action.PAIRING_REQUEST";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
        IRemoteDevice seen;

        internal BluetoothDevice(string address)
        {
            Address = address;
        }

        public string Address { get; }

        /// <summary>
        /// What the device advertised when the phone last saw it in range.
        /// </summary>
        public string Name => Seen?.Name;

        public BluetoothDeviceType Type => Seen?.Type ?? BluetoothDeviceType.Unknown;

        public Bond BondState { get; private set; } = Bond.None;

        IRemoteDevice Seen => seen = Radio.InRange(Address) ?? seen;

        /// <summary>
        /// Pairs with a device in range; the bond state broadcasts follow.
        /// </summary>
        public bool CreateBond()
        {
            if (BondState != Bond.None)
                return false;
            // Both bond-state broadcasts go out before CreateBond returns, and a device out of
            // range falls straight back to None; on Android bonding runs in the background and the
            // broadcasts come later.
            BondState = Bond.Bonding;
            Radio.Broadcast(ActionBondStateChanged, this);
            BondState = Radio.InRange(Address) != null ? Bond.Bonded : Bond.None;
            Radio.Broadcast(ActionBondStateChanged, this);
            return true;
        }

        /// <summary>
        /// Hidden Android API, reached through Java reflection.
        /// </summary>
        [Register("removeBond", "()Z", "")]
        internal bool RemoveBond()
        {
            if (BondState == Bond.None)
                return false;
            BondState = Bond.None;
            Radio.Broadcast(ActionBondStateChanged, this);
            return true;
        }

        public bool SetPin(byte[] pin)
        {
            // The PIN is ignored and true is returned; on Android the PIN is handed to the pairing
            // in progress.
            return true;
        }

        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            return ConnectGatt(context, autoConnect, callback, BluetoothTransports.Auto);
        }

        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback, BluetoothTransports transport)
        {
            var gatt = new BluetoothGatt(this, callback);
            // autoConnect and the transport are ignored, and a device out of range gets no
            // callback at all; on Android a failed direct connection is reported through
            // OnConnectionStateChange.
            gatt.Connect();
            return gatt;
        }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid)
        {
            // The UUID is ignored here, so Connect opens whatever serial stream the remote offers;
            // Android looks the UUID up among the device's service records.
            return new BluetoothSocket(this);
        }
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        readonly BluetoothDevice device;
        Stream stream;

        internal BluetoothSocket(BluetoothDevice device)
        {
            this.device = device;
        }

        public bool IsConnected => stream != null;

        public Stream InputStream => stream;

        public Stream OutputStream => stream;

        public void Connect()
        {
            stream = Radio.InRange(device.Address)?.OpenSerial()
                ?? throw new Java.IO.IOException("read failed, socket might closed or timeout");
        }

        public void Close()
        {
            stream?.Dispose();
            stream = null;
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
        }

        public virtual void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
        }

        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
        {
        }

        public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status)
        {
        }
    }

    /// <summary>
    /// A GATT connection. Callbacks come in order on the connection's own binder thread.
    /// </summary>
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        readonly BluetoothGattCallback callback;
        readonly BlockingCollection<Action> binder = new BlockingCollection<Action>();
        List<BluetoothGattService> services = new List<BluetoothGattService>();
        IRemoteDevice remote;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            this.callback = callback;
            new Thread(() =>
            {
                foreach (var action in binder.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (System.Exception e) when (!AndroidEnvironment.Raise(e))
                    {
                        Android.Util.Log.Error("BluetoothGatt", e.ToString());
                    }
                }
            }) { IsBackground = true, Name = "Binder:" + device.Address }.Start();
        }

        public BluetoothDevice Device { get; }

        public IList<BluetoothGattService> Services => services;

        public bool Connect()
        {
            if (remote != null)
                return true;
            var device = Radio.InRange(Device.Address);
            if (device == null)
                return false;
            remote = device;
            device.Connected(new Link(this, device));
            Post(() => callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected));
            return true;
        }

        public void Disconnect()
        {
            var device = remote;
            remote = null;
            if (device == null)
                return;
            device.Disconnected();
            Post(() => callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
        }

        public void Close()
        {
            // When connected, Close posts a Disconnected callback before the queue is closed, so
            // that callback is still delivered; on Android, close unregisters the callback and
            // reports nothing more.
            Disconnect();
            binder.CompleteAdding();
        }

        public bool DiscoverServices()
        {
            var device = remote;
            if (device == null)
                return false;
            Post(() =>
            {
                services = device.Services.Select(s => new BluetoothGattService(new UUID(s.Key), s.Value)).ToList();
                callback.OnServicesDiscovered(this, GattStatus.Success);
            });
            return true;
        }

        public BluetoothGattService GetService(UUID uuid)
        {
            return services.FirstOrDefault(s => s.Uuid.Equals(uuid));
        }

        public bool RequestMtu(int mtu)
        {
            if (remote == null)
                return false;
            Post(() => callback.OnMtuChanged(this, Math.Min(mtu, 517), GattStatus.Success));
            return true;
        }

        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            characteristic.Notifying = enable;
            return true;
        }

        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            var device = remote;
            if (device == null)
                return false;
            var value = (byte[])characteristic.GetValue()?.Clone();
            // Operations queue without limit here; Android keeps one GATT operation pending per
            // connection, and a write started while another is outstanding returns false.
            Post(() =>
            {
                var accepted = device.Write(characteristic.Service.Uuid.Value, characteristic.Uuid.Value, value);
                callback.OnCharacteristicWrite(this, characteristic, accepted ? GattStatus.Success : GattStatus.Failure);
            });
            return true;
        }

        public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            var device = remote;
            if (device == null)
                return false;
            var value = descriptor.GetValue();
            Post(() =>
            {
                if (descriptor.Uuid.Value == Radio.Ccc)
                {
                    var characteristic = descriptor.Characteristic;
                    device.SetNotifications(characteristic.Service.Uuid.Value, characteristic.Uuid.Value, value != null && value.Length > 0 && value[0] != 0);
                }
                callback.OnDescriptorWrite(this, descriptor, GattStatus.Success);
            });
            return true;
        }

        void Post(Action action)
        {
            if (!binder.IsAddingCompleted)
                binder.Add(action);
        }

        sealed class Link : IGattLink
        {
            readonly BluetoothGatt gatt;
            readonly IRemoteDevice device;

            public Link(BluetoothGatt gatt, IRemoteDevice device)
            {
                this.gatt = gatt;
                this.device = device;
            }

            /// <summary>
            /// Delivered as a characteristic change while this connection lasts and the phone has
            /// turned notifications on for the characteristic.
            /// </summary>
            public void Notify(Guid service, Guid characteristic, byte[] value)
            {
                var copy = (byte[])value.Clone();
                gatt.Post(() =>
                {
                    var c = gatt.services.FirstOrDefault(s => s.Uuid.Value == service)?.Characteristics.FirstOrDefault(x => x.Uuid.Value == characteristic);
                    if (gatt.remote != device || c == null || !c.Notifying)
                        return;
                    c.SetValue(copy);
                    gatt.callback.OnCharacteristicChanged(gatt, c);
                });
            }
        }
    }

    public sealed class BluetoothGattService : Java.Lang.Object
    {
        internal BluetoothGattService(UUID uuid, IEnumerable<Guid> characteristics)
        {
            Uuid = uuid;
            Characteristics = characteristics.Select(c => new BluetoothGattCharacteristic(this, new UUID(c))).ToList();
        }

        public UUID Uuid { get; }

        public IList<BluetoothGattCharacteristic> Characteristics { get; }

        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid)
        {
            return Characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));
        }
    }

    public sealed class BluetoothGattCharacteristic : Java.Lang.Object
    {
        byte[] value;

        internal BluetoothGattCharacteristic(BluetoothGattService service, UUID uuid)
        {
            Service = service;
            Uuid = uuid;
            // Every characteristic gets a client configuration descriptor here, whatever the
            // remote serves; on Android the descriptors come from the remote's GATT table.
            Descriptors = new List<BluetoothGattDescriptor> { new BluetoothGattDescriptor(this, new UUID(Radio.Ccc)) };
        }

        public BluetoothGattService Service { get; }

        public UUID Uuid { get; }

        public IList<BluetoothGattDescriptor> Descriptors { get; }

        public GattWriteType WriteType { get; set; } = GattWriteType.Default;

        internal bool Notifying { get; set; }

        public byte[] GetValue()
        {
            return value;
        }

        public bool SetValue(byte[] value)
        {
            this.value = value;
            return true;
        }

        public BluetoothGattDescriptor GetDescriptor(UUID uuid)
        {
            return Descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));
        }
    }

    public sealed class BluetoothGattDescriptor : Java.Lang.Object
    {
        byte[] value;

        internal BluetoothGattDescriptor(BluetoothGattCharacteristic characteristic, UUID uuid)
        {
            Characteristic = characteristic;
            Uuid = uuid;
        }

        public BluetoothGattCharacteristic Characteristic { get; }

        public UUID Uuid { get; }

        public byte[] GetValue()
        {
            return value;
        }

        public bool SetValue(byte[] value)
        {
            this.value = value;
            return true;
        }
    }
}
