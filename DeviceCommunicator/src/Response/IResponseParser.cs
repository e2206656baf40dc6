/*
 * Turns an untyped result into T and reports failure through an Error out parameter.
 */
using Zenrerio.Hydra.ExceptionHandling;

namespace DeviceCommunicator.Response
{
    public interface IResponseParser<T>
    {
        T parseResponse(object result, out Error error);
    }
}
