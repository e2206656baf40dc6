using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;


namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    /// <summary>
    /// Interface to define the structure parsing functionality.
    /// This will be implemented in the structures to parse the byte array into 
    /// structures.
    /// </summary>
    interface IStructParser
    {
        /// <summary>
        /// The parser reads from data starting at i and moves i past the bytes it used, so that
        /// consecutive structures can be parsed from one buffer.
        /// </summary>
        void Parse(byte[] data, ref int i);
    }
    /// <summary>
    /// Interface to define the functionality for serializing structures
    /// into byte arrays.
    /// </summary>
    interface IStructSerializer
    {
        /// <summary>
        /// Method for converting structures into byte arrays
        /// </summary>
        /// <returns>Converted byte array</returns>
        byte[] Serialize();
    }

    /// <summary>
    /// Helpers for the Pluto file transfer: the zip the configuration travels in, the splitting of
    /// control bytes, and bits of the zone maps.
    /// </summary>
    public static class CommUtil
    {
        private const byte ESCAPE = 0xF0;

        /// <summary>
        /// Zips the stream's content as one entry with the given name.
        /// </summary>
        public static byte[] CreateToMemoryStream(MemoryStream memStreamIn, string zipEntryName)
        {
            var outputMemStream = new MemoryStream();
            using (var zipStream = new ZipOutputStream(outputMemStream))
            {
                zipStream.IsStreamOwner = false;
                zipStream.PutNextEntry(new ZipEntry(zipEntryName));
                memStreamIn.Position = 0;
                memStreamIn.CopyTo(zipStream);
                zipStream.CloseEntry();
            }
            return outputMemStream.ToArray();
        }

        /// <summary>
        /// The content of the first entry of a zip.
        /// </summary>
        public static byte[] Unzip(byte[] zipped)
        {
            using (var zipStream = new ZipInputStream(new MemoryStream(zipped)))
            {
                var content = new MemoryStream();
                if (zipStream.GetNextEntry() != null)
                {
                    zipStream.CopyTo(content);
                }
                return content.ToArray();
            }
        }

        /// <summary>
        /// Splits every byte of F0 or above into F0 and its low nibble, so that the start and end
        /// bytes of a frame (F1, FA, FD) never occur inside data; F8 goes as F0 08.
        /// </summary>
        public static byte[] ScanAndSplitPacketControlBytes(byte[] data)
        {
            var result = new MemoryStream(data.Length);
            foreach (byte b in data)
            {
                if (b >= ESCAPE)
                {
                    result.WriteByte(ESCAPE);
                    result.WriteByte((byte)(b & 0x0F));
                }
                else
                {
                    result.WriteByte(b);
                }
            }
            return result.ToArray();
        }

        public static bool GetBit(byte value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }

        public static byte SetBit(byte value, int bit, bool set)
        {
            return set ? (byte)(value | (1 << bit)) : (byte)(value & ~(1 << bit));
        }
    }

    /// <summary>
    /// The standard CRC-32 (as in zip).
    /// </summary>
    public static class CRC32
    {
        public static uint generate_crc32(byte[] data)
        {
            var crc = new Crc32();
            crc.Update(data);
            return (uint)crc.Value;
        }
    }
}
