// Stand-in of a fire-alarm panel for the start program and tests: the Bluetooth LE link both panel
// families share. It reads the bytes a phone writes with its own framing code (the README's panel
// protocol section), hands each request to the panel and sends one reply frame per request back
// as notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;

namespace Panel
{
    /// <summary>
    /// One entry of a panel's event log.
    /// </summary>
    public class PanelEvent
    {
        public int Code { get; set; }

        public int Loop { get; set; }

        public int Address { get; set; }

        public int Zone { get; set; }

        public int DeviceType { get; set; }

        public DateTime Time { get; set; }
    }

    /// <summary>
    /// A panel on Bluetooth LE. Requests are F1 01 00 CMD data CRC FD and replies FA 01 00 CMD+1
    /// data CRC FD, the CRC being CRC-16/MODBUS of everything after the start byte, high byte
    /// first; inside a frame every byte of F0 or above goes as F0 and its low nibble. Receive takes
    /// the bytes as the phone wrote them, in any slicing: frames, items written with ids (a header
    /// 00 00 N_hi N_lo, then chunks of a two-byte id and up to 18 bytes) and the unframed item a
    /// panel announces (ExpectUnframed). Each reply goes out through Notification (and the GATT
    /// link, when a phone is connected) in pieces of at most Mtu - 3 bytes.
    /// </summary>
    public abstract class PanelDevice : IRemoteDevice
    {
        public static readonly Guid ServiceUuid = Guid.Parse("0003CDD0-0000-1000-8000-00805f9b0131");
        public static readonly Guid NotifyUuid = Guid.Parse("0003CDD1-0000-1000-8000-00805f9b0131");
        public static readonly Guid WriteUuid = Guid.Parse("0003CDD2-0000-1000-8000-00805f9b0131");
        const byte RequestStart = 0xF1;
        const byte ReplyStart = 0xFA;
        const byte End = 0xFD;
        const byte Escape = 0xF0;
        protected readonly object gate = new object();
        readonly List<byte[]> requests = new List<byte[]>();
        IGattLink link;
        List<byte> frame;
        List<byte> unframed;
        int unframedSize;
        bool unframedEscape;
        int idPosition = -1;
        DateTime clock = DateTime.Now;
        DateTime clockRead = DateTime.Now;

        protected PanelDevice(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; set; }

        public string Address { get; }

        public BluetoothDeviceType Type => BluetoothDeviceType.Le;

        public IReadOnlyDictionary<Guid, Guid[]> Services => new Dictionary<Guid, Guid[]> { { ServiceUuid, new[] { NotifyUuid, WriteUuid } } };

        /// <summary>
        /// The link's MTU; a notification carries at most Mtu - 3 bytes. 512 is what the app asks.
        /// </summary>
        public int Mtu { get; set; } = 512;

        /// <summary>
        /// Each notification the panel sends, in order.
        /// </summary>
        public event Action<byte[]> Notification;

        /// <summary>
        /// Every request the panel accepted: the command byte and its data, un-escaped.
        /// </summary>
        public IList<byte[]> Requests
        {
            get
            {
                lock (gate)
                    return requests.ToList();
            }
        }

        /// <summary>
        /// Frames that failed their CRC or were too short; they get no reply.
        /// </summary>
        public int BadFrames { get; private set; }

        /// <summary>
        /// The panel's clock, running from the last time set.
        /// </summary>
        public DateTime Clock => clock + (DateTime.Now - clockRead);

        /// <summary>
        /// The date and time the phone last set, or null.
        /// </summary>
        public DateTime? ClockSet { get; private set; }

        public List<PanelEvent> Events { get; } = new List<PanelEvent>();

        /// <summary>
        /// Takes the bytes the phone wrote.
        /// </summary>
        public void Receive(byte[] bytes)
        {
            lock (gate)
            {
                foreach (byte b in bytes)
                    Take(b);
            }
        }

        public void Connected(IGattLink link)
        {
            lock (gate)
            {
                this.link = link;
                Reset();
            }
        }

        public void Disconnected()
        {
            lock (gate)
            {
                link = null;
                Reset();
            }
        }

        public bool Write(Guid service, Guid characteristic, byte[] value)
        {
            if (service != ServiceUuid || characteristic != WriteUuid)
                return false;
            Receive(value);
            return true;
        }

        public void SetNotifications(Guid service, Guid characteristic, bool enabled)
        {
        }

        /// <summary>
        /// The reply data for a request, or null for a command the panel does not answer.
        /// </summary>
        protected abstract byte[] Answer(byte command, byte[] data);

        /// <summary>
        /// Whether the reply to the command goes in chunks with ids.
        /// </summary>
        protected virtual bool ReplyWithIds(byte command)
        {
            return false;
        }

        /// <summary>
        /// The link is new or gone: whatever the phone had opened ends.
        /// </summary>
        protected virtual void LinkReset()
        {
        }

