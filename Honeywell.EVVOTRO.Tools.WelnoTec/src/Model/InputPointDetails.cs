using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class InputPointDetails
    {
        private bool IsOnboardInput;

        #region Public Properties

        /// <summary>
        /// Database identifier
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Refers to the different Onboard inputs like A,B,C and D
        /// </summary>
        [Indexed]
        public OnboardInputs enuOnboardInput { get; set; }

        /// <summary>
        /// Refers to the Sub address that the device is operating at
        /// </summary>
        [Indexed]
        public int nSubAddress { get; set; }

        /// <summary>
        /// The Zone to which the device is mapped to
        /// </summary>
        [Indexed]
        public int nZoneNo { get; set; }

        /// <summary>
        /// The action that the device needs to perform.
        /// </summary>
        [Indexed]
        public InputPointAction enuInputPointAct { get; set; }

        /// <summary>
        /// Isolation group to which the current device belongs to
        /// </summary>
        [Indexed]
        public IsolationGroup enuIsolatedGrp { get; set; }

        /// <summary>
        /// Refers to an unused field in the device properties and will always be a FALSE value.
        /// </summary>
        [Indexed]
        public bool bReserved { get; set; }

        /// <summary>
        /// Refers to the LED mimic setting . if true the LED will reperesnet the status of
        /// the loop devices.
        /// </summary>
        [Indexed]
        public bool bLEDMimic { get; set; }

        /// <summary>
        /// Refers to the Latching mode of the device . if true the device will be in latching mode.
        /// </summary>
        [Indexed]
        public bool bLatching { get; set; }
        [Indexed]
        public int OccupiedPreAlarmT { get; set; }

        /// <summary>
        /// Refers to the Occupied Alarm Threshold of the device.
        /// </summary>
        [Indexed]
        public int nOccupiedAT { get; set; }

        /// <summary>
        /// Refers to the Unoccupied Pre-Alarm Threshold of the device.
        /// </summary>
        [Indexed]
        public int nUnOccupiedPAT { get; set; }

        /// <summary>
        /// Refers to the Unoccupied Alarm Threshold of the device.
        /// </summary>
        [Indexed]
        public int nUnOccupiedAT { get; set; }

        /// <summary>
        /// Refers to the zone reference number for the action.
        /// </summary>
        [Indexed]
        public int ZoneRefNo { get; set; }

        /// <summary>
        /// Refers to the event id mapped for the action
        /// </summary>
        [Indexed]
        public int EventID { get; set; }
        /// <summary>
        /// Refers to the Loop no of the device
        /// </summary>
        [Indexed]
        public int LoopNumber { get; set; }
        /// <summary>
        /// Refers to the Address of the device
        /// </summary>
        [Indexed]
        public int Address { get; set; }
        #endregion
        /// <summary>
        /// Default constructor.
        /// </summary>
        public InputPointDetails()
        {

        }

        /// <summary>
        /// This is the intended constructor which will be used to initialise the object .
        /// </summary>
        /// <param name="byteData"></param>
        public InputPointDetails(byte[] byteData)
        {
            // Reading starts at the offset given by PayLoadBit, so any bytes before it are
            // skipped.
            int index = Constants.ADDITIONAL_UTIL;

            // ByteNo:4 --> Input
            if (IsOnboardInput)
            {
                // For onboard inputs, the byte before the input identifier is skipped; GetBytes
                // writes a 0 in that slot.
                ++index;
                enuOnboardInput = (OnboardInputs)byteData[index++];
            }
            else
            {
                LoopNumber = byteData[index++];
                Address = byteData[index++];
            }

            // GratisPark & ProPlus & Legacy .......
            nSubAddress = Convert.ToInt32(byteData[index++]);
            nZoneNo = Convert.ToInt32(byteData[index++]);
            enuInputPointAct = (InputPointAction)byteData[index++];
            // The options byte holds the isolation group in the low two bits, the LED mimic flag in bit 5 and
            // the latching flag in bit 6.
            GetInputPointOptions(byteData[index++]);
            // The byte after the options is the occupied pre-alarm threshold.
            OccupiedPreAlarmT = Convert.ToInt32(byteData[index++]);
            nOccupiedAT = Convert.ToInt32(byteData[index++]);
            nUnOccupiedPAT = Convert.ToInt32(byteData[index++]);
            nUnOccupiedAT = Convert.ToInt32(byteData[index++]);
            if (enuInputPointAct == InputPointAction.DisableGroup1)
            {
                ++index;
            }
            ZoneRefNo = byteData[index++];
            EventID = byteData[index++];
        }

        /// <summary>
        /// Reads the input point options from the given byte.
        /// </summary>
        /// <param name="data"></param>
        private void GetInputPointOptions(byte data)
        {
            BitArray Options = new BitArray(new byte[] { data });
            enuIsolatedGrp = (IsolationGroup)(data & 0x03);
            bLEDMimic = Options.Get(5);
            bLatching = Options.Get(6);
        }

        /// <summary>
        /// The byte order here must match what the panel expects. Every Convert.ToByte call throws
        /// OverflowException for a value outside 0 to 255.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] payLoad = new byte[100];
            int i = 0;
            if (IsOnboardInput)
            {
                payLoad[i++] = 0;
                payLoad[i++] = Convert.ToByte(enuOnboardInput);
            }
            else
            {
                payLoad[i++] = Convert.ToByte(LoopNumber);
                payLoad[i++] = Convert.ToByte(Address);

            }
            payLoad[i++] = Convert.ToByte(nSubAddress);
            payLoad[i++] = Convert.ToByte(nZoneNo);
            payLoad[i++] = Convert.ToByte(enuInputPointAct);
            payLoad[i++] = GetIsolationGroup();
            payLoad[i++] = Convert.ToByte(OccupiedPreAlarmT);
            payLoad[i++] = Convert.ToByte(nOccupiedAT);
            payLoad[i++] = Convert.ToByte(nUnOccupiedPAT);
            payLoad[i++] = Convert.ToByte(nUnOccupiedAT);
            // Only the Pulse_BAP action carries an extra zero byte before the zone reference,
            // which shifts the last two fields by one.
            if (enuInputPointAct == InputPointAction.DisableGroup1)
            {
                payLoad[i++] = 0;
            }
            payLoad[i++] = Convert.ToByte(ZoneRefNo);
            payLoad[i++] = Convert.ToByte(EventID);
            // The array is trimmed to the bytes actually written: 14 in the normal case, or 15 for
            // Pulse_BAP.
            Array.Resize(ref payLoad, i);
            return payLoad;
        }
        /// <summary>
        /// Gets the isolation group
        /// </summary>
        /// <returns></returns>
        private byte GetIsolationGroup()
        {
            // Builds the options byte with the isolation group in the low two bits, the LED mimic
            // flag in bit 5, the latching flag in bit 6 and bit 7 always cleared. For example,
            // group 1 with LED mimic on and latching off gives 0x21.
            byte temp = 0;
            temp = (byte)Utilities.Insert<short>(temp, Convert.ToInt16(enuIsolatedGrp), 0, 2);
            BitArray Options = new BitArray(new byte[] { temp });
            Options.Set(5, bLEDMimic);
            Options.Set(6, bLatching);
            Options.Set(7, false);
            byte data = 0;
            // Rebuilds the byte from the BitArray, least significant bit first, to match
            // BitArray's indexing.
            for (int i = 0; i != 8; ++i)
            {
                if (Options[i])
                {
                    data |= (byte)(1 << i);
                }
            }
            return data;
        }

        public InputPointDetails(string jsonString)
        {
            JsonConvert.PopulateObject(jsonString, this);
        }
        public string GetJsonString()
        {
            return JsonConvert.SerializeObject(this);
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
