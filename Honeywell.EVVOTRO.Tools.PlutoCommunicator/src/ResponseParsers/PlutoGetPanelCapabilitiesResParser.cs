/*
 * Accepts three reply shapes, checked in order: a ready PlutoPanelCapabilities, a raw byte[], or a
 * List<byte[]> of which only the first element is used. Anything else gives null and an Error.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers
{
    public class PlutoGetPanelCapabilitiesResParser : IResponseParser<PlutoPanelCapabilities>
    {
        public PlutoPanelCapabilities parseResponse(object result, out Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
        {

            if (result is PlutoPanelCapabilities)
            {
                error = null;
                return result as PlutoPanelCapabilities;
            }
            if (result is byte[])
            {
                error = null;
                return new PlutoPanelCapabilities((byte[])result);
            }
            // An empty list makes the [0] index throw ArgumentOutOfRangeException rather than
            // return an Error.
            if (result is List<byte[]>)
            {
                error = null;
                return new PlutoPanelCapabilities(((List<byte[]>)result)[0]);
            }
            error = new Honeywell.EVVOTRO.Tools.ExceptionHandling.Error();
            error.Data = new Exception("Error in GetPanelCapabilitiesResParser Response");
            return null;
        }
    }
}
