/*
 * Runs the commissioning action through a PlutoCommissioningProfileAgent, which receives the whole
 * payload. It returns what the agent returned, unless a requester callback replaces it within a
 * 2000 ms wait. The nested requester writes mResponse or mError under monitor and pulses it, which
 * ends the wait early. CancelCommand cancels the agent, drops it and then pulses the monitor.
 * Cancelling stores no error of its own, so the returned error is whatever executeAction or a
 * callback left.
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
    public class PlutoCommissioningProfile : ICommandImplementor
    {
        public static readonly string SET_DATETIME = "Pluto.Communicator.CommandImplementor.SET_DATE_TIME";
        public static readonly string SEND_GET_COMMISSIONING_PROFILE = "Pluto.Communicator.CommandImplementor.SEND_COMMISSIONING_PROFILE";
        public static readonly string INITIATE_COMMISSIONING_PROFILE = "Pluto.Communicator.CommandImplementor.INITIATE_COMMISSIONING_PROFILE";
        public static readonly string PANEL_MODEL = "Pluto.Communicator.CommandImplementor.PANEL_MODEL";
        public static readonly string PANEL_MODEL_BYTES = "Pluto.Communicator.CommandImplementor.PANEL_MODEL_BYTES";
        public static readonly string PROFILE_ACTION = "Pluto.Communicator.CommandImplementor.ProfileAction";
        private readonly object monitor = new object();
        private object mResponse;
        private Error mError;
        private PlutoSetCurrentDateTimeRequestor mRequestor;
        private PlutoCommissioningProfileAgent plutocomagent = null;

        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {

            mRequestor = new PlutoSetCurrentDateTimeRequestor(this, progressListener);
            // The payload goes to the agent unchanged; this class reads no key from it.
            plutocomagent = new PlutoCommissioningProfileAgent(mRequestor, payload);
            // The response and error from executeAction are stored first, and they stay as the
            // result unless a callback overwrites them before the wait ends.
            mResponse = plutocomagent.executeAction(out mError);
            Monitor.Enter(monitor);
            // Wait returns on a pulse or after 2000 ms; a pulse that arrives before this point is
            // not remembered, so the full 2000 ms then elapses.
            Monitor.Wait(monitor, 2000);
            Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

        public void CancelCommand()
        {
            // A second cancel, or a cancel before executeCommand, finds the field null and only
            // pulses.
            if (plutocomagent != null)
            {
                plutocomagent.CancelCurrentCommand();
                // Clearing the field means each agent is cancelled at most once.
                plutocomagent = null;
            }
            // The pulse is sent under the monitor, which is taken if the calling thread doesn't
            // already hold it.
            lock (monitor)
            {
                Monitor.Pulse(monitor);
            }
        }

        /// <summary>
        /// Sends agent callbacks into the owning PlutoCommissioningProfile under its monitor and
        /// forwards progress; requestId is ignored.
        /// </summary>
        internal class PlutoSetCurrentDateTimeRequestor : IRequestor<object>, IProgress<object>
        {
            private PlutoCommissioningProfile owner;
            private IProgress<object> mProgressListener;

            internal PlutoSetCurrentDateTimeRequestor(PlutoCommissioningProfile owner, IProgress<object> progressListener)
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
