/*
 * Accepts a boxed bool result and returns it unchanged. Any other result sets an Error and returns
 * false, so callers must check error, not the return value, to tell a false result from a failed
 * parse.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace BraneRen.Communicator.ResponseParsers
{
    public class GetAccessCodeResParser : IResponseParser<bool>
    {
        public bool parseResponse(object result, out Error error)
        {
            if (result is bool)
            {
                error = null;
                return (bool)result;
            }
            else
            {

                error = new Error();
                error.Data = new Exception("Error in GetAccessCodeResParser Response");
                return false;
            }
        }
    }
}
