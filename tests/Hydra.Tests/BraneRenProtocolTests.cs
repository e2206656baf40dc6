/*
 * Drives the BraneRen command implementors against a TestPanel, whose Answer function maps each
 * command byte and its data to a reply. The tests check the order of the bytes sent, recorded in
 * panel.Commands, and what the response parsers make of the replies. Run puts the panel under
 * PayloadBuilder.DEVICE, adds the test's entries, calls executeCommand and asserts no error, so
 * each test checks the returned object or a parser applied to it. One test instead sends a level-3
 * login through the process-wide DeviceCommunicator with a phone started. Another runs
 * implementors on a worker task so it can cancel them mid-run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BraneRen.Communicator;
using BraneRen.Communicator.CommandImplementors;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using ZenrerioAndroid.Communicator.CommandImplementor;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The Hydra panel's exchanges through the BraneRen implementors, answered by TestPanel with
    /// replies laid out as a Hydra panel lays them out.
    /// </summary>
    [Collection("Android host")]
    public class BraneRenProtocolTests
    {
        /// <summary>
        /// Capabilities: MorleyIAS, 2 loops fitted and used, 160 zones, 40 patterns, 14 timers,
        /// 10 users, log of 9 entries at position 3, level 3 on, one language (English).
        /// </summary>
        static readonly byte[] Capabilities = { 0, 2, 2, 160, 40, 14, 10, 0, 9, 0, 3, 0, 0, 0, 0, 0, 1, 65 };

        /// <summary>
        /// Entries are applied in order and overwrite earlier values of the same key, including
        /// DEVICE. Asserting a null error makes a failed exchange fail here rather than later in a
        /// parser.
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

        [Fact]
        public void SerialNumberJobReadsLicenceCapabilitiesAndSoftware()
        {
            // A 22-byte reply: the version text padded with NULs to 20 bytes, followed by the
            // bytes 5 and 7.
            var software = Encoding.ASCII.GetBytes("V05.07".PadRight(20, '\0')).Concat(new byte[] { 5, 7 }).ToArray();
            byte[] login = null;
            var panel = new TestPanel
            {
                Answer = (cmd, data) =>
                {
                    switch (cmd)
                    {
                        case 0x50: login = data; return new byte[] { 0 };
                        // Bytes 00 01 E2 40 read big-endian give 0x0001E240 = 123456, the serial
                        // number asserted below.
                        case 0x80: return new byte[] { 1, 0x00, 0x01, 0xE2, 0x40, 0, 0 };
                        case 0xCA: return Capabilities;
                        case 0xC8: return software;
                    }
                    return new byte[0];
                }
            };
            var license = new GetLicenseSettingResParser().parseResponse(Run(new GetSerialNumberProfile(), panel, (SendCommissioningProfile.LEVEL3ACCESS_CODE, "0000")), out _);

            // 0x64 has no case in Answer, so it gets the empty default reply.
            Assert.Equal(new byte[] { 0x50, 0x80, 0xCA, 0xC8, 0x64 }, panel.Commands);
            // The code "0000" goes out as two zero bytes, the same 16-bit form as "9898" becoming
            // 0x26 0xAA in the next test.
            Assert.Equal(new byte[] { 0, 0 }, login);
            Assert.Equal(123456, license.SerialNumber);
            Assert.Equal(LoopDriverProtocol.MorelyIAS, license.LoopProtocol);
            Assert.True(license.IsConfigProtocolSupported);
        }

        [Fact]
        public void Level3LoginSendsTheCodeAndOnlyAGrantIsAccepted()
        {
            byte granted = 1;
            byte[] code = null;
            // The lambda captures granted, so changing it later alters the next reply without
            // building a new panel.
            var panel = new TestPanel { Answer = (cmd, data) => { if (cmd == 0x50) { code = data; return new[] { granted }; } return new byte[0]; } };
            var entries = new[] { (SendCommissioningProfile.PROFILE_ACTION, (object)ProfileAction.LEVEL3_LOGIN), (PayloadBuilder.REQUEST_DATA, (object)"9898") };

            Assert.True(new GetAccessCodeResParser().parseResponse(Run(new GetLevel3AccessProfile(), panel, entries), out _));
            // 9898 = 0x26AA, so the code is sent as a big-endian 16-bit number.
            Assert.Equal(new byte[] { 0x26, 0xAA }, code);
            Assert.Equal(new byte[] { 0x50, 0x64 }, panel.Commands);
            // The same panel is reused; its Commands keep growing, but only the parser's false
            // result is checked after this.
            granted = 0;
            Assert.False(new GetAccessCodeResParser().parseResponse(Run(new GetLevel3AccessProfile(), panel, entries), out _));
        }

        /// <summary>
        /// Both callbacks set Answered, so a timed-out Wait means neither callback ran at all.
        /// </summary>
        class LoginRequestor : IRequestor<bool>, IProgress<object>
        {
            public readonly System.Threading.ManualResetEventSlim Answered = new System.Threading.ManualResetEventSlim();
            public Error Failure;
            public void onSuccess(int requestId, bool response) => Answered.Set();
            public void onFailure(int requestId, Error error) { Failure = error; Answered.Set(); }
            public void Report(object value) { }
        }

        /// <summary>
        /// Only getPayload carries data; the binary and JSON forms return null.
        /// </summary>
        class Payload : IPayloadBuilder
        {
            public Dictionary<string, object> Entries;
            public Dictionary<string, object> getPayload() => Entries;
            public byte[] getBinaryPayload() => null;
            public string getJsonPayload() => null;
        }

        [Fact]
        public void Level3LoginWithNoPanelConnectedFailsThroughItsRequestor()
        {
            using var phone = new TestPhone();
            phone.Start();
            var requestor = new LoginRequestor();
            var payload = new Payload { Entries = new Dictionary<string, object> { { SendCommissioningProfile.PROFILE_ACTION, ProfileAction.LEVEL3_LOGIN }, { PayloadBuilder.REQUEST_DATA, "9898" } } };
            // The command is routed by name to the Bluetooth communicator, and its outcome arrives
            // asynchronously through the requestor rather than as a return value.
            Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(
                new CommunicationCommand<bool>(GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE, payload, new GetAccessCodeResParser(), requestor), ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);

            Assert.True(requestor.Answered.Wait(TimeSpan.FromSeconds(10)));
            // A non-null Failure shows the onFailure path ran, not onSuccess.
            Assert.NotNull(requestor.Failure);
        }

        [Fact]
        public void CapabilityCheckAndDateTimeSetAndGetReadTheirReplies()
        {
            byte[] clock = null;
            // 0x66's data is kept as clock, 0xCA gets Capabilities, 0x40 gets six clock bytes, and
            // every other command gets an empty reply.
            var panel = new TestPanel { Answer = (cmd, data) => { if (cmd == 0x66) clock = data; return cmd == 0xCA ? Capabilities : cmd == 0x40 ? new byte[] { 9, 3, 24, 14, 5, 30 } : new byte[0]; } };
            var capabilities = new GetPanelCapabilitiesResParser().parseResponse(Run(new SendCommissioningProfile(), panel, (SendCommissioningProfile.PROFILE_ACTION, ProfileAction.PANEL_LEVEL3_CHECK)), out _);
            Assert.True(capabilities.IsLevel3);
            // The asserted 2, 160, 9 and 3 are the 3rd, 4th, 9th and 11th bytes of Capabilities.
            Assert.Equal((2, 160, 9, 3), (capabilities.NoOfLoopsUsed, capabilities.NoOfZones, capabilities.LogEntrySize, capabilities.LogPosition));
            Assert.Equal(new[] { PanelLanguage.English }, capabilities.listLangSupported);

            // 9 March 2024 14:05:30 is expected on the wire as day, month, year minus 2000, hour,
            // minute, second: 9, 3, 24, 14, 5, 30.
            Assert.Equal(true, Run(new GetLevel3AccessProfile(), panel, (SendCommissioningProfile.PROFILE_ACTION, ProfileAction.SET_DATETIME), (SendCommissioningProfile.LEVEL3ACCESS_CODE, "1234"), (PayloadBuilder.REQUEST_DATA, new DateTime(2024, 3, 9, 14, 5, 30))));
            // Set date/time reads capabilities, logs in with the code and sends 0x66; the read
            // below is not part of this list.
            Assert.Equal(new byte[] { 0xCA, 0x50, 0x66, 0x64 }, panel.Commands);
            Assert.Equal(new byte[] { 9, 3, 24, 14, 5, 30 }, clock);

            var read = (CurrentDateTime)Run(new GetLevel3AccessProfile(), panel, (SendCommissioningProfile.PROFILE_ACTION, ProfileAction.GETDATETIME));
            // The 0x40 reply's year byte 24 comes back as 2024.
            Assert.Equal((2024, 3, 9, 14, 5, 30), (read.nYear, read.nMonth, read.nDay, read.nHours, read.nMinutes, read.nSecond));
        }

        [Fact]
        public void EventLogIsAskedSevenEntriesAtATimeAndEveryRecordIsKept()
        {
            var asked = new List<(int, int)>();
            var panel = new TestPanel
            {
                Answer = (cmd, data) =>
                {
                    if (cmd == 0xCA)
                        return Capabilities;
                    // The first two data bytes are the start index, big-endian, and the third is
                    // the count. The reply echoes these three bytes, then adds one 14-byte record
                    // per entry, whose sixth byte is first + n.
                    int first = data[0] << 8 | data[1];
                    asked.Add((first, data[2]));
                    var reply = new List<byte> { data[0], data[1], data[2] };
                    for (int n = 0; n < data[2]; n++)
                        reply.AddRange(new byte[] { 9, 3, 24, 14, 5, (byte)(first + n), 1, 0, 12, 1, 4, 0, 0, 0 });
                    return reply.ToArray();
                }
            };
            var events = new GetEventLogEntriesResParser().parseResponse(Run(new GetEventsProfile(), panel), out _);

            // Capabilities gives 9 log entries, so they are asked for as 7 from index 0 and then 2
            // from index 7.
            Assert.Equal(new[] { (0, 7), (7, 2) }, asked);
            Assert.Equal(Enumerable.Range(0, 9), events.Keys);
            // Each record's sixth byte becomes Second, which ties every key 0 to 8 to the record
            // that was sent for it.
            Assert.Equal(Enumerable.Range(0, 9), events.Values.Select(e => e.Second));
            // In each record, 24 gives the year 2024, the ninth byte 12 is the Address and the
            // eleventh byte 4 is the ZoneNo.
            Assert.All(events.Values, e => Assert.Equal((2024, 12, 4), (e.Year, e.Address, e.ZoneNo)));
        }

        /// <summary>
        /// A read, and a send after its clears, poll a panel that does not answer capabilities
        /// until the command is cancelled, and then end.
        /// </summary>
        [Fact]
        public void ReadAndSendEndWhenCancelledWhileThePanelGivesNoCapabilities()
        {
            // Each case gets its own panel and payload; the panel is built inside the loop.
            foreach (var (implementor, action, data) in new (ICommandImplementor, ProfileAction, object)[] { (new ReceiveCommissioningProfile(), ProfileAction.RECEIVE_CONFIG, 1), (new SendCommissioningProfile(), ProfileAction.SEND_CONFIG, new CommissioningProfile()) })
            {
                // A null reply to 0xCA means capabilities never arrive, while 0xC8 gets a 22-byte
                // version and every other command gets {0}.
                var panel = new TestPanel { Answer = (cmd, _) => cmd == 0xCA ? null : cmd == 0xC8 ? Encoding.ASCII.GetBytes("V05.07".PadRight(22, '\0')) : new byte[] { 0 } };
                var payload = new Dictionary<string, object> { { PayloadBuilder.DEVICE, panel }, { SendCommissioningProfile.PROFILE_ACTION, action }, { PayloadBuilder.REQUEST_DATA, data } };
                // executeCommand blocks while it polls, so it runs on a worker task, and this
                // thread stays free to cancel.
                var run = System.Threading.Tasks.Task.Run(() => implementor.executeCommand(new Progress(), payload, out _));
                // Waits up to 10000 ms for the capabilities request to appear before cancelling.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => panel.Commands.Contains(0xCA), 10000));
                implementor.CancelCommand();
                // The action name in the message shows which case failed to end.
                Assert.True(run.Wait(TimeSpan.FromSeconds(10)), action.ToString());
            }
        }

        /// <summary>
        /// An output point's frame reads back as it is sent: the sounder mode byte goes with
        /// sounders only, so an XPLORER-family relay keeps its zone reference.
        /// </summary>
        [Fact]
        public void AnOutputPointReadsBackAsItIsSent()
        {
            // The relay carries zone 2 and zone reference 7; the assertion below expects both back
            // from its encoded bytes.
            var relay = new DeviceDetailModel { LoopNumber = 1, DeviceAddress = "101", Family = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.DeviceFamily.APSounderFamily_XPLORER, BaseType = Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.RLY, ZoneDetails = new ZoneDetailsModel { ZoneNumber = 2 }, ZoneRefNo = 7 };
            var read = new DeviceDetailModel { Family = relay.Family, BaseType = relay.BaseType, ZoneDetails = new ZoneDetailsModel() };
            // The encoded point starts at offset 4 of the array OutputPointDetails receives, after
            // four zero bytes.
            read.OutputPointDetails(new byte[4].Concat(relay.GetBytesOutputPointDetails()).ToArray());
            // read began with only family, base type and empty zone details, so both values come
            // from the bytes.
            Assert.Equal((2, 7), (read.ZoneNumber, read.ZoneRefNo));
        }
    }
}
