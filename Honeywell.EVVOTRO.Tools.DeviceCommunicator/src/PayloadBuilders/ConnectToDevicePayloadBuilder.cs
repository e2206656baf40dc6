/*
 * Supplies the payload for a connect request as a dictionary copied from the caller's filters at
 * construction. Only getPayload works; the binary and JSON forms throw NotImplementedException.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.PayloadBuilders
{
    public class ConnectToDevicePayloadBuilder : IPayloadBuilder
    {
        public static readonly string COM_PORT = "BraneRen.Serial.PayloadBuilder.ConnectToDevicePayloadBuilder.COM_PORT";

        private Dictionary<string, object> mFilters;

        public ConnectToDevicePayloadBuilder(Dictionary<string, object> filters)
        {
            // Copying into a new dictionary keeps later changes to the caller's dictionary out of
            // the payload. A null filters argument gives an empty payload.
            mFilters = new Dictionary<string, object>();
            if(filters != null)
            {
                foreach (KeyValuePair<string, object> entry in filters)
                {
                    mFilters.Add(entry.Key, entry.Value);
                }
            }
            
        }

        public byte[] getBinaryPayload()
        {
            throw new NotImplementedException();
        }

        public string getJsonPayload()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit interface member, so it can only be called through IPayloadBuilder. It returns
        /// the stored dictionary itself, so a caller's edits persist.
        /// </summary>
        Dictionary<string, object> IPayloadBuilder.getPayload()
        {
            return mFilters;
        }
    }
}
