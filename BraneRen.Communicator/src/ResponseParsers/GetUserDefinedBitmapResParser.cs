/*
 * Wraps a byte array result in a new UserDefinedBitmap, with the model constructor doing all
 * decoding. Any other type or null returns null and an Error holding an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
     class GetUserDefinedBitmapResParser : IResponseParser<UserDefinedBitmap>
    {
        public UserDefinedBitmap parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new UserDefinedBitmap((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in GetUserDefinedBitmapResParser Response");
            return null;
        }
    }
}
