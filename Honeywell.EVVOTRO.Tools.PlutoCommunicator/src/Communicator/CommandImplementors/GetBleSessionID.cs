/*
 * Runs the session-id request through a GetSessionIdAgent and returns whatever response or error
 * the requester callbacks have stored. executeCommand takes the device from the payload, builds a
 * nested requester that points back at this instance, and starts the agent. The requester's
 * onSuccess and onFailure write mResponse or mError under monitor and pulse it. CancelCommand
 * stores a user-cancel error unless an error is already set, pulses, then tells the agent to
 * cancel.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors
{
    public class GetBleSessionID : ICommandImplementor
    {
        public static readonly string GET_PLUTO_PANEL_SESSION_ID_PROFILE = "Pluto.Communicator.CommandImplementor.GET_PLUTO_PANEL_SESSION_ID_PROFILE";
        private GetPlutoPublicKeyRequester mRequestor;
        private readonly object monitor = new object();
        private object mResponse;
        private Error mError;

        private GetSessionIdAgent mPanelSessionIdAgent;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            Object deviceObj = null;

            // If there is no DEVICE entry, or its value is not an IConnectedDevice, the agent
            // receives a null device.
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObj);
            IConnectedDevice connectedDevice = deviceObj as IConnectedDevice;

            // The requester keeps a reference to this instance so that its callbacks can write
            // mResponse and mError.
            mRequestor = new GetPlutoPublicKeyRequester(this, progressListener);

            mPanelSessionIdAgent = new GetSessionIdAgent(mRequestor, connectedDevice);
            mPanelSessionIdAgent.GetSessionIdAgentProfile();

            // Entering and leaving the monitor blocks only while a callback or CancelCommand holds
            // it; the two fields are read after that.
            Monitor.Enter(monitor);
            Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

        public void CancelCommand()
        {
            lock (monitor)
            {
                // An error already stored by onFailure is kept; the cancel error is set only when
                // no error exists.
                if (mError == null)
                {
                    mError = new Error();
                    mError.Data = new Exception("User cancelled operation");
                    mError.ErrorCode = ErrorCode.ECC_USER_CANCELLED_CMD;
                }
                Monitor.Pulse(monitor);

            }
            // The agent is null until executeCommand has run, and it is told to cancel outside the
            // lock.
            if (mPanelSessionIdAgent != null)
            {
                mPanelSessionIdAgent.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// Sends agent callbacks into the owning GetBleSessionID under its monitor and forwards
        /// progress; requestId is ignored.
        /// </summary>
        private class GetPlutoPublicKeyRequester : IRequestor<object>, IProgress<object>
        {
            private GetBleSessionID owner;
            private IProgress<object> mProgressListener;

            internal GetPlutoPublicKeyRequester(GetBleSessionID owner, IProgress<object> progressListener)
            {
                this.owner = owner;
                mProgressListener = progressListener;
            }

            public void onFailure(int requestId, Error error)
            {
                lock (owner.monitor)
                {
                    owner.mError = error;
                    Monitor.Pulse(owner.monitor);
                }
            }

            public void Report(object message)
            {
                mProgressListener.Report(message);
            }

            public void onSuccess(int requestId, object response)
            {
                lock (owner.monitor)
                {
                    owner.mResponse = response;
                    Monitor.Pulse(owner.monitor);
                }
            }
        }
    }
}
