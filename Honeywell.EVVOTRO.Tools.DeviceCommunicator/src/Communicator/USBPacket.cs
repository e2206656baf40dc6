using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator
{
    /// <summary>
    /// One frame of the panel protocol. A request is F1 01 00, the command's bytes, the
    /// CRC-16/MODBUS of everything after the start byte (high byte first) and FD; a reply starts
    /// with FA. Between the start and end bytes every byte of F0 or above goes on the wire as F0
    /// and its low nibble, so F1, FA and FD only ever mark a frame.
    /// </summary>
    public class USBPacket
    {
        private const byte ESCAPE = 0xF0;

        /// <summary>
        /// A frame to send is held as written on the wire; a received one as un-escaped, so its
        /// data starts at Constants.ADDITIONAL_UTIL and ends before the CRC and end byte.
        /// </summary>
        private byte[] mFrame = new byte[0];

        public USBPacket()
        {
        }

        public USBPacket(ICommand command)
        {
            var body = new List<byte> { 0x01, 0x00 };
            body.AddRange(command.GetBytes());
            ushort crc = Crc16(body);
            body.Add(Utilities.GetMSB(crc));
            body.Add(Utilities.GetLSB(crc));

            var frame = new List<byte> { Constants.STARTBYTE_REQUEST };
            foreach (byte b in body)
            {
                if (b >= ESCAPE)
                {
                    frame.Add(ESCAPE);
                    frame.Add((byte)(b & 0x0F));
                }
                else
                {
                    frame.Add(b);
                }
            }
            frame.Add(Constants.ENDBYTE);
            mFrame = frame.ToArray();
        }

        /// <summary>
        /// A received frame, start to end byte.
        /// </summary>
        public USBPacket(byte[] frame)
        {
            mFrame = Unescape(frame);
        }

        /// <summary>
        /// A reply in an authenticated session comes in the chunks the tool itself writes with ids
        /// (ConnectedBleDevice.WritePacketWithId): a header chunk 00 00 and the chunk count, then
        /// chunks of a two-byte id and up to 18 bytes of the frame. Those are taken out before
        /// un-escaping, and session tells that they were.
        /// </summary>
        public USBPacket(byte[] frame, ref bool session)
        {
            if (frame.Length > 6 && frame[0] != Constants.STARTBYTE_RESPONSE)
            {
                var joined = new List<byte>();
                for (int i = 4; i < frame.Length; i += 20)
                {
                    for (int j = i + 2; j < i + 20 && j < frame.Length; j++)
                    {
                        joined.Add(frame[j]);
                    }
                }
                frame = joined.ToArray();
                session = true;
            }
            mFrame = Unescape(frame);
        }

        public byte[] GetBytes()
        {
            return mFrame;
        }

        private static byte[] Unescape(byte[] frame)
        {
            var result = new List<byte>(frame.Length);
            for (int i = 0; i < frame.Length; i++)
            {
                if (frame[i] == ESCAPE && i + 1 < frame.Length)
                {
                    result.Add((byte)(ESCAPE | frame[++i]));
                }
                else
                {
                    result.Add(frame[i]);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// CRC-16/MODBUS: initial value FFFF, reflected polynomial A001.
        /// </summary>
        private static ushort Crc16(List<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                }
            }
            return crc;
        }
    }
}
