/*
 * Builds a PlutoLicenseSetting, with the flag true, from a List<byte[]> reply, the same way as the
 * license setting parser. Any other type, including null, gives null and an Error whose Data holds
 * an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers
{
    public class PlutoGetSerialSoftwareResParser : IResponseParser<PlutoLicenseSetting>
    {
        public PlutoLicenseSetting parseResponse(object result, out Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
        {
            if (result is List<byte[]>)
            {
                error = null;
                return new PlutoLicenseSetting((List<byte[]>)result, true);
            }
            error = new Honeywell.EVVOTRO.Tools.ExceptionHandling.Error();
            error.Data = new Exception("Error in GetLicenseSettingResParser Response");
            return null;
        }
    }
}
