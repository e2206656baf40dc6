// Stand-in for the java.io, java.util, java.net and java.util.zip members the Android parts call,
// handed on to System.IO, System.IO.Compression and System.Net.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;

namespace Java.IO
{
    public interface ICloseable
    {
        void Close();
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);
    }

    public abstract class InputStream : Java.Lang.Object, ICloseable
    {
        protected abstract Stream Stream { get; }

        /// <summary>
        /// Fills the buffer as far as it can; -1 at the end of the stream, as in Java.
        /// </summary>
        public int Read(byte[] buffer)
        {
            var count = Stream.Read(buffer, 0, buffer.Length);
            return count == 0 ? -1 : count;
        }

        public void Close()
        {
            Stream.Dispose();
        }
    }

    public class FileInputStream : InputStream
    {
        readonly FileStream stream;

        public FileInputStream(string name)
        {
            stream = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        protected override Stream Stream => stream;
    }

    public class ByteArrayInputStream : InputStream
    {
        readonly MemoryStream stream;

        public ByteArrayInputStream(byte[] buf)
        {
            stream = new MemoryStream(buf, false);
        }

        protected override Stream Stream => stream;
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        internal UUID(Guid value)
        {
            Value = value;
        }

        internal Guid Value { get; }

        public static UUID FromString(string name)
        {
            return new UUID(Guid.Parse(name));
        }

        public override bool Equals(object obj)
        {
            return obj is UUID other && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public sealed class Locale : Java.Lang.Object
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The phone's locale, from the host's culture, written as Java does ("en_US").
        /// </summary>
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.Name.Replace('-', '_'));

        public override string ToString()
        {
            return name;
        }
    }

    public static class Arrays
    {
        public static void Fill(float[] array, float value)
        {
            Array.Fill(array, value);
        }
    }

    public interface IEnumeration
    {
        bool HasMoreElements { get; }

        Java.Lang.Object NextElement();
    }

    public static class Collections
    {
        public static IList List(IEnumeration e)
        {
            var list = new ArrayList();
            while (e.HasMoreElements)
                list.Add(e.NextElement());
            return list;
        }
    }
}

namespace Java.Util.Concurrent.Atomic
{
    public class AtomicBoolean : Java.Lang.Object
    {
        volatile bool value;

        public AtomicBoolean()
        {
        }

        public AtomicBoolean(bool initialValue)
        {
            value = initialValue;
        }

        public bool Get()
        {
            return value;
        }

        public void Set(bool newValue)
        {
            value = newValue;
        }
    }
}

namespace Java.Util.Zip
{
    public class ZipEntry : Java.Lang.Object
    {
        public ZipEntry(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Writes entries one after another into a zip archive on the given stream.
    /// </summary>
    public class ZipOutputStream : Java.Lang.Object
    {
        readonly ZipArchive archive;
        Stream entry;

        public ZipOutputStream(Stream output)
        {
            archive = new ZipArchive(output, ZipArchiveMode.Create, true);
        }

        public void PutNextEntry(ZipEntry e)
        {
            CloseEntry();
            entry = archive.CreateEntry(e.Name).Open();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            entry.Write(buffer, offset, count);
        }

        public void CloseEntry()
        {
            entry?.Dispose();
            entry = null;
        }

        public void Finish()
        {
            CloseEntry();
            archive.Dispose();
        }
    }
}

namespace Java.Net
{
    public sealed class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface nic;

        NetworkInterface(System.Net.NetworkInformation.NetworkInterface nic)
        {
            this.nic = nic;
        }

        public static Java.Util.IEnumeration NetworkInterfaces =>
            new Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => new NetworkInterface(n)).ToArray());

        /// <summary>
        /// The MAC address, or null for an interface without one (loopback).
        /// </summary>
        public byte[] GetHardwareAddress()
        {
            var mac = nic.GetPhysicalAddress().GetAddressBytes();
            return mac.Length == 0 ? null : mac;
        }

        sealed class Enumeration : Java.Util.IEnumeration
        {
            readonly NetworkInterface[] items;
            int next;

            public Enumeration(NetworkInterface[] items)
            {
                this.items = items;
            }

            public bool HasMoreElements => next < items.Length;

            public Java.Lang.Object NextElement()
            {
                return items[next++];
            }
        }
    }
}
