/*
 * Bundles one request: its action name, the builder that supplies its data, the parser that turns
 * a raw result into T, and the requestor that gets the outcome. All of these are fixed at
 * construction.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator
{
    public class CommunicationCommand<T>
    {
        /// <summary>
        /// Left settable because DeviceCommunicator.command overwrites it with the next sequence
        /// number before handing the command on.
        /// </summary>
        public int requestId { get; set; } 
        public string action { get; private set; }

        public IPayloadBuilder payloadBuilder { get; private set; }

        public IResponseParser<T> responseParser { get; private set; }

        public IRequestor<T> requestor { get; private set; }

        public CommunicationCommand(string action, IPayloadBuilder payloadBuilder, IResponseParser<T> responseParser, IRequestor<T> requestor)
        {
            this.action = action;
            this.payloadBuilder = payloadBuilder;
            this.responseParser = responseParser;
            this.requestor = requestor;
        }
    }
}
