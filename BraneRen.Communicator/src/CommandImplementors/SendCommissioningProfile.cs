/*
 * Sends a commissioning profile to a panel by passing the caller's payload to a CommissioningAgent
 * and returning the result of its executeAction call. executeCommand creates a fresh requester
 * bound to this instance and the progress listener, builds the agent around it, and stores the
 * returned value in mResponse and the out error in mError. The nested requester's callbacks also
 * write those fields while holding the monitor lock. CancelCommand stops the agent and drops the
 * reference, so later cancels do nothing.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace BraneRen.Communicator.CommandImplementors
{
    /// <summary>
    /// Send master panel configuration.
    /// </summary>
    public class SendCommissioningProfile : ICommandImplementor
    {
        private SendCommissioningProfileRequestor mRequestor;
        private Object mResponse;
        private Error mError;

        /// <summary>
        /// This is the command identifier string, not a payload key.
        /// </summary>
        public static readonly String SEND_COMMISSIONING_PROFILE = "BraneRen.CommandImplementor.SEND_COMMISSIONING_PROFILE";

        /// <summary>
        /// Access Code key value pair.
        /// </summary>
        public static readonly String LEVEL3ACCESS_CODE = "BraneRen.CommandImplementor.LEVEL3ACCESS_CODE";

        /// <summary>
        /// Profile action.
        /// </summary>
        public static readonly String PROFILE_ACTION = "BraneRen.CommandImplementor.ProfileAction";


        private object monitor = new object();
        private CommissioningAgent commissioningAgent;

        /// <summary>
        /// Delegate to process specified command.
        /// </summary>
        /// <param name="progressListener">callback.</param>
        /// <param name="payload">payload.</param>
        /// <param name="error">error while executing command.</param>
        /// <returns>returns Object(i.e., result object.)</returns>
        public Object executeCommand(IProgress<Object> progressListener, Dictionary<String, Object> payload, out Error error)
        {
            // A new requester and agent are built on every call, so state from the previous agent
            // does not carry over.
            mRequestor = new SendCommissioningProfileRequestor(this, progressListener);
            // No device is extracted here, so whatever the agent needs must already be in the
            // payload.
            commissioningAgent = new CommissioningAgent(mRequestor, payload);
            // A null mError after this line means executeAction reported no error through its out
            // parameter.
            mResponse = commissioningAgent.executeAction(out mError);
            error = mError;
            return mResponse;
        }

        /// <summary>
        /// Delegate to cancel Command.
        /// </summary>
        public void CancelCommand()
        {

            if (commissioningAgent != null)
            {
                commissioningAgent.CancelCurrentCommand();
                // Setting the field to null means a repeated cancel, or a cancel before any
                // execution, does not call the agent.
                commissioningAgent = null;
            }

            // Pulsing requires the calling thread to own the monitor, otherwise Monitor.Pulse
            // throws, so the IsEntered check guards it.
            if (System.Threading.Monitor.IsEntered(monitor))
            {
                System.Threading.Monitor.Pulse(monitor);
            }
        }

        /// <summary>
        /// Sending commissioned profile requester.
        /// </summary>
        internal class SendCommissioningProfileRequestor : IRequestor<Object>, IProgress<Object>
        {
            private SendCommissioningProfile owner;
            private IProgress<Object> mProgressListener;
            internal SendCommissioningProfileRequestor(SendCommissioningProfile owner, IProgress<Object> progressListener)
            {
                this.owner = owner;
                mProgressListener = progressListener;
            }

            public void onFailure(int requestId, Error error)
            {
                // The lock keeps this write from interleaving with onSuccess, which also writes
                // under the owner's monitor.
                lock (owner.monitor)
                {
                    owner.mError = error;
                    System.Threading.Monitor.Pulse(owner.monitor);
                }
            }

            public void Report(object message)
            {
                // Forwards progress to the caller's listener as received.
                mProgressListener.Report(message);
            }

            public void onSuccess(int requestId, Object response)
            {
                lock (owner.monitor)
                {
                    owner.mResponse = response;
                    System.Threading.Monitor.Pulse(owner.monitor);
                }
            }
        }
    }
}
