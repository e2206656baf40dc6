/*
 * Builds OutputPointDetails from the entire byte array result, with the constructor doing all
 * decoding. Any other type or null returns null with an Error whose Data holds an exception naming
 * this parser.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetOutputPointDetailsResParser : IResponseParser<OutputPointDetails>
    {
        public OutputPointDetails parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new OutputPointDetails((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetOutputPointDetailsResParser Response");
            return null;
        }
    }
}
