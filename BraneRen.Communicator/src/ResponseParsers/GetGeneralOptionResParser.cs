/*
 * Passes a CommissioningProfile result through unchanged, with no copy or check of its contents.
 * Any other type or null returns null together with an Error holding an exception that names this
 * parser.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    public class GetGeneralOptionResParser : IResponseParser<CommissioningProfile>
    {
        public CommissioningProfile parseResponse(object result, out Error error)
        {
            if (result is CommissioningProfile)
            {
                error = null;
                return result as CommissioningProfile;
            }
            error = new Error();
            error.Data = new Exception("Error in GetGeneralOptionResParser Response");
            return null;
        }
    }
}
