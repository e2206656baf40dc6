/*
 * Parses a device reply into a log-entry header and, for the mimic-refresh command, a list of
 * EventDetails records. Parsing starts after a four-byte prefix named CRC and branches on the
 * command code passed in. A code matching neither case leaves the entry empty. The JSON payload is
 * the serialized object, while getBinaryPayload returns a fresh zero-filled 100-byte array.
 */
using WelnoTec.Utils;
using System;
using System.Collections.Generic;
using System.Text;

using DeviceCommunicator.Utils;
using SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelnoTec.Model
{
    public class EventLogEntry
    {
        private const int CRC = 4;

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        public int LogEntryNo { get; private set; }
        public int NoOfEntries { get; private set; }
        /// <summary>
        /// As a public field, EventDetails is included by JSON serialization, as are the counts,
        /// whose getters are public.
        /// </summary>
        public List<EventDetails> EventDetails = new List<EventDetails>();
        public EventLogEntry(byte[] byteData, int command=0)
        {

            int i = CRC;
           
            switch(command)
            {
                case (byte)FireCommand.REQ_MIMIC_REFRESH_UPDATE_BY_LOG_INFO_SET_SINGLE_CARD: //MF1
                    // C# evaluates the arguments left to right, so bytes 4 and 5 go to
                    // CombineLSBandMSB in that order and byte 6 then gives the record count.
                    LogEntryNo = Utilities.CombineLSBandMSB(byteData[i++], byteData[i++]);
                    NoOfEntries = Convert.ToInt32(byteData[i++]);

                    // Records are 14 bytes wide and EventDetails advances j through ref. With
                    // NoOfEntries 3 the bound is 42, so records start at offsets 7, 21 and 35, and
                    // j reaches 49 and stops.
                    for (int j = i; j < (NoOfEntries * 14); )
                    {
                        // A first byte of 253 marks a record that is skipped whole instead of
                        // parsed.
                        if(byteData[j] != 253)
                        {
                            EventDetails.Add(new EventDetails(byteData, ref j));
                        }
                        else
                        {
                            // Skipping by the fixed record width keeps j aligned with the start of
                            // the next record.
                            j += 14;
                        }
                    }                    
                    break;

                // The record number goes to LogEntryNo; the entry has no place for the category
                // and version text, which are read into locals.
                case (byte)FireCommand.REQ_SEARCH_FROM_RECORD_NUMBER: //REQ _SEARCH_FROM_RECORD_NUMBER
                    // Here the record number is a single byte at offset 4, unlike the two-byte
                    // form in the mimic case.
                    LogEntryNo = Convert.ToInt32(byteData[i++]);
                    EventCategory eventCategory = (EventCategory)Convert.ToInt32(byteData[i++]);
                    int nLength = Convert.ToInt32(byteData[i++]);
                    // The version text is nLength bytes of UTF-8 starting right after the length
                    // byte, at offset 7.
                    string strActualSoftwareVersion = Encoding.UTF8.GetString(byteData, i, nLength);
                    break;

            }
        }

        /// <summary>
        /// SQLite-net needs a parameterless constructor to build the objects it reads back.
        /// </summary>
        public EventLogEntry() { }


        /// <summary>
        /// Get the JSON String of the EventLogEntry Model.
        /// </summary>
        /// <returns></returns>
        private string GetJsonString()
        {
            string strRequest = string.Empty;
            strRequest = JsonConvert.SerializeObject(this);
            return strRequest;
        }

        public byte[] getBinaryPayload()
        {
            byte[] data = new byte[100];
            return data;
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }

    }
}
