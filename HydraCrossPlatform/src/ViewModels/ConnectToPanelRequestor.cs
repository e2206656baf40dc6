/*
 * Implements the request callbacks for connecting to a panel; failure, success and progress
 * reports are all accepted and currently ignored.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace HydraCrossPlatform.ViewModels
{
    class ConnectToPanelRequestor:IRequestor<object>
    {
        public void onFailure(int requestId, Error error)
        {
            
        }

        public void onSuccess(int requestId, object response)
        {
            
        }

        public void Report(object value)
        {

        }
    }
}
