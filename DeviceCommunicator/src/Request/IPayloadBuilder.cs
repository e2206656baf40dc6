using System.Collections.Generic;

namespace DeviceCommunicator.Request
{
    /*
     * The structure that presents a payroad, as the primey infromation included
     * when wanting to interact with the a physical device.
     * This intfarface defines, how this will be represented and buit, to be passed further.
     * This interface should be implemented by each represantation of the payload.
     */
    public interface IPayloadBuilder
    {
        /// <summary>
        /// Three forms of one payload; the PayloadBuilder base supports only the dictionary form
        /// and throws for the others.
        /// </summary>
        Dictionary<string, object> getPayload();
        byte[] getBinaryPayload();
        string getJsonPayload();  
    }
}