        /// <summary>
        /// The next item that is not a frame carries size bytes (escaped on the wire).
        /// </summary>
        protected void ExpectUnframed(int size)
        {
            unframed = size > 0 ? new List<byte>() : null;
            unframedSize = size;
            unframedEscape = false;
        }

        protected virtual void UnframedReceived(byte[] data)
        {
        }

        /// <summary>
        /// Sets the clock from day, month, two-digit year, hours, minutes and seconds.
        /// </summary>
        protected void SetClock(byte[] data)
        {
            try
            {
                clock = new DateTime(2000 + data[2], data[1], data[0], data[3], data[4], data[5]);
                clockRead = DateTime.Now;
                ClockSet = clock;
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException)
            {
            }
        }

        protected static byte[] Unescape(IList<byte> data)
        {
            var result = new List<byte>(data.Count);
            for (int i = 0; i < data.Count; i++)
                result.Add(data[i] == Escape && i + 1 < data.Count ? (byte)(Escape | data[++i]) : data[i]);
            return result.ToArray();
        }

        static ushort Crc(IList<byte> data, int count)
        {
            ushort crc = 0xFFFF;
            for (int n = 0; n < count; n++)
            {
                crc ^= data[n];
                for (int i = 0; i < 8; i++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        void Reset()
        {
            frame = null;
            unframed = null;
            idPosition = -1;
            LinkReset();
        }

        /// <summary>
        /// An item written with ids starts with 00, which neither a frame nor an unframed item
        /// (a zip) does; its header and chunk ids are dropped before the item is read.
        /// </summary>
        void Take(byte b)
        {
            if (idPosition < 0 && b == 0 && frame == null && (unframed == null || unframed.Count == 0 && !unframedEscape))
                idPosition = 0;
            if (idPosition >= 0)
            {
                int position = idPosition++;
                if (position < 4 || (position - 4) % 20 < 2)
                    return;
            }
            TakeItemByte(b);
        }

        void TakeItemByte(byte b)
        {
            if (b == RequestStart)
            {
                if (unframed != null && unframed.Count > 0)
                    unframed = null;
                frame = new List<byte>();
            }
            else if (frame != null)
            {
                if (b != End)
                {
                    frame.Add(b);
                    return;
                }
                var body = Unescape(frame);
                frame = null;
                idPosition = -1;
                Dispatch(body);
            }
            else if (unframed != null)
            {
                if (unframedEscape)
                {
                    unframed.Add((byte)(Escape | b));
                    unframedEscape = false;
                }
                else if (b == Escape)
                {
                    unframedEscape = true;
                    return;
                }
                else
                {
                    unframed.Add(b);
                }
                if (unframed.Count == unframedSize)
                {
                    var data = unframed.ToArray();
                    unframed = null;
                    idPosition = -1;
                    UnframedReceived(data);
                }
            }
        }

        void Dispatch(byte[] body)
        {
            if (body.Length < 5 || Crc(body, body.Length - 2) != (body[body.Length - 2] << 8 | body[body.Length - 1]))
            {
                BadFrames++;
                return;
            }
            byte command = body[2];
            requests.Add(body.Skip(2).Take(body.Length - 4).ToArray());
            byte[] reply;
            try
            {
                reply = Answer(command, body.Skip(3).Take(body.Length - 5).ToArray());
            }
            catch (IndexOutOfRangeException)
            {
                // A request too short for its command gets no reply.
                reply = null;
            }
            if (reply != null)
                Send((byte)(command + 1), reply, ReplyWithIds(command));
        }

        void Send(byte command, byte[] data, bool withIds)
        {
            var body = new List<byte> { 1, 0, command };
            body.AddRange(data);
            ushort crc = Crc(body, body.Count);
            body.Add((byte)(crc >> 8));
            body.Add((byte)crc);
            var wire = new List<byte> { ReplyStart };
            foreach (byte b in body)
            {
                if (b >= Escape)
                {
                    wire.Add(Escape);
                    wire.Add((byte)(b & 0x0F));
                }
                else
                {
                    wire.Add(b);
                }
            }
            wire.Add(End);
            var bytes = withIds ? WithIds(wire) : wire.ToArray();
            int size = Math.Max(1, Mtu - 3);
            for (int i = 0; i < bytes.Length; i += size)
            {
                var piece = bytes.Skip(i).Take(size).ToArray();
                Notification?.Invoke(piece);
                link?.Notify(ServiceUuid, NotifyUuid, piece);
            }
        }

        /// <summary>
        /// A header 00 00 and the chunk count (header included), then chunks of an id in base 239
        /// from 1 and 18 bytes of the frame.
        /// </summary>
        static byte[] WithIds(List<byte> frame)
        {
            int chunks = (frame.Count + 17) / 18 + 1;
            var result = new List<byte> { 0, 0, (byte)(chunks >> 8), (byte)chunks };
            for (int id = 1; id < chunks; id++)
            {
                result.Add((byte)(id / 239));
                result.Add((byte)(id % 239));
                result.AddRange(frame.Skip((id - 1) * 18).Take(18));
            }
            return result.ToArray();
        }
    }
}
