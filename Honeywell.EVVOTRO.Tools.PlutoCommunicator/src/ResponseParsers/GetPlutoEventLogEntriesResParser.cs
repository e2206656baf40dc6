/*
 * Passes a List<PlutoEventDetails> reply through unchanged, without copying it. Any other type,
 * null included, gives null and an Error describing the bad response.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers
{
    public class GetPlutoEventLogEntriesResParser : IResponseParser<List<PlutoEventDetails>>
    {
        public List<PlutoEventDetails> parseResponse(object result, out Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
        {

            if (result is List<PlutoEventDetails>)
            {
                error = null;
                return (List<PlutoEventDetails>)result;
            }
            error = new ExceptionHandling.Error() { Data = new Exception("Error in GetPlutoEventLogEntriesResParser Response") };
            return null;
        }
    }
}
