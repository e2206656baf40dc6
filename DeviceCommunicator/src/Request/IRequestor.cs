/*
 * Caller callbacks for a command: progress updates plus success or failure, each tied to a request
 * id.
 */
using Zenrerio.Hydra.ExceptionHandling;
using System;

namespace DeviceCommunicator.Request
{

    public interface IRequestor<T> : IProgress<object>
    {
        void onSuccess(int requestId, T response);
        void onFailure(int requestId, Error error);
    }
}
