/*
 * Receives a commissioning profile from a panel by handing the whole payload to a
 * CommissioningAgent and returning what its executeAction call produces. executeCommand builds a
 * nested requester bound to this instance and the caller's progress listener, then creates the
 * agent with that requester. The result comes back as the return value of executeAction, and the
 * error comes back through its out parameter. The requester's callbacks can also set mResponse or
 * mError under the monitor lock. CancelCommand stops the current agent and clears the reference to
 * it.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace BraneRen.Communicator.CommandImplementors
{
    /// <summary>
    /// Receive master panel configuration.
    /// </summary>
    public class ReceiveCommissioningProfile : ICommandImplementor
    {
        private ReceiveCommissioningProfileRequestor mRequestor;
        private Object mResponse;
        private Error mError;
        private CommissioningAgent commissioningAgent;
        /// <summary>
        /// This is the command identifier string, not a payload key.
        /// </summary>
        public static readonly String RECEIVE_COMMISSIONING_PROFILE = "BraneRen.CommandImplementor.RECEIVE_COMMISSIONING_PROFILE";

        /// <summary>
        /// Access Code key value pair
        /// </summary>
        public static readonly String LEVEL3ACCESS_CODE = "BraneRen.CommandImplementor.LEVEL3ACCESS_CODE";

        /// <summary>
        /// Same string as SendCommissioningProfile.PROFILE_ACTION, so either constant finds the
        /// same payload entry.
        /// </summary>
        public static readonly String PROFILE_ACTION = "BraneRen.CommandImplementor.ProfileAction";
        private object monitor = new object();

        /// <summary>
        /// Delegate to process specified command.
        /// </summary>
        /// <param name="progressListener">callback.</param>
        /// <param name="payload">payload.</param>
        /// <param name="error">error while executing command.</param>
        /// <returns>returns Object(i.e., result object.)</returns>
        public Object executeCommand(IProgress<Object> progressListener, Dictionary<String, Object> payload, out Error error)
        {
            Object deviceObject = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObject);
            IConnectedDevice connectedDevice = deviceObject as IConnectedDevice;
            mRequestor = new ReceiveCommissioningProfileRequestor(this, progressListener);
            // The agent receives the full payload, not only the extracted device, so every key the
            // caller added reaches it.
            commissioningAgent = new CommissioningAgent(mRequestor, payload);
            // Because the out parameter targets mError, the value executeAction gives back
            // replaces any error stored earlier by onFailure or a previous run.
            Object reusltObject = commissioningAgent.executeAction(out mError);
            mResponse = reusltObject;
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
                // Clearing the field makes a second CancelCommand call, or one made before any
                // execution, skip the agent call.
                commissioningAgent = null;
            }

            // Monitor.Pulse throws SynchronizationLockException unless the calling thread holds
            // the lock, so the pulse happens only when this thread has already entered the
            // monitor.
            if (System.Threading.Monitor.IsEntered(monitor))
            {
                System.Threading.Monitor.Pulse(monitor);
            }
        }

        /// <summary>
        /// Receiving commissioned profile requester.
        /// </summary>
        class ReceiveCommissioningProfileRequestor : IRequestor<Object>, IProgress<Object>
        {
            private ReceiveCommissioningProfile owner;

            private IProgress<Object> mProgressListener;
            /// <summary>
            /// Keeps the owner so that the callbacks can write its private fields and use its
            /// monitor.
            /// </summary>
            internal ReceiveCommissioningProfileRequestor(ReceiveCommissioningProfile owner, IProgress<Object> progressListener)
            {
                this.owner = owner;
                mProgressListener = progressListener;
            }

            public void onFailure(int requestId, Error error)
            {
                lock (owner.monitor)
                {
                    owner.mError = error;
                    System.Threading.Monitor.Pulse(owner.monitor);
                }
            }

            public void Report(object message)
            {
                // Passes progress through to the caller's listener unchanged.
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
