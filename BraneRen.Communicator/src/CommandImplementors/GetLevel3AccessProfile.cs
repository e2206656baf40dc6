/*
 * Runs a level-3 access profile request through a CommissioningAgent and turns its result into a
 * return value. executeCommand creates a nested requestor whose callbacks write the response or
 * error into the shared mResponse and mError fields and pulse the monitor; executeCommand then
 * waits on that monitor for up to two seconds. CancelCommand cancels the agent, records a
 * USER_CANCELLED error and pulses the same monitor to end the wait early.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using BraneRen.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BraneRen.Communicator.CommandImplementors
{
    public class GetLevel3AccessProfile : ICommandImplementor
    {
        public static readonly string LEVEL3_ACCESS_COMMISSIONING_PROFILE = "BraneRen.CommandImplementor.LEVEL3_ACCESS_COMMISSIONING_PROFILE";
        private Level3AccessProfileRequestor mRequestor;
        private readonly Object monitor = new Object();
        private Object mResponse;
        private Error mError;
        CommissioningAgent commissioningAgent;

        public object executeCommand(IProgress<Object> progressListener, Dictionary<string, Object> payload, out Error error)
        {
            this.mRequestor = new Level3AccessProfileRequestor(this, progressListener);
            commissioningAgent = new CommissioningAgent(this.mRequestor, payload);
            // executeAction returns a value and an error directly, and the requestor callbacks may
            // overwrite both before the wait ends.
            mResponse = commissioningAgent.executeAction(out mError);


            lock (monitor)
            {
                // Monitor.Wait releases the lock and returns on a pulse or after 2000 ms. A pulse
                // sent before this point is not remembered, so a callback that fired during
                // executeAction leaves the full timeout to run. The return value is not checked,
                // so the method returns whatever the fields hold at that moment.
                Monitor.Wait(monitor, 2000);
            }


            error = mError;
            return mResponse;
        }

        public void CancelCommand()
        {
            if (commissioningAgent != null)
            {
                
                    commissioningAgent.CancelCurrentCommand();
                    // Clearing the reference makes a second CancelCommand skip the agent call.
                    commissioningAgent = null;
                
            }
           
            // The lock is taken here because Pulse requires holding it, or it throws
            // SynchronizationLockException.
            lock (monitor)
            {
                this.mError = new Error();
                this.mError.ErrorCode = ErrorCode.USER_CANCELLED;
                this.mError.Data = new Exception("User cancelled this command!");
            

                Monitor.Pulse(monitor);
            }
        }

        

        internal class Level3AccessProfileRequestor : IRequestor<Object>, IProgress<Object>
        {
            private GetLevel3AccessProfile owner;
            private IProgress<Object> mProgressListener;

            internal Level3AccessProfileRequestor(GetLevel3AccessProfile owner, IProgress<Object> progressListener)
            {
                this.owner = owner;
                this.mProgressListener = progressListener;
            }



           public  void onFailure(int requestId, Error error)
            {
              
                lock(owner.monitor)
                {
                    owner.mError = error;

                    Monitor.Pulse(owner.monitor);
                }
            }

            public void Report(object message)
            {
                mProgressListener.Report(message);
            }

            public void onSuccess(int requestId, Object response)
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
