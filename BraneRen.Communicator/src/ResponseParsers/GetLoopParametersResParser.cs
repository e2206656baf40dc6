/*
 * Builds LoopParameter from a byte array result, with all decoding in the model constructor. Any
 * other type or null returns null and an Error holding an exception with this parser's name.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetLoopParametersResParser : IResponseParser<LoopParameter>
    {
        public LoopParameter parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new LoopParameter((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetLoopParametersResParser Response");
            return null;
        }
    }
}
