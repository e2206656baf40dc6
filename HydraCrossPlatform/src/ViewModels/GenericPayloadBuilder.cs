/*
 * Exposes a caller-supplied filter dictionary as a request payload; only the dictionary form
 * works, while binary and JSON forms throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace HydraCrossPlatform.ViewModels
{
    class GenericPayloadBuilder:IPayloadBuilder
    {
        private Dictionary<String, object> filters;

        public GenericPayloadBuilder(Dictionary<String,object> filters)
        {
            // The dictionary is kept by reference, so later changes by the caller show up in what
            // getPayload returns.
            this.filters = filters;
        }

        

        public byte[] getBinaryPayload()
        {
            throw new NotImplementedException();
        }

        public string getJsonPayload()
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, object> getPayload()
        {
            return filters;
        }
    }
}
