/*
 * Decodes a raw event log byte array into StoredEvent items, each carrying a formatted timestamp
 * and a text label. Byte 6 of the array holds the record count, and records start at offset 7,
 * each 13 bytes long: day, month, two-digit year, hour, minute, second, then an event code byte,
 * with the remaining six bytes skipped. The code indexes a fixed label table that the constructor
 * fills, and codes past its end get a generated "out of range" label. A single record with an
 * impossible date or time rejects the whole response, discarding any records already decoded.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace BraneRen.Communicator.ResponseParsers
{
    public class GetEventsResponseParser : IResponseParser<List<StoredEvent>>
    {
        /// <summary>
        /// Label table indexed by event code byte. It is filled once per parser instance by the
        /// constructor and only read afterwards.
        /// </summary>
        private List<string> eventCodeTable = new List<string>();
        public GetEventsResponseParser()
        {
            IntializeEventCodeTable();
        }

        public List<StoredEvent> parseResponse(Object result, out Error error)
        {
            List<StoredEvent> events = new List<StoredEvent>();
            // The as-cast gives null for a null result or any other type, so both fall into the
            // rejection below.
            byte[] eventsData = result as byte[];
            // Byte 6 is the record count, so at least 7 bytes are needed before the count can be
            // read; a 6-byte array is rejected even though it holds indexes 0 to 5.
            if (eventsData == null || eventsData.Length <= 6)
            {
                error = new Error();
                error.Data = new Exception("Error in GetEventsResponseParser Response");
                return null;
            }
            // Records start right after the count byte. Each one takes 13 bytes: six date and time
            // bytes are read one at a time, and then the code byte plus six skipped bytes are
            // passed with i += 7.
            int startIndex = 7;
            int numBytes = 13;// No. of row - bytes

            int day = 0;
            int month = 0;
            int year = 0;
            int hour = 0;
            int minute = 0;
            int seconds = 0;
            int eventsTableCode = 0;

            // The count is an unsigned byte, 0 to 255. A count of 0 skips the loop and returns an
            // empty list with no error.
            int numEvents = eventsData[6];
            // With 2 records the bound is 26: the records start at 7 and 20, after which i becomes
            // 33 and the loop stops. With 1 record the bound is 13: the only record is at 7, then
            // i becomes 20.
            for (int i = startIndex; i < numEvents * numBytes; )
            {
                // Only the bytes up to and including the code byte (i + 6) must exist; the six
                // skipped bytes are never checked. If the array ends early, the loop breaks and
                // the records decoded so far are returned with no error.
                if (eventsData.Length > i + 6)
                {
                    day = eventsData[i++];
                    month = eventsData[i++];
                    year = eventsData[i++];

                    hour = eventsData[i++];
                    minute = eventsData[i++];
                    seconds = eventsData[i++];
                    // i stays on the code byte here, so i += 7 lands on the next record (7 + 6 + 7
                    // = 20 for the second record).
                    eventsTableCode = eventsData[i];
                    i += 7; // skipping to next 
                }
                else
                {
                    break;
                }
                // Month is tested before DaysInMonth is called, and short-circuit evaluation stops
                // DaysInMonth from throwing on a month outside 1 to 12. For example, day 30 with
                // month 2 and year byte 24 fails because February 2024 has 29 days. Any failure
                // discards every earlier record in the response.
                if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year + 2000, month)
                    || hour > 23 || minute > 59 || seconds > 59)
                {
                    error = new Error();
                    error.Data = new Exception("Error in GetEventsResponseParser Response");
                    return null;
                }
                // The year byte is an offset from 2000, so byte 24 becomes 2024. A byte of 0 to
                // 255 always gives a year that DateTime accepts.
                DateTime timeStamp = new DateTime(year + 2000, month, day, hour, minute, seconds);
                StoredEvent storedEvent = null;
                // The table lookup is guarded by its size. A code of 200, which is past the 166
                // entries, produces the label "200: Event Code Out of range" instead of throwing.
                if (eventCodeTable.Count > eventsTableCode)
                    storedEvent = new StoredEvent(timeStamp.ToString(), eventCodeTable[eventsTableCode]);
                else
                    storedEvent = new StoredEvent(timeStamp.ToString(), eventsTableCode+": Event Code Out of range");

                events.Add(storedEvent);
            }
            // Reached after a normal loop end or an early break. The list may be empty but is
            // never null here.
            error = null;
            return events;
        }

        /// <summary>
        /// Adds 166 labels, so codes 0 to 165 have text. Position in the list is the event code, so
        /// inserting or removing an entry shifts every later code. The trailing numbers count
        /// entries added, so RESET PANEL is code 9. Some labels repeat, such as WALK TEST END at
        /// codes 13 and 14, so a label does not identify a single code.
        /// </summary>
        private void IntializeEventCodeTable()
        {
            eventCodeTable.Add("FIRE ALARM");
            eventCodeTable.Add("TEST FIRE ALARM");
            eventCodeTable.Add("PLANT ALARM");
            eventCodeTable.Add("TEST PLANT ALARM");
            eventCodeTable.Add("PRE-ALARM");
            eventCodeTable.Add("EVACUATE");
            eventCodeTable.Add("SILENCE SOUNDERS");
            eventCodeTable.Add("RESOUND SOUNDERS");
            eventCodeTable.Add("MUTE INTERNAL BUZZER");
            eventCodeTable.Add("RESET PANEL"); //10
            eventCodeTable.Add("WALK TEST SOUNDERS START");
            eventCodeTable.Add("WALK TEST NO SOUNDERS START");
            eventCodeTable.Add("WALK TEST RESET");
            eventCodeTable.Add("WALK TEST END");
            eventCodeTable.Add("WALK TEST END");
            eventCodeTable.Add("DISABLE FULL ZONE");
            eventCodeTable.Add("ENABLE FULL ZONE");
            eventCodeTable.Add("DISABLE DEVICE");
            eventCodeTable.Add("ENABLE DEVICE");
            eventCodeTable.Add("DISABLE ALL SOUNDERS"); //20
            eventCodeTable.Add("ENABLE ALL SOUNDERS");
            eventCodeTable.Add("DISABLE ALL RELAYS");
            eventCodeTable.Add("ENABLE ALL RELAYS");
            eventCodeTable.Add("PATTERN DELAYS OFF");
            eventCodeTable.Add("PATTERN DELAYS ON");
            eventCodeTable.Add("NO REPLY FROM DEVICE");
            eventCodeTable.Add("DEVICE ADDED");
            eventCodeTable.Add("DOUBLE ADDRESS");
            eventCodeTable.Add("DEVICE TYPE CHANGED");
            eventCodeTable.Add("BAD DEVICE REPLY "); //30
            eventCodeTable.Add("INPUT OPEN CIRCUIT");
            eventCodeTable.Add("INPUT SHORT CIRCUIT");
            eventCodeTable.Add("OUTPUT OPEN CIRCUIT");
            eventCodeTable.Add("OUTPUT SHORT CIRCUIT");
            eventCodeTable.Add("LOOP OPEN CIRCUIT");
            eventCodeTable.Add("LOOP SHORT CIRCUIT");
            eventCodeTable.Add("LOOP PARTIAL SHORT");
            eventCodeTable.Add("CPU RESTART");
            eventCodeTable.Add("NO MAINS SUPPLY");
            eventCodeTable.Add("MAINS SUPPLY LOW");//40
            eventCodeTable.Add("EARTH FAULT");
            eventCodeTable.Add("BATT'CHARGER FAILURE");
            eventCodeTable.Add("BATTERY LOW");
            eventCodeTable.Add("BATTERY MISSING");
            eventCodeTable.Add("BATTERY DISCHARGED");
            eventCodeTable.Add("LOOP DRIVER BAD COMS");
            eventCodeTable.Add("S/W CHECKSUM FAILURE");
            eventCodeTable.Add("CONFIG CHECKSUM FAIL");
            eventCodeTable.Add("MAINTENANCE FAULT");
            eventCodeTable.Add("DEVICE LEVEL FAULT");//50
            eventCodeTable.Add("AUTOMATIC TEST FAIL");
            eventCodeTable.Add("PLANT ALARM RETURN ");
            eventCodeTable.Add("AUX SUPPLY FAULT");
            eventCodeTable.Add("DISABLE TX DEVICE");
            eventCodeTable.Add("ENABLE TX DEVICE");
            eventCodeTable.Add("DISABLE EXT' SYSTEMS");
            eventCodeTable.Add("ENABLE EXT' SYSTEMS");
            eventCodeTable.Add("DISABLE FAULT RELAYS");
            eventCodeTable.Add("ENABLE FAULT RELAYS");
            eventCodeTable.Add("DISABLE FIRE CONTROL"); //60
            eventCodeTable.Add("ENABLE FIRE CONTROL");
            eventCodeTable.Add("E.S. SYSTEM FAULT");
            eventCodeTable.Add("FAILED TO INITIALISE");
            eventCodeTable.Add("INTERNAL FAULT");
            eventCodeTable.Add("CONTAMINATION FAULT");
            eventCodeTable.Add("FAILED CALIBRATION");
            eventCodeTable.Add("ACCEPT");
            eventCodeTable.Add("FIRE ALARM RETURN");
            eventCodeTable.Add("DISABLE DIS GROUP");
            eventCodeTable.Add("ENABLE DIS GROUP"); //70
            eventCodeTable.Add("BOMB ALERT");
            eventCodeTable.Add("BOMB ALERT RETURN");
            eventCodeTable.Add("INTRUDER ALERT");
            eventCodeTable.Add("INTRUDER ALERT RET'N");
            eventCodeTable.Add("TRANSPARENT ACTION");
            eventCodeTable.Add("TRANS ACTION RETURN");
            eventCodeTable.Add("CLASS CHANGE START");
            eventCodeTable.Add("CLASS CHANGE FINISH");
            eventCodeTable.Add("DETECTION MODE START");
            eventCodeTable.Add("DETECTION MODE END");//80
            eventCodeTable.Add("LEVEL 2 ACCESS START");
            eventCodeTable.Add("LEVEL 2 ACCESS END");
            eventCodeTable.Add("BATTERY LOW");
            eventCodeTable.Add("BATTERY MISSING");
            eventCodeTable.Add("FAULT INPUT TRIGG'ED");
            eventCodeTable.Add("FAULT INPUT REMOVED");
            eventCodeTable.Add("EXT PSU FAULT");
            eventCodeTable.Add("EXT PSU FAULT RETURN");
            eventCodeTable.Add("MEMORY LOCK OPEN");
            eventCodeTable.Add("DISABLE LOCAL INPUTS");//90
            eventCodeTable.Add("ENABLE LOCAL INPUTS");
            eventCodeTable.Add("DEVICE NOT SUPPORTED");
            eventCodeTable.Add("INPUT WIRING FAULT");
            eventCodeTable.Add("NO ACTION");
            eventCodeTable.Add("PC Event 1");
            eventCodeTable.Add("PC Event 2");
            eventCodeTable.Add("PC Event 3");
            eventCodeTable.Add("PC Event 4");
            eventCodeTable.Add("PC Event 5");
            eventCodeTable.Add("PC Event 6");//100
            eventCodeTable.Add("PC Event 7");
            eventCodeTable.Add("PC Event 8");
            eventCodeTable.Add("BATTERY WIRING FAULT");
            eventCodeTable.Add("PD READ FAULT");
            eventCodeTable.Add("AUX SUPPLY MISSING");
            eventCodeTable.Add("LEDS CARD MISSING");
            eventCodeTable.Add("PSU MODULE FAULT");
            eventCodeTable.Add("N/W POWER FAULT");
            eventCodeTable.Add("N/W BACKUP FIRE");
            eventCodeTable.Add("N/W CPU 1 FAULT");//110
            eventCodeTable.Add("N/W CPU 2 FAULT");
            eventCodeTable.Add("N/W CH1 LINK FAIL");
            eventCodeTable.Add("N/W CH2 LINK FAIL");
            eventCodeTable.Add("N/W CARD COMMS FAIL");
            eventCodeTable.Add("N/W RUNTIME FAULT");
            eventCodeTable.Add("N/W CARD FAULTY");
            eventCodeTable.Add("N/W MSG FAILURE");
            eventCodeTable.Add("EXTEND DELAY");
            eventCodeTable.Add("OUTPUT TEST START");
            eventCodeTable.Add("OUTPUT TEST STOP");//120
            eventCodeTable.Add("PANEL ADDED");
            eventCodeTable.Add("PANEL MISSING");
            eventCodeTable.Add("MAX LOOPS EXCEEDED");
            eventCodeTable.Add("STATUS MISMATCH");
            eventCodeTable.Add("CONFIG MISMATCH");
            eventCodeTable.Add("ZONE LEDS ADDED");
            eventCodeTable.Add("REMOTE LINK NO REPLY");
            eventCodeTable.Add("SERIAL 2 COMMS FAIL");
            eventCodeTable.Add("SYSTEM TEST START");
            eventCodeTable.Add("SYSTEM TEST STOP");//130
            eventCodeTable.Add("SYS IO CARD MISSING");
            eventCodeTable.Add("SYS IO CARD ADDED");
            eventCodeTable.Add("OUTPUT OPEN CIRCUIT");
            eventCodeTable.Add("OUTPUT SHORT CIRCUIT");
            eventCodeTable.Add("SYS IO VER MISMATCH ");
            eventCodeTable.Add("SYS IO CARD RESTART ");
            eventCodeTable.Add("SYS IO COMMS FAIL ");
            eventCodeTable.Add("FAT/FBF COMMS FAIL ");
            eventCodeTable.Add("FAT/FBF MISSING");
            eventCodeTable.Add("DISABLE EXT SYS FBF");// 140
            eventCodeTable.Add("ENABLE EXT SYS FBF");
            eventCodeTable.Add("DISABLE TX DEV FBF");
            eventCodeTable.Add("ENABLE TX DEV FBF");
            eventCodeTable.Add("DISABLE SOUNDERS FBF");
            eventCodeTable.Add("ENABLE SOUNDERS FBF");
            eventCodeTable.Add("TRANSMN' PATH FAULT ");
            eventCodeTable.Add("EXT' SYSTEM FAULT");
            eventCodeTable.Add("FIRE TX TEST START");
            eventCodeTable.Add("FIRE TX TEST STOP");
            eventCodeTable.Add("EXT SYS TEST START"); //150
            eventCodeTable.Add("EXT SYS TEST STOP");
            eventCodeTable.Add("FIRE TX RETN' ACTIVE");
            eventCodeTable.Add("ACTIVATE FIRE TRANSM");
            eventCodeTable.Add("ACTIVATE EXT SYS");
            eventCodeTable.Add("EXT' SYSTEM RELEASED");
            eventCodeTable.Add("SUPPRESS BUZZER");
            eventCodeTable.Add("ENABLE BUZZER");
            eventCodeTable.Add("REDUNDANT RING FAIL");
            eventCodeTable.Add("RETURN FROM REDUNDANT RING FAIL");
            eventCodeTable.Add("AUX SUPPLY OP FAULT"); //160
            eventCodeTable.Add("NO VALID TPP LICENCE");
            eventCodeTable.Add("NO VALID NF400TPP LICENCE");
            eventCodeTable.Add("FAAST LOW FLOW");
            eventCodeTable.Add("FAAST HIGH FLOW");
            eventCodeTable.Add("FAAST ASPIRATION FAULT");
            eventCodeTable.Add("FAAST CUSTOM FAULT");
        }
    }
}
