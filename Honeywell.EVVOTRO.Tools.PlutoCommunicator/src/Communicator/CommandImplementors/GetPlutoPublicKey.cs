/*
 * Fetches the panel's public key through a GetPlutoPublicKeyAgent and returns the response or
 * error that the requester callbacks stored. executeCommand reads the device from the payload,
 * creates a nested requester that refers back to this instance, and starts the agent. The
 * requester writes mResponse or mError while holding monitor, then pulses it. CancelCommand sets a
 * user-cancel error only if no error exists, pulses, and then cancels the agent.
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
    public class GetPlutoPublicKey : ICommandImplementor
    {
        public static readonly string GET_PLUTO_PANEL_PUBLIC_KEY_PROFILE = "Pluto.Communicator.CommandImplementor.GET_PLUTO_PANEL_PUBLIC_KEY_PROFILE";
        private GetPlutoPublicKeyRequester mRequestor;
        private readonly object monitor = new object();
        private object mResponse;
        private Error mError;

        private GetPlutoPublicKeyAgent mPanelPubKeyAgent;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            Object deviceObj = null;

            // If there is no DEVICE entry, or its value is not an IConnectedDevice, a null device
            // goes to the agent.
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObj);
            IConnectedDevice connectedDevice = deviceObj as IConnectedDevice;

            // The requester holds this instance so that its onSuccess and onFailure can fill
            // mResponse and mError.
            mRequestor = new GetPlutoPublicKeyRequester(this, progressListener);

            mPanelPubKeyAgent = new GetPlutoPublicKeyAgent(mRequestor, connectedDevice);
            mPanelPubKeyAgent.GetPlutoPublicKeyProfile();

            // Entering and leaving the monitor blocks only while a callback or CancelCommand holds
            // it; the fields are read afterwards.
            Monitor.Enter(monitor);
            Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

        public void CancelCommand()
        {
            lock (monitor)
            {
                // A failure already reported through onFailure is kept; otherwise a user-cancel
                // error is stored.
                if (mError == null)
                {
                    mError = new Error();
                    mError.Data = new Exception("User cancelled operation");
                    mError.ErrorCode = ErrorCode.ECC_USER_CANCELLED_CMD;
                }
                Monitor.Pulse(monitor);

            }
            // The agent exists only after executeCommand, and it is cancelled after the lock is
            // released.
            if(mPanelPubKeyAgent != null)
            {
                mPanelPubKeyAgent.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// Carries agent callbacks into the owning GetPlutoPublicKey under its monitor and forwards
        /// progress reports; requestId is ignored.
        /// </summary>
        private class GetPlutoPublicKeyRequester : IRequestor<object>, IProgress<object>
        {
            private GetPlutoPublicKey owner;
            private IProgress<object> mProgressListener;

            internal GetPlutoPublicKeyRequester(GetPlutoPublicKey owner, IProgress<object> progressListener)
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
