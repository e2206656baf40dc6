/*
 * Tests the panel protocol end to end against an in-memory panel. The panel checks each request
 * frame's escaping, header and CRC, records its command byte and answers through a per-test
 * callback. Most tests give a TestPanel an Answer delegate and drive a command implementor through
 * Run, with the panel stored under PayloadBuilder.DEVICE. They then pass the result to a response
 * parser and assert on it and on the recorded commands. The key tests pair the tool's ECDH and
 * AES-GCM with a BouncyCastle P-256 agreement and the fixed IV and associated data. The static
 * VerifySessionIdModel.IsSessionIdAuthenticated flag is reset before and after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using GeneralOptionsDataModel = Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions.GeneralOptionsDataModel;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// A connected panel for the protocol tests, written from the README's panel protocol section
    /// with its own framing code: each request frame is checked and un-escaped, Answer gives the
    /// reply data for (command, data) or null for no reply, and the reply is framed, escaped and,
    /// in a session, cut into id chunks. Items that are not frames (the Pluto configuration) are
    /// kept un-escaped in Raw.
    /// </summary>
    class TestPanel : IConnectedDevice
    {
        /// <summary>
        /// Called once per valid request frame with the command byte and the data between command
        /// and CRC. A null return sends no reply for that frame. An empty array sends a reply frame
        /// with no data, whose command is the request's plus one.
        /// </summary>
        public Func<byte, byte[], byte[]> Answer;
        /// <summary>
        /// When true, each reply frame is wrapped by Chunk into id-numbered pieces instead of being
        /// returned as one frame.
        /// </summary>
        public bool Session;
        /// <summary>
        /// Packets whose first byte is not 0xF1 land here un-escaped and get no reply; the
        /// configuration test reads their length and contents.
        /// </summary>
        public List<byte[]> Raw = new List<byte[]>();
        /// <summary>
        /// Command byte of every valid request frame in arrival order, including those Answer does
        /// not reply to. Tests assert the exact sequence, so an extra retry or a skipped request
        /// shows up here.
        /// </summary>
        public List<byte> Commands = new List<byte>();

        /// <summary>
        /// CRC-16 with initial value 0xFFFF and the reflected polynomial 0xA001, taken least
        /// significant bit first; Frame stores it high byte first.
        /// </summary>
        public static ushort Crc(IEnumerable<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                // Each of the eight shifts drops the low bit and folds in the polynomial when that
                // bit was set.
                for (int i = 0; i < 8; i++)
                    crc = (ushort)((crc & 1) == 1 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        /// <summary>
        /// Every byte of 0xF0 or more becomes 0xF0 followed by its low nibble, so 0xFD becomes F0
        /// 0D and 0xF0 itself F0 00. Smaller bytes pass unchanged, so an escaped body never holds
        /// 0xF1, 0xFA or 0xFD.
        /// </summary>
        public static byte[] Escape(IEnumerable<byte> data) => data.SelectMany(b => b >= 0xF0 ? new[] { (byte)0xF0, (byte)(b & 0x0F) } : new[] { b }).ToArray();

        /// <summary>
        /// Reverses Escape: a 0xF0 means the next byte is a nibble to OR with 0xF0, so every 0xF0
        /// in the input must be followed by one more byte.
        /// </summary>
        public static byte[] Unescape(IList<byte> data)
        {
            var result = new List<byte>();
            for (int i = 0; i < data.Count; i++)
                result.Add(data[i] == 0xF0 ? (byte)(0xF0 | data[++i]) : data[i]);
            return result.ToArray();
        }

        /// <summary>
        /// The body is 01 00, the command, the data, then the CRC over all of those. Only the body
        /// is escaped; the start byte and the closing 0xFD stay raw so they can mark frame edges.
        /// </summary>
        public static byte[] Frame(byte start, byte cmd, byte[] data)
        {
            var body = new List<byte> { 1, 0, cmd };
            body.AddRange(data);
            ushort crc = Crc(body);
            body.Add((byte)(crc >> 8));
            body.Add((byte)crc);
            return new[] { start }.Concat(Escape(body)).Concat(new byte[] { 0xFD }).ToArray();
        }

        /// <summary>
        /// Packets are handled one at a time, and the replies come back in request order, one per
        /// frame that Answer replied to.
        /// </summary>
        List<byte[]> Exchange(List<byte[]> packets)
        {
            var replies = new List<byte[]>();
            foreach (var packet in packets)
            {
                // The configuration file travels as a bare escaped block rather than a frame, so
                // it is only stored.
                if (packet[0] != 0xF1)
                {
                    Raw.Add(Unescape(packet));
                    continue;
                }
                // A frame must end in 0xFD, hold no byte above 0xF0 inside (0xF0 is the escape
                // marker), start its body with 01 00 and end with a matching CRC. A failure throws
                // the assertion out of SendPackets.
                Assert.Equal(0xFD, packet[packet.Length - 1]);
                Assert.DoesNotContain(packet.Skip(1).Take(packet.Length - 2), b => b > 0xF0);
                var body = Unescape(packet.Skip(1).Take(packet.Length - 2).ToList());
                Assert.Equal(new byte[] { 1, 0 }, body.Take(2));
                Assert.Equal(Crc(body.Take(body.Length - 2)), (ushort)(body[body.Length - 2] << 8 | body[body.Length - 1]));
                Commands.Add(body[2]);
                // Data is the body minus the three header bytes and the two CRC bytes.
                var reply = Answer(body[2], body.Skip(3).Take(body.Length - 5).ToArray());
                if (reply != null)
                    replies.Add(Session ? Chunk(Frame(0xFA, (byte)(body[2] + 1), reply)) : Frame(0xFA, (byte)(body[2] + 1), reply));
            }
            return replies;
        }

        /// <summary>
        /// A header chunk 00 00 and the chunk count, then chunks of a base-239 id and 18 bytes.
        /// </summary>
        static byte[] Chunk(byte[] frame)
        {
            // The count includes the header chunk. A 40-byte frame gives (40+17)/18 = 3 data
            // chunks plus 1, so the header is 00 00 00 04 and ids 1 to 3 follow, the last with 4
            // bytes.
            int chunks = (frame.Length + 17) / 18 + 1;
            var result = new List<byte> { 0, 0, (byte)(chunks >> 8), (byte)chunks };
            for (int id = 1; id < chunks; id++)
            {
                // The id is written as id/239 then id%239, so id 239 becomes 01 00.
                result.Add((byte)(id / 239));
                result.Add((byte)(id % 239));
                // The last chunk is shorter, not padded.
                result.AddRange(frame.Skip((id - 1) * 18).Take(18));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Both send methods ignore progress, delay and the split and event flags and always report
        /// no error; the assertions inside Exchange are the only failure path.
        /// </summary>
        public List<byte[]> SendPackets(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool IsEventCommand = false)
        {
            error = null;
            return Exchange(packets);
        }

        public List<byte[]> SendPackets1(List<byte[]> packets, out Error error, IProgress<Dictionary<string, object>> progress, int delay = 0, bool divideTo20BytePackets = true, bool IsEventCommand = false)
        {
            error = null;
            return Exchange(packets);
        }

        /// <summary>
        /// Any code path that sends a single packet this way fails the test.
        /// </summary>
        public byte[] SendPacket(byte[] packet, out Error error, bool divideTo20BytePackets = true) => throw new NotSupportedException();
        public string Name => "HONBLEKIT test";
        public string Address => "00:00:00:00:00:01";
        public string Status => "Connected";
        public bool Connect(out Error error) { error = null; return true; }
        public bool Disconnect(out Error error) { error = null; return true; }
        public void CancelCurrentCommand() { }
        public int RetryCount { get; set; }
        public int TimeoutMilliSeconds { get; set; }
        public void WriteToFile(string fileName, byte[] smallPacket) { }
        public void WriteToFile(string fileName, string str) { }
    }

    /// <summary>
    /// Discards every report; the implementors are handed one so they have a progress object to
    /// report to.
    /// </summary>
    class Progress : IProgress<object>
    {
        public void Report(object value) { }
    }

    /// <summary>
    /// The Pluto exchanges: framing and escaping, the zip the configuration travels in, the key
    /// exchange and session, and the jobs' replies as a panel lays them out.
    /// </summary>
    [Collection("Android host")]
    public class PlutoProtocolTests : IDisposable
    {
        /// <summary>
        /// Fixed IV and associated data for every AES-GCM seal here; decrypting across the two
        /// sides only works if CryptographyAgent seals with the same values.
        /// </summary>
        static readonly byte[] Iv = Encoding.ASCII.GetBytes("0123456789012345");
        static readonly byte[] Aad = Encoding.ASCII.GetBytes("Pluto_BLE_Secure");
        public PlutoProtocolTests()
        {
            // The flag is static, so a session authenticated in one test would otherwise carry
            // into the next.
            VerifySessionIdModel.IsSessionIdAuthenticated = false;
        }

        public void Dispose()
        {
            VerifySessionIdModel.IsSessionIdAuthenticated = false;
        }

        /// <summary>
        /// Extra entries are added after DEVICE and a later key overwrites an earlier one. The
        /// error must be null, and the raw result is returned for a parser to read.
        /// </summary>
        static object Run(ICommandImplementor implementor, TestPanel panel, params (string, object)[] entries)
        {
            var payload = new Dictionary<string, object> { { PayloadBuilder.DEVICE, panel } };
            foreach (var (key, value) in entries)
                payload[key] = value;
            Error error;
            var result = implementor.executeCommand(new Progress(), payload, out error);
            Assert.Null(error);
            return result;
        }

        /// <summary>
        /// AES-GCM with a 128-bit tag. Sealing returns the data plus 16 tag bytes. Opening checks
        /// the tag and throws on a wrong key or altered data. The keys used here are 32 bytes, so
        /// AES-256.
        /// </summary>
        static byte[] Gcm(bool encrypt, byte[] key, byte[] data)
        {
            var cipher = new GcmBlockCipher(new AesEngine());
            cipher.Init(encrypt, new AeadParameters(new KeyParameter(key), 128, Iv, Aad));
            var output = new byte[cipher.GetOutputSize(data.Length)];
            // ProcessBytes returns how many bytes it wrote; DoFinal writes the rest and the tag
            // after them.
            cipher.DoFinal(output, cipher.ProcessBytes(data, 0, data.Length, output, 0));
            return output;
        }

        /// <summary>
        /// A big integer as 32 bytes, big-endian.
        /// </summary>
        static byte[] Fixed(Org.BouncyCastle.Math.BigInteger value)
        {
            // ToByteArrayUnsigned drops leading zero bytes, so shorter values are copied
            // right-aligned behind zeros. P-256 coordinates and shared secrets never exceed 32
            // bytes.
            var raw = value.ToByteArrayUnsigned();
            var bytes = new byte[32];
            Array.Copy(raw, 0, bytes, 32 - raw.Length, raw.Length);
            return bytes;
        }

        [Fact]
        public void FramesCarryTheCrcAndKeepControlBytesOutOfTheirInside()
        {
            // The one real frame in the tree: the handshake the WelnoTec part sends repeats it.
            var handshake = new GeneralOptionsDataModel().GetHandShakeBytes();
            // Bytes 6 to 12 of the handshake equal the capabilities request frame.
            Assert.Equal(handshake.Skip(6).Take(7), new USBPacket(new PanelCapabilities()).GetBytes());
            // Start byte, body 01 00 CA, two CRC bytes, end byte; neither CRC byte reaches 0xF0,
            // so nothing is escaped.
            Assert.Equal(new byte[] { 0xF1, 0x01, 0x00, 0xCA, 0x57, 0xA0, 0xFD }, new USBPacket(new PanelCapabilities()).GetBytes());

            // The initiate-transfer size 0x1F8 goes split as in 014's CRC32 vector, and the frame
            // around it is escaped once more; the panel side un-escapes both.
            var size = CommUtil.ScanAndSplitPacketControlBytes(new byte[] { 0, 0, 1, 0xF8 });
            // 0xF8 becomes F0 08 in the size field before it goes into a frame.
            Assert.Equal(new byte[] { 0, 0, 1, 0xF0, 0x08 }, size);
            Assert.Equal(0x330F719Du, CRC32.generate_crc32(new byte[] { 0xF1, 0x01, 0x00, 0x50, 0x00, 0x00, 0x00, 0x01, 0xF0, 0x08 }));
            byte[] sizeField = null;
            // Data byte 0 is skipped; the next five bytes are the size still escaped once. Frame
            // escaping turned F0 into F0 00, Exchange undid that, and Unescape here turns F0 08
            // back into F8.
            var panel = new TestPanel { Answer = (cmd, data) => { sizeField = data.Skip(1).Take(5).ToArray(); return new byte[0]; } };
            Error error;
            // A null progress is fine because TestPanel ignores it.
            panel.SendPackets(new List<byte[]> { new USBPacket(new PlutoGetPanelInitateTransfer(0, size)).GetBytes() }, out error, null);
            Assert.Equal(new byte[] { 0, 0, 1, 0xF8 }, TestPanel.Unescape(sizeField));

            // A reply whose data and CRC hold control bytes comes back whole and un-escaped.
            var data = new byte[] { 0xFD, 0xFA, 0xF1, 0xF0, 0x00, 0xFF };
            var reply = TestPanel.Frame(0xFA, 0xCB, data);
            // The chosen data and its CRC hold bytes that would end or restart a frame, and
            // escaping must hide every one.
            Assert.DoesNotContain(reply.Skip(1).Take(reply.Length - 2), b => b == 0xFD || b == 0xFA || b == 0xF1);
            // Parsing the reply un-escapes it while keeping the start byte; the last three bytes
            // are the CRC high byte, low byte and one closing byte.
            var unwrapped = new USBPacket(reply).GetBytes();
            Assert.Equal(new byte[] { 0xFA, 1, 0, 0xCB }.Concat(data), unwrapped.Take(4 + data.Length));
            // The CRC covers header, command and data, but not the start byte.
            Assert.Equal(TestPanel.Crc(unwrapped.Skip(1).Take(3 + data.Length)), (ushort)(unwrapped[unwrapped.Length - 3] << 8 | unwrapped[unwrapped.Length - 2]));
        }

        [Fact]
        public void TheConfigurationZipIsAStandardZipThatUnzipsBack()
        {
            // Multiplying by 7 gives bytes that repeat only every 256, so the round trip is tested
            // on more than a constant run.
            var content = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            // The zip must open with System.IO.Compression and hold a single entry named
            // Send.conf.
            var zip = CommUtil.CreateToMemoryStream(new MemoryStream(content), "Send.conf");
            using (var archive = new ZipArchive(new MemoryStream(zip)))
            {
                Assert.Equal("Send.conf", archive.Entries.Single().FullName);
                var read = new MemoryStream();
                archive.Entries[0].Open().CopyTo(read);
                Assert.Equal(content, read.ToArray());
            }
            Assert.Equal(content, CommUtil.Unzip(zip));
        }

        /// <summary>
        /// A panel key pair and the agreement on the panel's side, done with BouncyCastle directly.
        /// </summary>
        static (AsymmetricCipherKeyPair, Func<byte[], byte[]>) PanelKeys()
        {
            // A fresh random key pair on each call, so no test depends on a fixed key.
            var curve = NistNamedCurves.GetByName("P-256");
            var domain = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(domain, new SecureRandom()));
            var pair = generator.GenerateKeyPair();
            // Takes the tool's 64 bytes, X then Y, each 32 bytes big-endian, and returns the ECDH
            // shared X coordinate as 32 bytes.
            return (pair, toolXY =>
            {
                var point = curve.Curve.CreatePoint(new Org.BouncyCastle.Math.BigInteger(1, toolXY.Take(32).ToArray()), new Org.BouncyCastle.Math.BigInteger(1, toolXY.Skip(32).ToArray()));
                var agreement = new ECDHBasicAgreement();
                agreement.Init(pair.Private);
                return Fixed(agreement.CalculateAgreement(new ECPublicKeyParameters(point, domain)));
            });
        }

        static byte[] PublicXY(AsymmetricCipherKeyPair pair)
        {
            // Normalize gives affine coordinates before X and Y are read; the result is 64 bytes,
            // X then Y.
            var q = ((ECPublicKeyParameters)pair.Public).Q.Normalize();
            return Fixed(q.AffineXCoord.ToBigInteger()).Concat(Fixed(q.AffineYCoord.ToBigInteger())).ToArray();
        }

        [Fact]
        public void KeyExchangeAndSessionAgreeWithThePanel()
        {
            var (panelPair, agree) = PanelKeys();
            byte[] sharedKey = null;
            uint nonce = 0x01020304;
            var panel = new TestPanel
            {
                Answer = (cmd, data) =>
                {
                    switch (cmd)
                    {
                        // The data is the tool's X and Y; the panel keeps the shared key and
                        // answers with its own public key.
                        case 0x92:
                            sharedKey = agree(data);
                            return PublicXY(panelPair);
                        // The nonce goes sealed, as its four bytes in the machine's byte order.
                        case 0x94:
                            return Gcm(true, sharedKey, BitConverter.GetBytes(nonce));
                        // Replies 1 only when the tool's opened answer equals nonce + 1, here
                        // 0x01020305, otherwise 0.
                        case 0x96:
                            return new byte[] { (byte)(BitConverter.ToUInt32(Gcm(false, sharedKey, data), 0) == nonce + 1 ? 1 : 0) };
                    }
                    // Any other command gets no reply.
                    return null;
                }
            };

            // Public key: the tool sends its X and Y, takes the panel's and agrees on the same key.
            var keyReply = new PlutoGetSerialSoftwareResParser().parseResponse(Run(new GetPlutoPublicKey(), panel), out _);
            Assert.True(keyReply.IsValidPubKeyReceived);
            // The parser stored the panel's key in PlutoLicenseSetting.PanelPubKey, so the key
            // derivation must come after parsing.
            CryptographyAgent.GenerateEcdhScreteKey(PlutoLicenseSetting.PanelPubKey);
            Assert.Equal(sharedKey, CryptographyAgent.genKey);
            // Sealing and opening in both directions shows that key, IV and associated data match
            // on both sides.
            Assert.Equal(new byte[] { 1, 2, 3 }, CryptographyAgent.decrypt(Gcm(true, sharedKey, new byte[] { 1, 2, 3 })));
            Assert.Equal(new byte[] { 4, 5 }, Gcm(false, sharedKey, CryptographyAgent.encrypt(new byte[] { 4, 5 })));

            // Session id: the panel's nonce comes encrypted, the tool answers nonce + 1 encrypted.
            Assert.True(new PlutoGetSerialSoftwareResParser().parseResponse(Run(new GetBleSessionID(), panel), out _).IsSessionIdRecived);
            new PlutoVerifySessionIdResParser().parseResponse(Run(new ValidateSessionId(), panel), out _);
            Assert.True(VerifySessionIdModel.IsSessionIdAuthenticated);

            // A panel that expected another nonce refuses the session.
            nonce = 7;
            Run(new GetBleSessionID(), panel);
            nonce = 8;
            new PlutoVerifySessionIdResParser().parseResponse(Run(new ValidateSessionId(), panel), out _);
            Assert.False(VerifySessionIdModel.IsSessionIdAuthenticated);
            // One key exchange and two session rounds, with no retries.
            Assert.Equal(new byte[] { 0x92, 0x94, 0x96, 0x94, 0x96 }, panel.Commands);
        }

        [Fact]
        public void ASessionIdSealedWithAnotherKeyIsNotAnswered()
        {
            // Only the panel's public key is needed; the agreement function is dropped.
            var (panelPair, _) = PanelKeys();
            // Called before the tool derives its key, as in the configuration test; its bytes are
            // not used here.
            new PanelPublicKey().GetBytes();
            CryptographyAgent.GenerateEcdhScreteKey(PublicXY(panelPair));
            var otherKey = Enumerable.Repeat((byte)7, 32).ToArray();
            // The nonce is sealed with a key of all 7s that the tool does not hold; every other
            // command gets a reply of 01.
            var panel = new TestPanel { Answer = (cmd, data) => cmd == 0x94 ? Gcm(true, otherKey, BitConverter.GetBytes(5u)) : new byte[] { 1 } };
            Assert.True(new PlutoGetSerialSoftwareResParser().parseResponse(Run(new GetBleSessionID(), panel), out _).IsSessionIdRecived);

            Error error;
            // Called directly, because Run would assert that the error is null.
            new ValidateSessionId().executeCommand(new Progress(), new Dictionary<string, object> { { PayloadBuilder.DEVICE, panel } }, out error);
            Assert.NotNull(error);
            // Only 0x94 was sent, so validation stops before any request once the nonce cannot be
            // opened.
            Assert.Equal(new byte[] { 0x94 }, panel.Commands);
        }

        [Fact]
        public void SerialAndSoftwareRepliesGiveTheLicenseSetting()
        {
            // A 19-byte capabilities reply; the assertions below state what the parser reads from
            // it.
            var capabilities = new byte[] { 0, 2, 2, 160, 0, 40, 14, 10, 0x01, 0x00, 0x00, 0x05, 0, 0, 0, 0, 0, 1, 65 };
            // Version text padded to 20 bytes, major and minor version bytes, a 12-character
            // serial, then the loop type and variant bytes.
            var software = Encoding.ASCII.GetBytes("V05.12".PadRight(20, '\0')).Concat(new byte[] { 5, 12 }).Concat(Encoding.ASCII.GetBytes("000012345678")).Concat(new byte[] { (byte)LoopType.Extended_CLIP, (byte)PlutoPanelVariant.SmartXEN }).ToArray();
            // The capabilities request is answered first, then the software request; other
            // commands get no reply.
            var panel = new TestPanel { Answer = (cmd, data) => cmd == 0xCA ? capabilities : cmd == 0xC8 ? software : null };
            var license = new PlutoGetSerialSoftwareResParser().parseResponse(Run(new GetPlutoSerialNoAndSoftwareVersion(), panel), out _);

            Assert.Equal(new byte[] { 0xCA, 0xC8 }, panel.Commands);
            Assert.Equal(LoopDriverProtocol.MorelyIAS, license.LoopProtocol);
            Assert.Equal(2, license.NoOfLoopsFitted);
            Assert.Equal(256, license.LogEntrySize);
            Assert.Equal(5, license.LogPosition);
            // The serial text parses as a number, so its leading zeros drop.
            Assert.Equal(12345678, license.SerialNumber);
            Assert.Equal("V05.12", license.SoftwareVersion);
            Assert.True(license.IsConfigProtocolSupported);
            Assert.True(PlutoLicenseSetting.IsEncryptionSupported);
            Assert.Equal(PanelVariant.SmartXEN, license.PanelTypeVariant);

            // A panel of a newer major protocol version with a low minor one offers it too.
            software[20] = 6;
            software[21] = 0;
            new PlutoGetSerialSoftwareResParser().parseResponse(Run(new GetPlutoSerialNoAndSoftwareVersion(), panel), out _);
            Assert.True(PlutoLicenseSetting.IsEncryptionSupported);
        }

        [Fact]
        public void DateAndTimeAreSetAndOnlyAnAcknowledgedSetSucceeds()
        {
            // Holds the data of the last request.
            byte[] sent = null;
            var panel = new TestPanel { Answer = (cmd, data) => { sent = data; return new byte[0]; } };
            var when = new DateTime(2024, 3, 9, 14, 5, 30);
            Assert.Equal(true, Run(new PlutoCommissioningProfile(), panel, (PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SET_DATETIME), (PayloadBuilder.REQUEST_DATA, when)));
            Assert.Equal(new byte[] { 0x66 }, panel.Commands);
            // Day, month, year modulo 100, hour, minute, second, one byte each.
            Assert.Equal(new byte[] { 9, 3, 24, 14, 5, 30 }, sent);

            // With no reply the set is not acknowledged, and executeCommand returns null instead
            // of true.
            panel.Answer = (cmd, data) => null;
            var payload = new Dictionary<string, object> { { PayloadBuilder.DEVICE, panel }, { PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SET_DATETIME }, { PayloadBuilder.REQUEST_DATA, when } };
            Error error;
            Assert.Null(new PlutoCommissioningProfile().executeCommand(new Progress(), payload, out error));
        }

        /// <summary>
        /// One loop with one detector at address 7 in zone 3, and 160 zones of which only 1 to 4
        /// are available, zone 3 being Stairwell. One onboard relay is mapped to zone 1. The round
        /// trip compares these fields.
        /// </summary>
        static PanelModel SamplePanel()
        {
            var panel = new PanelModel { Label = "North wing", NoOfLoops = 1, Variant = PanelVariant.SmartXEN, PhoneNo = "0123", NextServiceDate = new DateTime(2030, 1, 2) };
            var loop = new LoopModel { LoopNumber = 1, LoopDescription = "Loop 1" };
            loop.Detectors.Add(new DetectorsModel { DeviceAddress = "7", DeviceTypeId = DeviceType.Optical_Smoke, Description = "Stairs", ZoneDetails = new ZoneModel { ZoneNumber = 3 }, NFullAlarm = 90, Action = DeviceAction.Fire });
            panel.Loops.Add(loop);
            panel.Zones = Enumerable.Range(1, 160).Select(z => new ZoneModel { ZoneNumber = z, ZoneDescription = z == 3 ? "Stairwell" : "Zone " + z, IsAvailable = z <= 4 }).ToList();
            panel.OnBoardOutput.Add(new OnboardOutputModel { OnboardOutputTypeId = OnBoardOutput.ProgRelay, OnBoardIOProgZones = { new ProgZoneMapModel { Zone = panel.Zones[0], ProgZonesType = ProgZoneType.ON } } });
            return panel;
        }

        /// <summary>
        /// A device on loop 2 fills loop 2's entry of the configuration with its own settings, not
        /// with those of loop 1's device at the same address.
        /// </summary>
        [Fact]
        public void ALoop2DeviceFillsItsOwnEntryOfTheConfiguration()
        {
            var panel = SamplePanel();
            panel.NoOfLoops = 2;
            // Loop 1 gets an output sounder and loop 2 an input module, both at address 161.
            panel.Loops[0].Modules.Add(new ModulesModel { DeviceAddress = "161", DeviceTypeId = DeviceType.Sounder, ZoneDetails = panel.Zones[0], ModulesCategory = ModuleCategory.Output_Modules, IsSounder = true });
            var loop2 = new LoopModel { LoopNumber = 2, LoopDescription = "Loop 2" };
            loop2.Modules.Add(new ModulesModel { DeviceAddress = "161", DeviceTypeId = DeviceType.MON, ZoneDetails = panel.Zones[0], ModulesCategory = ModuleCategory.Input_Modules });
            panel.Loops.Add(loop2);
            var agent = new Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents.CommonCommissioningProfileAgent();
            // The panel is filled into the byte struct and read back into config.
            var config = agent.ConvertByteArrayToImpexFileStruct(agent.FillCommStructWithPanelData(panel)).config;
            // Loop 1 devices sit at their address and loop 2 devices at 200 plus it, so only the
            // loop 1 entry gets the sounder flag.
            Assert.Equal(1, config.gsensor_config[161].details.output.Sounder_item3);
            Assert.Equal(0, config.gsensor_config[200 + 161].details.output.Sounder_item3);
        }

        [Fact]
        public void AnEncryptedConfigurationGoesToThePanelAndComesBack()
        {
            using var phone = new TestPhone();
            phone.Start();
            var (panelPair, agree) = PanelKeys();
            // The first byte of the key packet is skipped; the rest is the tool's X and Y.
            var toolXY = new PanelPublicKey().GetBytes().Skip(1).ToArray();
            // Each side derives the key from the other's public key; the round trip only works if
            // both results match.
            byte[] key = agree(toolXY);
            CryptographyAgent.GenerateEcdhScreteKey(PublicXY(panelPair));
            // The session is marked authenticated directly instead of through the exchange.
            VerifySessionIdModel.IsSessionIdAuthenticated = true;

            int announced = 0;
            byte[] stored = null;
            var panel = new TestPanel
            {
                Answer = (cmd, data) =>
                {
                    if (cmd == 0x50)
                    {
                        // Byte 0 is skipped and the rest un-escaped into a big-endian size, so 00
                        // 00 01 F8 gives 504.
                        var size = TestPanel.Unescape(data.Skip(1).ToList());
                        announced = size[0] << 24 | size[1] << 16 | size[2] << 8 | size[3];
                    }
                    if (cmd == 0xD5)
                        return Gcm(true, key, stored);
                    return new byte[0];
                }
            };
            var sample = SamplePanel();
            // Logic zone 1 is unused; logic zone 2 keeps its own text.
            sample.LogicZones.Add(new LogicZoneModel { LogicZoneNumber = 2, Description = "Lift recall", Inputs = new List<LogicZoneInputModel> { new LogicZoneInputModel { InputType = InputCategoryType.Device, LoopId = 1, SelectedInput = 7 } }, Outputs = new List<LogicZoneOutputModel>() });
            Assert.Equal(true, Run(new PlutoCommissioningProfile(), panel, (PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_INITIATE_CONFIG), (PlutoCommissioningProfile.PANEL_MODEL, sample)));
            Assert.Equal(true, Run(new PlutoCommissioningProfile(), panel, (PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_CONFIG), (PlutoCommissioningProfile.PANEL_MODEL, sample)));
            // The announced size must equal the length of the single raw block after un-escaping.
            Assert.Equal(announced, panel.Raw.Single().Length);
            // Opening throws if the tool sealed with another key, so this also checks the key.
            stored = Gcm(false, key, panel.Raw.Single());

            // From here replies come back chunked.
            panel.Session = true;
            var read = new GetReceiveConfigParser().parseResponse(Run(new PlutoCommissioningProfile(), panel, (PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.RECEIVE_CONFIG)), out _);
            // Commands across all three runs; the raw configuration block has no command and is
            // not counted.
            Assert.Equal(new byte[] { 0x50, 0x64, 0xD5 }, panel.Commands);
            // Text fields are compared by prefix, so any padding added by the struct does not
            // matter.
            Assert.StartsWith("North wing", read.Label);
            Assert.StartsWith("Stairwell", read.Zones[2].ZoneDescription);
            // Zones 1 to 4 were available and zone 5 was not.
            Assert.Equal(new[] { true, true, true, true, false }, read.Zones.Take(5).Select(z => z.IsAvailable));
            var detector = read.Loops.Single().Detectors.Single();
            // The zone number comes back as text.
            Assert.Equal(("7", "3", DeviceType.Optical_Smoke, 90), (detector.DeviceAddress, detector.ZoneNumber, detector.DeviceTypeId, detector.NFullAlarm));
            Assert.StartsWith("Stairs", detector.Description);
            Assert.StartsWith("Lift recall", read.LogicZones.Single(z => z.LogicZoneNumber == 2).Description);
            // Only the date part is compared.
            Assert.Equal(new DateTime(2030, 1, 2), read.NextServiceDate.Date);
        }

        [Fact]
        public void TheEventLogIsReadFromTheRingHeadNewestFirst()
        {
            // Header of the log file; the tuple of three records follows it.
            var header = new byte[ImpExFileHeader.SIZE];
            header[4] = 1;
            header[6] = 3;
            var records = Enumerable.Range(0, 3).SelectMany(slot =>
            {
                var record = new byte[EventsStruct.SIZE];
                record[0] = (byte)PlutoHistoryLogEventCode.ev_FIRE_ALARM;
                // Bit 0 is the valid flag, the circuit starts at bit 1 and the address at bit 6,
                // so slot 0 gives address 10. The value is stored low byte first in bytes 3 and 4.
                int bits = 1 | (int)TCircuitIDs.LOOP_2 << 1 | (10 + slot) << 6;
                record[3] = (byte)bits;
                record[4] = (byte)(bits >> 8);
                record[6] = (byte)(20 + slot);
                // Seconds since 1970 at offset 9: slot 0 is one day, slot 1 two and slot 2 three.
                BitConverter.GetBytes((uint)(86400 * (slot + 1))).CopyTo(record, 9);
                return record;
            });
            var zip = CommUtil.CreateToMemoryStream(new MemoryStream(header.Concat(records).ToArray()), "Events.log");
            // The zipped log is the data of the reply to 0x70; other commands get no reply.
            var panel = new TestPanel { Answer = (cmd, data) => cmd == 0x70 ? zip : null };

            var events = new GetPlutoEventLogEntriesResParser().parseResponse(Run(new PlutoCommissioningProfile(), panel, (PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.GET_EVENT_DETAILS)), out _);
            // Slot 0, then slot 2, then slot 1: reading walks back from slot 0 and wraps to the
            // last slot.
            Assert.Equal(new[] { 10, 12, 11 }, events.Select(e => e.address));
            Assert.Equal(new[] { 20, 22, 21 }, events.Select(e => e.Zone));
            Assert.All(events, e => Assert.Equal((PlutoHistoryLogEventCode.ev_FIRE_ALARM, TCircuitIDs.LOOP_2, 1), (e.code, e.circuit, e.valid)));
            // Slot 0's 86400 seconds read as one day after the 1970 epoch in UTC.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), events[0].time_date);
        }
    }
}
