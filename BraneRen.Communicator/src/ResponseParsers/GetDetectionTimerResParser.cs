/*
 * Wraps a byte array result in a new DetectionTimer, with the model's constructor doing all
 * decoding. Any other type or null returns null and an Error carrying an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetDetectionTimerResParser : IResponseParser<DetectionTimer>
    {
        public DetectionTimer parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new DetectionTimer((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetDetectionTimerResParser Response");
            return null;
        }
    }
}
