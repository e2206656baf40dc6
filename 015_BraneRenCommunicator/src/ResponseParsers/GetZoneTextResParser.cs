using DeviceCommunicator.Response;
using WelnoTec.Model;
using Zenrerio.Hydra.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    /// <summary>
    /// Only a byte[] result is accepted; the bytes go to ZoneText as they are.
    /// </summary>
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
