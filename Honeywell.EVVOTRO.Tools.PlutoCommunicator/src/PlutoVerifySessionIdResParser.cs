/*
 * Accepts a reply only when it is a List<byte[]> and wraps it in a VerifySessionIdModel built with
 * the flag true. Any other type, including null, gives null together with an Error whose Data
 * holds an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;

public class PlutoVerifySessionIdResParser : IResponseParser<VerifySessionIdModel>
{
    public VerifySessionIdModel parseResponse(object result, out Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
    {
        if (result is List<byte[]>)
        {
            error = null;
            return new VerifySessionIdModel((List<byte[]>)result, true);
        }
        error = new Honeywell.EVVOTRO.Tools.ExceptionHandling.Error();
        error.Data = new Exception("Error in PlutoVerifySessionIdResParser Response");
        return null;
    }
}
