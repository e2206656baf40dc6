/*
 * Describes one input point: its address, sub-address, zone, action, option flags, four timer
 * values, zone reference and event ID. The address is either an onboard input or a loop number
 * with an address. The byte constructor decodes a device frame after a four-byte prefix, and
 * GetBytes encodes the same fields in the same order without that prefix. The option flags share
 * one byte, unpacked by GetInputPointOptions and packed by GetIsolationGroup. IsOnboardInput picks
 * the address layout, and the ACT_INPUT_POINT_IS_OPEAR_CALL_POINT action adds one byte before the
 * zone reference.
 */
using System;
using System.Collections;
using DeviceCommunicator.Utils;
using Newtonsoft.Json;

namespace WelnoTec.Model
{
    public class InputPointDetails
    {

        /// <summary>
        /// Selects the address layout for both decoding and encoding; as a private field it is left
        /// out of JSON output and of the SQLite table.
        /// </summary>
        bool IsOnboardInput = false;
        [SQLite.PrimaryKey, SQLite.AutoIncrement]//PrimaryKey ---- This attribute MUST be used along with AutoIncrement
        public int Id { get; set; }
      
        [SQLite.Indexed]
        public OnboardInputs enuOnboardInput { get; set; }

        [SQLite.Indexed]
        public int nSubAddress { get; set; }

        [SQLite.Indexed]
        public int nZoneNo { get; set; }

        [SQLite.Indexed]
        public InputPointAction enuInputPointAct { get; set; }

        [SQLite.Indexed]
        public IsolationGroup enuIsolatedGrp { get; set; }

        [SQLite.Indexed]
        public bool bReserved { get; set; }

        [SQLite.Indexed]
        public bool bLEDMimic { get; set; }

        [SQLite.Indexed]
        public bool bLatching { get; set; }

        [SQLite.Indexed]
        public int OccupiedPreAlarmT { get; set; }

        [SQLite.Indexed]
        public int nOccupiedAT { get; set; }

        [SQLite.Indexed]
        public int nUnOccupiedPAT { get; set; }

        [SQLite.Indexed]
        public int nUnOccupiedAT { get; set; }

        [SQLite.Indexed]
        public int ZoneRefNo { get; set; }

        [SQLite.Indexed]
        public int EventID { get; set; }

        [SQLite.Indexed]
        public int LoopNumber { get; set; }

        [SQLite.Indexed]
        public int Address { get; set; }

        public InputPointDetails() { }
        public InputPointDetails(byte[] byteData)
        {
            // Starting at 4 skips the leading four bytes of the frame, so the first field read is
            // byte 4.
            int i = 4;

            if (IsOnboardInput)
            {
                // In the onboard layout byte 4 is passed over and byte 5 holds the onboard input,
                // matching the zero byte GetBytes writes ahead of it.
                i = i + 1;
                enuOnboardInput = (OnboardInputs)byteData[i++];
            }
            else
            {
                LoopNumber = byteData[i++];
                Address = byteData[i++];
            }
            // Both layouts share the field order from here. In the loop layout the sub-address is
            // byte 6, the zone byte 7, the action byte 8 and the option byte 9.
            nSubAddress = System.Convert.ToInt32(byteData[i++]);
            nZoneNo = System.Convert.ToInt32(byteData[i++]);
            enuInputPointAct = (InputPointAction)byteData[i++];

            GetInputPointOptions(byteData[i++]);
            // The second option byte holds OccupiedPreAlarmT, matching what GetBytes writes.
            OccupiedPreAlarmT = System.Convert.ToInt32(byteData[i++]);//Option 2 byte
            nOccupiedAT = System.Convert.ToInt32(byteData[i++]);
            nUnOccupiedPAT = System.Convert.ToInt32(byteData[i++]);
            nUnOccupiedAT = System.Convert.ToInt32(byteData[i++]);

            // The timers end at byte 13, so ZoneRefNo and EventID are bytes 14 and 15, or 15 and
            // 16 when this action's extra byte is skipped. A shorter frame throws
            // IndexOutOfRangeException.
            if (enuInputPointAct == InputPointAction.ACT_INPUT_POINT_IS_OPEAR_CALL_POINT)
            {
                i++;
            }
            ZoneRefNo = byteData[i++];
            EventID = byteData[i++];
        }

