/*
 * Wraps a byte array result in a new Notes object and reports no error. Any other type or null
 * returns null and an Error carrying an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class GetNotesResParser : IResponseParser<Notes>
    {
        public Notes parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new Notes((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error inGetNotesResParser Response");
            return null;
        }
    }
}
