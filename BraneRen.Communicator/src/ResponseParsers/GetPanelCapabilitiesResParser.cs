/*
 * Passes a PanelCapabilities result through unchanged, as the same reference. Any other result
 * type, or null, returns null and an Error holding an exception that names this parser.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System;

namespace BraneRen.Communicator.ResponseParsers
{
    public class GetPanelCapabilitiesResParser:IResponseParser<PanelCapabilities>
    {
        public PanelCapabilities parseResponse(object result , out Error error)
        {
            if (result is PanelCapabilities)
            {
                error = null;
                return result as PanelCapabilities;
            }
            error = new Error();
            error.Data = new Exception("Error in GetPanelCapabilitiesResParser Response");
            return null;
        }
    }
}