        /// <summary>
        /// Bits 0 to 1 feed the isolation group, as GetBytes writes them. Bit 5 is the LED
        /// mimic flag and bit 6 the latching flag.
        /// </summary>
        private void GetInputPointOptions(byte data)
        {
            // BitArray numbers the bits from the least significant, so Get(5) tests 0x20 and
            // Get(6) tests 0x40. A byte of 0x61 gives group 1 with both flags set.
            BitArray bdata = new BitArray(new byte[] { data });
            enuIsolatedGrp = (IsolationGroup)(data & 0x03);
            bLEDMimic = bdata.Get(5);
            bLatching = bdata.Get(6);
        }

        public byte[] GetBytes()
        {
            // The buffer is trimmed to the bytes written: 12, or 13 with the call-point action.
            // With no four-byte prefix, each offset is 4 lower than in the byte constructor.
            byte[] data = new byte[100];
            int i = 0;

            if (IsOnboardInput)
            {
                data[i++] = 0;
                data[i++] = Convert.ToByte(enuOnboardInput);
            }
            else
            {
                data[i++] = Convert.ToByte(LoopNumber);
                data[i++] = Convert.ToByte(Address);
            }
            // Convert.ToByte throws OverflowException for values below 0 or above 255, so each
            // field must fit in one byte.
            data[i++] = System.Convert.ToByte(nSubAddress);
            data[i++] = System.Convert.ToByte(nZoneNo);
            data[i++] = Convert.ToByte(enuInputPointAct);
            data[i++] = GetIsolationGroup();
            data[i++] = System.Convert.ToByte(OccupiedPreAlarmT);
            data[i++] = System.Convert.ToByte(nOccupiedAT);
            data[i++] = System.Convert.ToByte(nUnOccupiedPAT);
            data[i++] = System.Convert.ToByte(nUnOccupiedAT);

            if (enuInputPointAct == InputPointAction.ACT_INPUT_POINT_IS_OPEAR_CALL_POINT)
            {
                data[i++] = 0;
            }
            data[i++] = System.Convert.ToByte(ZoneRefNo);
            data[i++] = System.Convert.ToByte(EventID);
            Array.Resize(ref data, i);
                   
            return data;
        }

        private byte GetIsolationGroup()
        {
            byte value = 0;
            value = (byte)(Utilities.Insert(value, Convert.ToInt16(enuIsolatedGrp), 0, 2));

            // Bits 5 and 6 take the two flags and bit 7 is forced clear, mirroring the bits
            // GetInputPointOptions reads.
            BitArray data = new BitArray(new byte[] { value });
            data.Set(5, bLEDMimic);
            data.Set(6, bLatching);
            data.Set(7, false);

            //Convert the Bit array to byte
            byte strValue = 0;
            // The byte is rebuilt from the lowest bit up, each set bit i adding 1 << i. With both
            // flags set and bits 0 to 4 clear, the result is 0x20 | 0x40 = 0x60.
            for (int i = 0; i < 8; i++)
            {
                if (data[i])
                {
                    strValue |= (byte)(1 << i);
                }
            }
            return strValue;
        }


        public InputPointDetails(string jsonString)
        {
            // Properties missing from the JSON keep their defaults, and IsOnboardInput is not read
            // from JSON.
            JsonConvert.PopulateObject(jsonString, this);
        }

        /// <summary>
        /// Get the JSON String of the InputPointDetails Model.
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            string strRequest = string.Empty;
            strRequest = JsonConvert.SerializeObject(this);
            return strRequest;
        }

        public byte[] getBinaryPayload()
        {
            return GetBytes();
        }

        public string getJsonPayload()
        {
            return GetJsonString();
        }
    }
}
