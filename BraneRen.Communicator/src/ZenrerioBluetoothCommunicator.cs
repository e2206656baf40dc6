/*
 * Runs device commands over Bluetooth through a single shared communicator. On creation it
 * registers native discover, connect, disconnect and pair implementors when the platform supplies
 * them, plus five profile command types. Each command call looks up an implementor by action name
 * and runs it on a background task. It then passes the raw result through the command's parser and
 * reports success or failure to the requestor. While a command runs, its implementor is kept in a
 * map keyed by request ID, and CancelCommand uses that map to reach it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using BraneRen.Communicator.CommandImplementors;
using ZenrerioAndroid.Communicator.CommandImplementor;

namespace BraneRen.Communicator
{
    public class ZenrerioBluetoothCommunicator : DeviceCommunicatorBase
    {
        public static readonly string COMMUNICATOR_NAME = "ZenrerioBluetoothCommunicator";
        /// <summary>
        /// Lazily created single instance, guarded by synclock.
        /// </summary>
        private static ZenrerioBluetoothCommunicator _instance;
        private static readonly object synclock = new object();
        /// <summary>
        /// Holds the implementors of running commands, keyed by request ID. All background tasks
        /// and CancelCommand share it, so every access locks on the dictionary itself.
        /// </summary>
        private Dictionary<int, ICommandImplementor> commandExecutionQueue;

        /// <summary>
        /// Private so that the only instance comes from ZenrerioBluetoothCommunicatorInstance.
        /// </summary>
        private ZenrerioBluetoothCommunicator()
        {
            registerCommandImplementors();
            commandExecutionQueue = new Dictionary<int, ICommandImplementor>();
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static ZenrerioBluetoothCommunicator ZenrerioBluetoothCommunicatorInstance
        {
            get
            {
                if (_instance == null)
                {
                    lock (synclock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ZenrerioBluetoothCommunicator();
                        }
                    }

                }
                return _instance;
            }
        }

        /// <summary>
        /// Native implementors come from the platform dependency service for the Bluetooth medium.
        /// Only their runtime types are registered, and only when the lookup reports no error.
        /// </summary>
        private void registerCommandImplementors()
        {
            Error error;
            ICommandImplementor native_discoverImpl = DependencyService.Get<INativeCommandImplementor>(DependencyFetchTarget.GlobalInstance).GetCommandImplementor(NativeCommandConstants.DISCOVER_DEVICES, out error, CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                base.RegisterCommandImplementor(NativeCommandConstants.DISCOVER_DEVICES, native_discoverImpl.GetType());
            }

            ICommandImplementor native_connectImpl = DependencyService.Get<INativeCommandImplementor>(DependencyFetchTarget.GlobalInstance).GetCommandImplementor(NativeCommandConstants.CONNECT_TO_DEVICE, out error, CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                base.RegisterCommandImplementor(NativeCommandConstants.CONNECT_TO_DEVICE, native_connectImpl.GetType());

            }

            ICommandImplementor native_disconnectImpl = DependencyService.Get<INativeCommandImplementor>(DependencyFetchTarget.GlobalInstance).GetCommandImplementor(
                NativeCommandConstants.DISCONNECT_FROM_DEVICE, out error, CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                base.RegisterCommandImplementor(NativeCommandConstants.DISCONNECT_FROM_DEVICE, native_disconnectImpl.GetType());

            }

            ICommandImplementor native_pairImpl = DependencyService.Get<INativeCommandImplementor>(DependencyFetchTarget.GlobalInstance).GetCommandImplementor(NativeCommandConstants.PAIR_DEVICE, out error, CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                base.RegisterCommandImplementor(NativeCommandConstants.PAIR_DEVICE, native_pairImpl.GetType());

            }
            // The profile commands are registered by type unconditionally, so they are available
            // even when every native lookup fails.
            base.RegisterCommandImplementor(GetEventsProfile.GET_EVENTS, typeof(GetEventsProfile));
            base.RegisterCommandImplementor(SendCommissioningProfile.SEND_COMMISSIONING_PROFILE, typeof(SendCommissioningProfile));
            base.RegisterCommandImplementor(GetSerialNumberProfile.GET_SERIAL_NUMBER_PROFILE, typeof(GetSerialNumberProfile));
            base.RegisterCommandImplementor(GetLevel3AccessProfile.LEVEL3_ACCESS_COMMISSIONING_PROFILE, typeof(GetLevel3AccessProfile));
            base.RegisterCommandImplementor(ReceiveCommissioningProfile.RECEIVE_COMMISSIONING_PROFILE,typeof(ReceiveCommissioningProfile));

            
        }

        /// <summary>
        /// Returns as soon as the task starts. The lookup, execution, parsing and requestor
        /// callbacks all run on a thread pool thread, so requestors must handle callbacks off the
        /// calling thread.
        /// </summary>
        public override void command<T>(CommunicationCommand<T> command)
        {
            Task newTask = new Task(() =>
            {
                string requestType = command.action;
                int requestID = command.requestId;

                // An action name with no registered implementor takes the else branch, which
                // reports failure without touching commandExecutionQueue.
                ICommandImplementor _commandImplementor = GetCommandImplementor(requestType);

                if (_commandImplementor != null)
                {
                    // Tracked by request ID so CancelCommand can reach the running implementor.
                    // Add throws if the same ID is already running; commandExecutionQueue is shared
                    // by all tasks and every access locks on it.
                    lock (commandExecutionQueue)
                    {
                        commandExecutionQueue.Add(requestID, _commandImplementor);
                    }

                    try
                    {

                    Dictionary<string, Object> parameters = command.payloadBuilder.getPayload();

                    Error error;
                    // The requestor is cast to IProgress<object> for progress reports. If it does
                    // not implement that interface, the cast throws, and the catch below reports
                    // the exception through onFailure.
                    Object result = _commandImplementor.executeCommand((IProgress<object>)command.requestor, parameters, out error);

                    if (error == null)
                    {
                        // The parser runs only when execution returned no error. Its own error
                        // replaces the null error and routes to onFailure.
                        T response = command.responseParser.parseResponse(result, out error);
                        if (error == null)
                        {
                            command.requestor.onSuccess(command.requestId, response);
                        }
                        else
                        {
                            command.requestor.onFailure(command.requestId, error);
                        }
                    }
                    else
                    {
                        command.requestor.onFailure(command.requestId, error);
                    }
                    }
                    catch (Exception ex)
                    {
                        Error _thrownError = new Error();
                        _thrownError.Data = ex;
                        command.requestor.onFailure(command.requestId, _thrownError);
                    }
                    finally
                    {
                        // Removed from commandExecutionQueue whether or not anything above throws.
                        lock (commandExecutionQueue)
                        {
                            commandExecutionQueue.Remove(requestID);
                        }
                    }
                }
                else
                {
                    // The command never enters commandExecutionQueue, so CancelCommand has no
                    // effect on it.
                    Error _error = new Error();
                    _error.Data = new Exception("Unable to find implementer");
                    command.requestor.onFailure(command.requestId, _error);
                }
            });
            newTask.Start();
        }

        /// <summary>
        /// Looks up the running implementor under the lock. An unknown or finished ID leaves the
        /// reference null, and nothing happens.
        /// </summary>
        public override void CancelCommand(int commandId)
        {
            ICommandImplementor _commandImplementorToCancel = null;
            lock (commandExecutionQueue)
            {
                if (commandExecutionQueue.ContainsKey(commandId))
                {
                    commandExecutionQueue.TryGetValue(commandId, out _commandImplementorToCancel);
                }
            }
            // The implementor's CancelCommand is called after the lock is released, so a slow
            // cancel does not block other tasks from adding or removing entries.
            if (_commandImplementorToCancel != null)
            {
                _commandImplementorToCancel.CancelCommand();
            }
        }
    }
}
