/*
 * Decodes a byte array result into OutputPointDetails, the same model type that the output point
 * details parser builds. Any other result type, or null, returns null and an Error.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetTypeBSettingsResParser : IResponseParser<OutputPointDetails>
    {
        public OutputPointDetails parseResponse(object result , out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new OutputPointDetails((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetTypeBSettingsResParser Response");
            return null;
        }
    }
}
