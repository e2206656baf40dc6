/*
 * Single shared Bluetooth communicator that maps action names to command implementors and runs
 * each request on its own task. It looks up the implementor for the action and records it under
 * the request id so CancelCommand can reach it. It then runs the implementor with the payload,
 * hands the raw reply to the command's response parser and reports the outcome through onSuccess
 * or onFailure. Implementors are registered once, in the private constructor, reached only through
 * the lazily created instance.
 */
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;

namespace Honeywell.EVVOTRO.Tools.PlutoComlayer
{
    public class PlutoBluetoothCommunicator : BluetoothCommunicatorBase
    {
        public static readonly string COMMUNICATOR_NAME = "PlutoBluetoothCommunicator";
        /// <summary>
        /// Guards creation of the single instance.
        /// </summary>
        private static readonly Object synclock = new Object();
        private static PlutoBluetoothCommunicator _instance;
        /// <summary>
        /// Requests now running, keyed by request id; it also serves as its own lock, because
        /// command tasks and CancelCommand reach it from different threads.
        /// </summary>
        Dictionary<int, ICommandImplementor> commandExecutionQueue;
        private PlutoBluetoothCommunicator()
        {
            //Register all the commad implementors

            registerCommandImplementors();

            commandExecutionQueue = new Dictionary<int, ICommandImplementor>();
        }

        public static PlutoBluetoothCommunicator PlutoBluetoothCommunicatorInstance
        {
            get
            {
                // Fast path: once the instance exists, no lock is taken.
                if (_instance == null)
                {
                    lock (synclock)
                    {
                        // Dcl came multiple calls before lock was released so we might have created 2 instances. Need to check again
                        if (_instance == null)
                        {
                            _instance = new PlutoBluetoothCommunicator();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Finds the implementor under the lock but cancels it outside the lock, so a slow cancel
        /// does not block requests being added or removed. An unknown or finished id does nothing.
        /// </summary>
        public override void CancelCommand(int commandId)
        {
            ICommandImplementor result = null;
            lock (commandExecutionQueue)
            {
                if (commandExecutionQueue.ContainsKey(commandId))
                {
                    commandExecutionQueue.TryGetValue(commandId, out result);
                }
            }
            if (result != null)
            {
                result.CancelCommand();
            }
        }

        /// <summary>
        /// Returns as soon as the task starts; the result comes later, on a thread-pool thread,
        /// through the requestor callbacks.
        /// </summary>
        public override void command<T>(CommunicationCommand<T> command)
        {
            Task task = new Task(() =>
            {
                String action = command.action;
                Int32 reqId = command.requestId;
                ICommandImplementor implementor = GetCommandImplementor(action);
                if (implementor != null)
                {
                    // Dictionary.Add throws if reqId is already running; that happens before the
                    // try block, so the task faults and no callback is made for it.
                    lock (commandExecutionQueue) { commandExecutionQueue.Add(reqId, implementor); }
                    try
                    {
                        Dictionary<String, Object> payload = command.payloadBuilder.getPayload();
                        Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error = null;
                        // Implementor errors come back through the out parameter, while thrown
                        // exceptions go to the catch below.
                        var respObj = implementor.executeCommand(command.requestor, payload, out error);
                        if (error == null)
                        {
                            // The parser turns the raw reply into T and can report its own error,
                            // which is sent as a failure even though the device replied.
                            T returnVal = command.responseParser.parseResponse(respObj, out error);
                            if (error == null)
                            {
                                command.requestor.onSuccess(command.requestId, returnVal);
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
                        // Wraps any exception from payload building, execution, parsing or a
                        // callback, including one thrown by onSuccess, so a requestor can see
                        // onFailure after onSuccess for the same id.
                        Honeywell.EVVOTRO.Tools.ExceptionHandling.Error thrownError = new ExceptionHandling.Error();
                        thrownError.Data = ex;
                        command.requestor.onFailure(command.requestId, thrownError);
                    }
                    finally
                    {
                        // Runs on every path, so a finished request can no longer be cancelled and
                        // its id can be reused.
                        lock (commandExecutionQueue) { commandExecutionQueue.Remove(reqId); }
                    }
                }
                else
                {
                    // No implementor is registered for the action, so the request fails at once
                    // without entering the queue.
                    Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error = new ExceptionHandling.Error();
                    error.Data = new Exception("Unable to find implementer");
                    command.requestor.onFailure(command.requestId, error);
                }
            });
            task.Start();
        }

        /// <summary>
        /// Registers the base class's own implementors first, then maps each panel action constant
        /// to an implementor type; PlutoCommissioningProfile serves three actions.
        /// </summary>
        private void registerCommandImplementors()
        {
            base.registerNativeCommandImplementors();
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.GetPanelSoftwareVersion.GET_PANEL_SOFTWARE_VERSION, typeof(PlutoCommunicator.Communicator.CommandImplementors.GetPanelSoftwareVersion));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.GetPanelCapabilities.GET_PANEL_CAPABILITIES, typeof(PlutoCommunicator.Communicator.CommandImplementors.GetPanelCapabilities));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile.SET_DATETIME, typeof(PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE, typeof(PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile.INITIATE_COMMISSIONING_PROFILE, typeof(PlutoCommunicator.Communicator.CommandImplementors.PlutoCommissioningProfile));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.GetPlutoSerialNoAndSoftwareVersion.GET_SERIAL_SOFTWARE_PROFILE, typeof(PlutoCommunicator.Communicator.CommandImplementors.GetPlutoSerialNoAndSoftwareVersion));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.GetPlutoPublicKey.GET_PLUTO_PANEL_PUBLIC_KEY_PROFILE, typeof(PlutoCommunicator.Communicator.CommandImplementors.GetPlutoPublicKey));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.GetBleSessionID.GET_PLUTO_PANEL_SESSION_ID_PROFILE, typeof(PlutoCommunicator.Communicator.CommandImplementors.GetBleSessionID));
            base.RegisterCommandImplementor(PlutoCommunicator.Communicator.CommandImplementors.ValidateSessionId.GET_PLUTO_PANEL_VERIFY_SESSIONID_PROFILE, typeof(PlutoCommunicator.Communicator.CommandImplementors.ValidateSessionId));
        }
    }
}
