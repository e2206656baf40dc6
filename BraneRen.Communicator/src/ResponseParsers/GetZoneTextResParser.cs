/*
 * Builds ZoneText from the whole byte array result, with its constructor doing all decoding. Any
 * other type or null returns null together with an Error carrying an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetZoneTextResParser : IResponseParser<ZoneText>
    {
        public ZoneText parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new ZoneText((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetZoneTextResParser Response");
            return null;
        }
    }
}
