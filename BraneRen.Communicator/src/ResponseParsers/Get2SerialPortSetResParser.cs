/*
 * Builds SerialPortSettings by handing the whole byte array result to its constructor. Any other
 * result type, or null, returns null with an Error whose Data holds an exception naming this
 * parser.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    class Get2SerialPortSetResParser : IResponseParser<SerialPortSettings>
    {
        public SerialPortSettings parseResponse(object result, out Error error)
        {
            if (result is byte[])
            {
                error = null;
                return new SerialPortSettings((byte[])result);
            }
            error = new Error();
            error.Data = new Exception("Error in Get2SerialPortSetResParser Response");
            return null;
        }
    }
}
