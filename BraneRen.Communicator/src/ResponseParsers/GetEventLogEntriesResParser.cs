/*
 * Returns a Dictionary<int, EventDetails> result as the same reference, with no copy and no check
 * of its contents. Any other type or null gives an Error holding an exception and a null return.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace BraneRen.Communicator.ResponseParsers
{
    public class GetEventLogEntriesResParser : IResponseParser<Dictionary<int, EventDetails>>
    {
        public Dictionary<int, EventDetails> parseResponse(object result, out Error error)
        {
            if (result is Dictionary<int, EventDetails>)
            {
                error = null;
                return (Dictionary<int, EventDetails>)result;
            }
            error = new Error { Data = new Exception("Error in GetEventLogEntriesResParser Response") };
            return null;
        }
    }
}
