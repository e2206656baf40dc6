using System;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class Level3Access
    {
        /// <summary>
        /// Refers to the Level 3 password we need to updatefor the current unit
        /// </summary>
        public int Leve3AccessCode { get; set; }


        public Level3Access()
        {
            
        }

        /// <summary>
        /// The resize to zero length means this always returns an empty array.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] payLoad = new byte[100];
            int i = 0;
            
            Array.Resize(ref payLoad, i);
            return payLoad;
        }

        public byte[] getBinaryPayload()
        {
            return GetBytes();

        }
    }
}
