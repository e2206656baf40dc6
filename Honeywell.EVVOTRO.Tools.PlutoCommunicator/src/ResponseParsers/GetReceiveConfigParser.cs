/*
 * Returns the reply as a PanelModel when it already is one, unchanged. Any other type, including
 * null, gives null and an Error whose Data holds an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using System;

using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers
{
    public class GetReceiveConfigParser : IResponseParser<PanelModel>
    {
        public PanelModel parseResponse(object result, out Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
        {

            if (result is PanelModel)
            {
                error = null;
                return (PanelModel)result;
            }
            error = new Honeywell.EVVOTRO.Tools.ExceptionHandling.Error();
            error.Data = new Exception("Error in GetReceiveConfigParser Response");
            return null;
        }
    }
}
