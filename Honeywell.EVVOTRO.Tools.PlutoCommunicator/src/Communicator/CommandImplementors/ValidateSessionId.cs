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
    /// <summary>
    /// Asks the panel to verify the session id through AuthenticateSessionIdAgent.
    /// </summary>
    public class ValidateSessionId : ICommandImplementor
    {
        public static readonly string GET_PLUTO_PANEL_VERIFY_SESSIONID_PROFILE = "Pluto.Communicator.CommandImplementor.GET_PLUTO_PANEL_VERIFY_SESSIONID_PROFILE";
        private ValidateSessionIdRequester mRequestor;
        private readonly object monitor = new object();
        private object mResponse;
        private Error mError;

        private AuthenticateSessionIdAgent mAuthenticateSessionIdAgent;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            Object deviceObj = null;

            // A missing device entry is passed to the agent as null.
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObj);
            IConnectedDevice connectedDevice = deviceObj as IConnectedDevice;

            mRequestor = new ValidateSessionIdRequester(this, progressListener);

            mAuthenticateSessionIdAgent = new AuthenticateSessionIdAgent(mRequestor, connectedDevice);
            // The authentication request starts before the monitor is entered, so a quick callback
            // can store its result first.
            mAuthenticateSessionIdAgent.AuthenticateSessionIdProfile();
            // This waits only for a callback that is inside the lock, not for one still to come,
            // so the results may still be null.
            Monitor.Enter(monitor);
            Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

        /// <summary>
        /// A failure already stored is kept; the cancel error is added only when none is set.
        /// </summary>
        public void CancelCommand()
        {
            lock (monitor)
            {
                if (mError == null)
                {
                    mError = new Error();
                    mError.Data = new Exception("User cancelled operation");
                    mError.ErrorCode = ErrorCode.ECC_USER_CANCELLED_CMD;
                }
                Monitor.Pulse(monitor);

            }
            // The agent is cancelled after the lock is released, so its own callbacks are not
            // blocked.
            if(mAuthenticateSessionIdAgent != null)
            {
                mAuthenticateSessionIdAgent.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// Callback sink for the session-validation agent; it writes into the owning
        /// ValidateSessionId.
        /// </summary>
        private class ValidateSessionIdRequester : IRequestor<object>, IProgress<object>
        {
            private ValidateSessionId owner;
            private IProgress<object> mProgressListener;

            internal ValidateSessionIdRequester(ValidateSessionId owner, IProgress<object> progressListener)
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
