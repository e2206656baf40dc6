/*
 * Gives command implementors one hand-off point. A requester writes a response or an error into
 * the owner's public fields while holding the owner's monitor, then pulses it. A waiting
 * executeCommand reads those fields afterwards. CancelCommand uses the same lock and pulse to
 * record a user-cancel error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors
{
    public abstract class CommandImplementorBase<T> : ICommandImplementor
    {
        /// <summary>
        /// This field is public because CommandRequestorBase locks it and writes mError and
        /// mResponse from outside the class.
        /// </summary>
        public readonly object monitor = new object();
        public Error mError;
        public object mResponse;
        protected IRequestor<T> mRequestor;
        protected IConnectedDevice mConnectedDevice;

        public abstract object executeCommand(IProgress<object> progressListener, Dictionary<String, Object> payload, out Error error);

        /// <summary>
        /// The cancel error is set and the pulse sent under the monitor, which is taken if the
        /// calling thread doesn't already hold it.
        /// </summary>
        public virtual void CancelCommand()
        {
            lock (monitor)
            {
                // The cancel error replaces any error already stored, including one written by
                // onFailure.
                mError = new Error();
                mError.ErrorCode = ErrorCode.ECC_USER_CANCELLED_CMD;
                mError.Data = new Exception("User cancelled this command!");
                Monitor.Pulse(monitor);
            }
        }
    }

    /// <summary>
    /// Forwards request callbacks into its owner's fields and passes progress on to the listener;
    /// requestId is not used.
    /// </summary>
    internal class CommandRequestorBase<T> : IRequestor<T>, IProgress<object>
    {
        protected CommandImplementorBase<T> owner;
        protected IProgress<object> mProgressListener;

        public CommandRequestorBase(CommandImplementorBase<T> owner, IProgress<object> progressListener)
        {
            this.owner = owner;
            mProgressListener = progressListener;
        }

        public virtual void onFailure(int requestId, Error error)
        {
            lock (owner.monitor)
            {
                owner.mError = error;
                // Pulse wakes one thread waiting on the monitor; if no thread is waiting, the
                // pulse is lost.
                Monitor.Pulse(owner.monitor);
            }
        }

        public virtual void onSuccess(int requestId, T response)
        {
            lock (owner.monitor)
            {
                owner.mResponse = response;
                Monitor.Pulse(owner.monitor);
            }
        }

        public virtual void Report(object value)
        {
            // A null listener passed to the constructor makes this throw NullReferenceException.
            mProgressListener.Report(value);
        }
    }
}
