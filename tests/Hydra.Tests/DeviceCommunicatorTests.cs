/*
 * Tests the process-wide DeviceCommunicator router and the send path of one Bluetooth device. The
 * first test registers two recording communicators under GUID-suffixed names, so they cannot
 * collide with names registered elsewhere in the process, and makes one of them the default. It
 * then checks routing, consecutive command ids and the failure for an unknown name. The second
 * test connects a ConnectedAndroidBleDevice to the TestPhone's Hydra panel, sends a request from a
 * worker task and cancels it while the test thread pumps the host's main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The process-wide router: a command goes to the communicator registered under the name the
    /// caller gives, or under the default name, and an unknown name fails through the requestor.
    /// </summary>
    [Collection("Android host")]
    public class DeviceCommunicatorTests
    {
        class RecordingCommunicator : DeviceCommunicatorBase
        {
            public List<string> Actions = new List<string>();
            /// <summary>
            /// Only the action is recorded; the requestor is never called, so any Failure comes
            /// from the router itself.
            /// </summary>
            public override void command<T>(CommunicationCommand<T> command) => Actions.Add(command.action);
            public override void CancelCommand(int commandId) { }
        }

        class Requestor : IRequestor<string>
        {
            public Error Failure;
            /// <summary>
            /// Successes are ignored; only onFailure stores anything.
            /// </summary>
            public void onSuccess(int requestId, string response) { }
            public void onFailure(int requestId, Error error) => Failure = error;
            public void Report(object value) { }
        }

        [Fact]
        public void CommandsGoToTheNamedOrDefaultCommunicatorAndUnknownNamesFail()
        {
            var router = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance;
            var named = new RecordingCommunicator();
            var fallback = new RecordingCommunicator();
            string name = "Named" + Guid.NewGuid().ToString("N");
            string defaultName = "Default" + Guid.NewGuid().ToString("N");
            router.RegisterCommunicator(name, named);
            router.RegisterCommunicator(defaultName, fallback);
            router.SetDefaultCammunicator(defaultName);

            var requestor = new Requestor();
            int first = router.command(new CommunicationCommand<string>("READ", null, null, requestor), name);
            int second = router.command(new CommunicationCommand<string>("WRITE", null, null, requestor));
            Assert.Equal(new[] { "READ" }, named.Actions);
            Assert.Equal(new[] { "WRITE" }, fallback.Actions);
            // The router numbers commands consecutively across communicators.
            Assert.Equal(first + 1, second);
            Assert.Null(requestor.Failure);

            // An unknown name does not throw from command; it is reported through the requestor's
            // onFailure with the name in the message.
            router.command(new CommunicationCommand<string>("READ", null, null, requestor), "Nobody");
            Assert.Contains("Nobody", requestor.Failure.Data.Message);
            // cancelCommand with an unknown name throws instead of reporting through a requestor.
            Assert.Throws<ArgumentNullException>(() => router.cancelCommand(first, "Nobody"));
        }

        class NotesRequest : ICommand
        {
            public byte[] GetBytes() => new byte[] { 0x44, 0x00 };
            public string GetName() => "Notes";
        }

        /// <summary>
        /// A request the panel leaves unanswered keeps the send waiting for its reply; the user's
        /// cancel ends the wait at once with an error.
        /// </summary>
        [Fact]
        public void CancelEndsTheWaitForAnUnansweredRequest()
        {
            using var phone = new TestPhone();
            phone.Start();
            // The remote device is looked up on the host's default adapter by the address of the
            // phone's Hydra panel.
            var device = new ConnectedAndroidBleDevice(new AndroidBluetoothDevice(BluetoothAdapter.DefaultAdapter.GetRemoteDevice(phone.Hydra.Address)));
            // Connect runs on a worker task while RunUntil pumps the main thread for it.
            var connect = Task.Run(() => device.Connect(out _));
            Assert.True(AndroidHost.RunUntil(() => connect.IsCompleted, TestPhone.Timeout));
            Assert.True(connect.Result);

            Error error = null;
            // error is filled through the out parameter when SendPackets returns, so it is read
            // only after send completes.
            var send = Task.Run(() => device.SendPackets(new List<byte[]> { new USBPacket(new NotesRequest()).GetBytes() }, out error, new Progress<Dictionary<string, object>>(), IsEventCommand: true));
            // The result of this wait is ignored; two seconds of pumping just give the reply time
            // to arrive if the panel sent one.
            AndroidHost.RunUntil(() => send.IsCompleted, TimeSpan.FromSeconds(2));
            Assert.False(send.IsCompleted);

            // The cancel comes from the test thread while the send is still blocked on the worker.
            device.CancelCurrentCommand();
            Assert.True(AndroidHost.RunUntil(() => send.IsCompleted, TimeSpan.FromSeconds(10)));
            // The cancelled send returns an error rather than ending silently.
            Assert.NotNull(error);
        }
    }
}
