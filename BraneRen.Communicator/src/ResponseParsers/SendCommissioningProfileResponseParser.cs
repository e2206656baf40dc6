/*
 * Returns the command result unchanged as an object and never sets an error, so every execution
 * that reaches this parser counts as a success.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace BraneRen.Communicator.ResponseParsers
{
    public class SendCommissioningProfileResponseParser : IResponseParser<Object>
    {
        public Object parseResponse(Object result ,out Error error)
        {
            error = null;
            return result;
        }
    }
}
