/*
 * Builds CurrentDateTime by passing the entire byte array result to its constructor. A non-array
 * or null result returns null with an Error whose Data is an exception naming this parser.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetCurrentDateTimeResParser : IResponseParser<CurrentDateTime>
    {
        public CurrentDateTime parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new CurrentDateTime((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetCurrentDateTimeResParser Response");
            return null;
        }
    }
}
