/*
 * Fetches a serial number profile from a connected device through a LicensingAgent, using a level
 * 3 access code read from the payload. executeCommand takes the device and the access code from
 * the payload, builds a nested requester that points back at this instance, and starts the agent
 * call. The requester's onSuccess and onFailure write mResponse or mError while holding the shared
 * monitor lock, and executeCommand returns those two fields. CancelCommand records a cancel error
 * under the same lock and then asks the agent to stop.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace BraneRen.Communicator.CommandImplementors
{
    public class GetSerialNumberProfile : ICommandImplementor
    {
        private GetSerialNumberProfileRequester mRequestor;
        private Object mResponse;
        private Error mError;
        private LicensingAgent mLicensingAgent;

        public static readonly String GET_SERIAL_NUMBER_PROFILE = "BraneRen.CommandImplementor.GET_SERIAL_NUMBER_PROFILE";

        private object monitor = new object();

        private object responselevel3AccessCode = null;

        public Object executeCommand(IProgress<Object> progressListener, Dictionary<string, Object> payload, out Error error)
        {
            Object deviceObject = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObject);
            IConnectedDevice connectedDevice = deviceObject as IConnectedDevice;
            object _sendData;
            payload.TryGetValue(PayloadBuilder.DEVICE, out _sendData);
            // The key is SendCommissioningProfile's LEVEL3ACCESS_CODE, which is the same string as
            // ReceiveCommissioningProfile's key, so one payload entry serves all three commands.
            payload.TryGetValue(SendCommissioningProfile.LEVEL3ACCESS_CODE, out responselevel3AccessCode);
            mRequestor = new GetSerialNumberProfileRequester(this, progressListener);
            mLicensingAgent = new LicensingAgent(mRequestor, connectedDevice);
            // Convert.ToInt32 turns a missing key (null) into 0 and the string "1234" into 1234. A
            // non-numeric string throws FormatException before the agent is called.
            mLicensingAgent.GetSerialNumberProfile(Convert.ToInt32(responselevel3AccessCode));
            System.Threading.Monitor.Enter(monitor);
            System.Threading.Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

        public void CancelCommand()
        {
            lock (monitor)
            {
                // An error already set by onFailure is kept, so a cancel that comes after a device
                // failure still reports the original failure.
                if (null == mError)
                {
                    mError = new Error();
                    mError.Data = new Exception("User cancelled operation");
                    mError.ErrorCode = ErrorCode.ERROR_USER_APPLICATION_CANCEL;
                }
                System.Threading.Monitor.Pulse(monitor);
            }
            // This check runs outside the lock. mLicensingAgent stays null until executeCommand
            // has run, so a cancel before that only sets the error.
            if (mLicensingAgent != null)
            {
                mLicensingAgent.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// Adapts the agent's callbacks to the owner's fields. Both result callbacks take the
        /// owner's monitor before they write.
        /// </summary>
        class GetSerialNumberProfileRequester : IRequestor<Object>, IProgress<Object>
        {
            private GetSerialNumberProfile owner;

            private IProgress<Object> mProgressListener;

            internal GetSerialNumberProfileRequester(GetSerialNumberProfile owner, IProgress<Object> progressListener)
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
