/*
 * Builds RemotePanelData by passing the whole byte array result to its constructor. Any other type
 * or null yields null together with an Error whose Data is an exception naming this parser.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetRemotePanelDataResParser : IResponseParser<RemotePanelData>
    {
        public RemotePanelData parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new RemotePanelData((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetRemotePanelDataResParser Response");
            return null;
        }
    }
}
