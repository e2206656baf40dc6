using DeviceCommunicator.Request;
using DeviceCommunicator.Response;

namespace DeviceCommunicator
{
    /*
     * A communication command: the action, how its payload is built,
     * how its response is parsed and who requested it.
     */
    public class CommunicationCommand<T> 
    {
        /// <summary>
        /// Assigned by DeviceCommunicator.command just before dispatch, so any value set earlier is
        /// overwritten; the same id is later passed to onSuccess or onFailure and to cancelCommand.
        /// </summary>
        public int requestId { get; set; }
        public string action { get; private set; }
        public IPayloadBuilder payloadBuilder { get; private set; }
        public IResponseParser<T> responseParser { get; private set; }
        public IRequestor<T> requestor { get; private set; }

        /// <summary>
        /// All four parts are stored as given with no null checks; requestor is called directly on
        /// an unknown communicator, so it must be non-null.
        /// </summary>
        public CommunicationCommand(
            string action,
            IPayloadBuilder payloadBuilder,
            IResponseParser<T> responseParser,
            IRequestor<T> requestor)
        {
            this.action = action;
            this.payloadBuilder = payloadBuilder;
            this.responseParser = responseParser;
            this.requestor = requestor;
        }

    }
}
