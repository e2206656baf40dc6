using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    /// <summary>
    /// The event log entry class
    /// </summary>
    public class EventLogEntry
    {
        private const int CRC = 4;

        /// <summary>
        /// Identifier for the Event
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Refers to the log entry number
        /// </summary>
        public int LogEntryNo { get; private set; }

        /// <summary>
        /// Refers to the number of entries in the event log
        /// </summary>
        public int NoOfEntries { get; private set; }

        /// <summary>
        /// Refers to the event details list
        /// </summary>
        public List<EventDetails> EventDetails { get; set; } = new List<EventDetails>();

        /// <summary>
        /// Parameterised Constructor
        /// </summary>
        /// <param name="byteData"></param>
        /// <param name="command"></param>
        public EventLogEntry(byte[] byteData, int command = 0)
        {
            // Parsing begins after the first four bytes, which precede the reply data.
            int i = CRC;
            switch (command)
            {
                //Event Log Command
                case 113:
                    {
                        // The entry number is two bytes, least significant first, followed by a
                        // one-byte count of entries.
                        LogEntryNo = Utilities.CombineLSBandMSB(byteData[i++], byteData[i++]);
                        NoOfEntries = Convert.ToInt32(byteData[i++]);
                        int idx = i;
                        // The loop stops once idx reaches NoOfEntries * 14 or fewer than 14 bytes
                        // remain, so a short buffer never reads past its end.
                        while (idx < NoOfEntries * 14 && idx + 14 <= byteData.Length)
                        {
                            // A record whose first byte is 0xFD is skipped whole. Every other
                            // record is parsed, and the EventDetails constructor advances idx by
                            // 14, so each pass always makes progress.
                            if (byteData[idx] != 0xFD)
                            {
                                EventDetails.Add(new EventDetails(byteData, ref idx));
                            }
                            else
                            {
                                idx += 14;
                            }
                        }
                        break;
                    }

                    //Configuration Summary
                case 115:
                    {
                        // These two bytes are read only to step past them; their values are
                        // discarded.
                        Convert.ToInt32(byteData[i++]);
                        Convert.ToInt32(byteData[i++]);
                        // The declared length is clamped to the bytes actually left in the buffer,
                        // so GetString cannot run past the end of the array.
                        int bytecontRead = Math.Min(Convert.ToInt32(byteData[i++]), byteData.Length - i);
                        Encoding.UTF8.GetString(byteData, i, bytecontRead);
                    }
                    // For any command other than 113 or 115, nothing is parsed and the entry stays
                    // empty.
                    break;
            }
        }

        /// <summary>
        /// The parameterless constructor
        /// </summary>
        public EventLogEntry()
        {
        }

        #region Methods
        /// <summary>
        /// Gets the json representation of the class.
        /// </summary>
        /// <returns>Json representation of the class.</returns>
        private string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
        #endregion Methods

        #region Interface Implementation
        public byte[] getBinaryPayload()
        {
            return new byte[100];
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }
        #endregion
    }
}
