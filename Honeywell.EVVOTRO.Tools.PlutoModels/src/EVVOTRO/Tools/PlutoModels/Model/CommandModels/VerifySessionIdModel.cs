/*
 * Reads the panel's answer to a session-id challenge from a list of response frames and records
 * whether the session id was accepted.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels
{
    /// <summary>
    /// Verify session id authenticity
    /// </summary>
    public class VerifySessionIdModel
    {
        public bool IsEncryptionSupported { get; set; }
        /// <summary>
        /// Static, so the result is shared by all instances and keeps its value until another parse
        /// overwrites it.
        /// </summary>
        public static bool IsSessionIdAuthenticated { get; set; }

        public VerifySessionIdModel()
        {

        }

        /// <summary>
        /// Get Payload response received on sending challenge for session id recieved from panel
        /// </summary>
        /// <param name="responseList"></param>
        public VerifySessionIdModel(List<byte[]> responseList, bool isOnlySerialNumber = true)
        {
            if (isOnlySerialNumber)
            {
                foreach (var data in responseList)
                {
                    // Only frames with command byte 0x97 count. A byte of exactly 0x01 at index 4
                    // records success and any other value records failure. When several frames
                    // match, the last one wins, and when none match, the previous value stays.
                    if (data.Length > 3 && data[3] == 0x97)
                    {
                        if (data[4] == 0x01)
                        {
                            IsSessionIdAuthenticated = true;
                        }
                        else
                        {
                            IsSessionIdAuthenticated = false;
                        }
                    }
                }
            }
        }
    }
}
