/*
 * Expects the result as a List<byte[]> and hands it, along with the flag true, to the
 * LicenseSetting constructor. A single byte array or any other type fails, returning null and an
 * Error.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace BraneRen.Communicator.ResponseParsers
{
    public class GetLicenseSettingResParser : IResponseParser<LicenseSetting>
    {
        public LicenseSetting parseResponse(object result, out Error error)
        {
            if (result is List<byte[]>)
            {
                error = null;
                return new LicenseSetting((List<byte[]>)result, true);
            }
            error = new Error();
            error.Data = new Exception("Error in GetLicenseSettingResParser Response");
            return null;
        }
    }
}
