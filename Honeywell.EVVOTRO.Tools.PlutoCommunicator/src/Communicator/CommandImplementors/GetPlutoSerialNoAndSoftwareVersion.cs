/*
 * Requests the serial number and software version through a PlutoGetSerialSoftwareAgent and
 * returns the response or error that the requester callbacks stored. executeCommand takes the
 * device from the payload, builds a nested requester tied to this instance, and starts the agent.
 * The requester's callbacks write mResponse or mError under monitor and pulse it. CancelCommand
 * sets a user-cancel error when none is present, pulses, and then cancels the agent.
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
    public class GetPlutoSerialNoAndSoftwareVersion : ICommandImplementor
    {
        public static readonly string GET_SERIAL_SOFTWARE_PROFILE = "Pluto.Communicator.CommandImplementor.GET_SERIAL_SOFTWARE_PROFILE";
        private GetSerialSoftwareProfileRequester mRequestor;
        private readonly object monitor = new object();
        private object mResponse;
        private Error mError;

        private PlutoGetSerialSoftwareAgent mSerialSoftwareAgent;
        public object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            Object deviceObj = null;

            // A missing DEVICE entry, or a value that is not an IConnectedDevice, hands the agent
            // a null device.
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObj);
            IConnectedDevice connectedDevice = deviceObj as IConnectedDevice;

            // The requester refers back to this instance so that its callbacks can set mResponse
            // and mError.
            mRequestor = new GetSerialSoftwareProfileRequester(this, progressListener);

            mSerialSoftwareAgent = new PlutoGetSerialSoftwareAgent(mRequestor, connectedDevice);
            mSerialSoftwareAgent.GetSerialSoftwareVersionProfile();

            // Entering and leaving the monitor blocks only while a callback or CancelCommand is
            // holding it; error and response are read after that.
            Monitor.Enter(monitor);
            Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

        public void CancelCommand()
        {
            lock (monitor)
            {
                // An error already stored by onFailure stays; the cancel error is written only
                // when mError is null.
                if (mError == null)
                {
                    mError = new Error();
                    mError.Data = new Exception("User cancelled operation");
                    mError.ErrorCode = ErrorCode.ECC_USER_CANCELLED_CMD;
                }
                Monitor.Pulse(monitor);

            }
            // The agent is null before executeCommand runs; it is asked to cancel outside the
            // lock.
            if(mSerialSoftwareAgent != null)
            {
                mSerialSoftwareAgent.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// Passes agent callbacks into the owning GetPlutoSerialNoAndSoftwareVersion under its
        /// monitor and forwards progress; requestId is not used.
        /// </summary>
        private class GetSerialSoftwareProfileRequester : IRequestor<object>, IProgress<object>
        {
            private GetPlutoSerialNoAndSoftwareVersion owner;
            private IProgress<object> mProgressListener;

            internal GetSerialSoftwareProfileRequester(GetPlutoSerialNoAndSoftwareVersion owner, IProgress<object> progressListener)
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
