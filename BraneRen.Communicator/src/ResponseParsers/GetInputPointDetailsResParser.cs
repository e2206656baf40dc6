/*
 * Builds InputPointDetails from the whole byte array result, with the constructor doing all
 * decoding. Any other type or null returns null and an Error carrying an exception with this
 * parser's name.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetInputPointDetailsResParser : IResponseParser<InputPointDetails>
    {
        public InputPointDetails parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new InputPointDetails((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetInputPointDetailsResParser Response");
            return null;
        }
    }
}
