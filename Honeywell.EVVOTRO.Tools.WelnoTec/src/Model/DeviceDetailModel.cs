/*
 * Holds one device's configuration and converts it to and from byte packets. UpdateDeviceDetials,
 * InputPointDetails and OutputPointDetails read fields starting at offset ADDITIONAL_UTIL.
 * GetBytesDeviceDetails, GetBytesInputPointDetails and GetBytesOutputPointDetails write matching
 * layouts starting at index 0. Parsing depends on state set beforehand: IsOnboardInput,
 * IsOnboardOutput, BaseType and Family decide which bytes are present. The four alarm-threshold
 * properties store raw values but report a per-base-type fallback when the stored value is low, so
 * packets built afterwards carry the fallback.
 */
using System;
using System.Collections;
using System.Text;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

namespace Honeywell.EVVOTRO.Tools.WelnoTec.Model
{
    public class DeviceDetailModel : BaseDetailsModel
    {
        /// <summary>
        /// Raw threshold values as last set. The DPreAlarm, DFullAlarm, NPreAlarm and NFullAlarm
        /// getters substitute a fallback for low values, chosen by BaseType.
        /// </summary>
        private int dPAlarm;
        private int dFAlarm;
        private int nPAlarm;
        private int nFAlarm;


        /// <summary>
        /// Starts at 1 until a parsed description, input or output packet supplies a sub-address
        /// byte.
        /// </summary>
        public int SubAddress { get; set; } = 1;
        public DeviceCommunicator.Utils.InputPointAction InputPointAct { get; set; } = DeviceCommunicator.Utils.InputPointAction.None;



        /// <summary>
        /// The parameterless constructor is the only one that applies InitializeDefaultValues. The
        /// EntityModel and byte-array constructors skip it.
        /// </summary>
        public DeviceDetailModel()
        {
            InitializeDefaultValues();
        }



        private void InitializeDefaultValues()
        {
             InputPointAct = DeviceCommunicator.Utils.InputPointAction.None;
             InputIsolatedGrp = DataAccess.IsolationGroup.NotApplicable;

             // Latched is the starting value here. A model built this way and serialized before
             // any input packet is parsed therefore sends bit 6 of the input options byte set.
             IsLatched = true;
        }

        /// <summary>
        /// Hands the entity to the base class only; no defaults or packet parsing happen here.
        /// </summary>
        public DeviceDetailModel(EntityModel model)
            : base(model)
        {

        }

        public DataAccess.Group DeviceGroup { get; set; }

        public string DeviceAddress { get; set; }

        public string Description { get; set; }

        public string DeviceType { get; set; }

        public int LoopID { get; set; }

        public int EventID { get; set; }

        public DataAccess.DevCategory DeviceCategory { get; set; }

        public DeviceCommunicator.Utils.BaseType BaseType { get; set; }

        public DateTime CreatedTimeStamp { get; set; }

        public DateTime LastModifiedTimeStamp { get; set; }

        public bool ISDeleted { get; set; }

        public bool ISMigrated { get; set; }

        public bool IsLatched { get; set; }

        public bool IsSilenceable { get; set; }

        public bool IsEvacuable { get; set; }

        public bool IsMonitored { get; set; }

        public bool IsPulseable { get; set; }

        public bool IsSounder { get; set; }

        public DataAccess.DeviceAction Action { get; set; }

        public int Mode { get; set; }

        public int level { get; set; }

        public int PatternID { get; set; }

        public int AppVersion { get; set; }

        public int ZoneID { get; set; }

        /// <summary>
        /// Related loop, zone and pattern records are excluded from the SQLite table by the Ignore
        /// attribute. The LoopNumber, ZoneNumber and PatternNumber setters create them on demand.
        /// </summary>
        [SQLite.IgnoreAttribute]
        public LoopDetailsModel LoopDetails { get; set; }


        [SQLite.IgnoreAttribute]
        public ZoneDetailsModel ZoneDetails { get; set; }

        [SQLite.IgnoreAttribute]
        public PatternDetailsModel PatternDetails { get; set; }

        public DeviceCommunicator.Utils.DeviceFamily Family { get; set; }

        public int RawType { get; set; }

        public int PCSpecifier { get; set; }

        public bool IsRemoteLEDSounder { get; set; }

        public int NumberOfInputPoints { get; set; }

        public int NumberOfOutputPoints { get; set; }

        public DeviceCommunicator.Utils.OnboardInputs OnboardInput { get; set; }

        public DataAccess.IsolationGroup InputIsolatedGrp { get; set; }

        public bool IsOnboardInput { get; set; }

        public bool IsOnboardOutput { get; set; }

        public int InputSubAddress { get; set; }

        public bool LEDMimic { get; set; }

        public int ZoneRefNo { get; set; }

        public DataAccess.OutputPointAction OutputPointAction { get; set; }

        public DataAccess.IsolationGroup OutPutIsolatedGrp { get; set; }

        public string IsoGroup { get; set; }

        public string OutputZoneRefNo { get; set; }

        [SQLite.Ignore]
        public int ZoneNumber
        {
            // Reads 1 when no zone record is attached, so serializing without zone details sends
            // zone 1.
            get { return (ZoneDetails != null) ? (ZoneDetails.ZoneNumber) : 1; }
            set
            {
                // The setter creates the zone record if needed, so assigning a number always
                // leaves ZoneDetails attached.
                if (ZoneDetails == null)
                    ZoneDetails = new ZoneDetailsModel();
                ZoneDetails.ZoneNumber = value;
            }
        }

        [SQLite.Ignore]
        public int PatternNumber
        {
            // Like ZoneNumber, this reports 1 when no pattern record is attached.
            get { return (PatternDetails != null) ? (PatternDetails.PatternNumber) : 1; }
            set
            {
                if (PatternDetails == null)
                {
                    PatternDetails = new PatternDetailsModel();
                    PatternDetails.PatternNumber = value;
                }
            }
        }

        [SQLite.Ignore]
        public int LoopNumber
        {
            // Derives the number from the loop name by deleting "Loop" and trimming, so "Loop 3"
            // gives 3. A name whose remainder is not an integer makes Convert.ToInt32 throw
            // FormatException.
            get { return (LoopDetails != null) ? (Convert.ToInt32((LoopDetails).LoopName.Replace("Loop", "").Trim())) : 1; }
            set
            {
                if (LoopDetails == null)
                {
                    LoopDetails = new LoopDetailsModel();
                    // The name is written in the same "Loop N" form that the getter parses back.
                    LoopDetails.LoopName = "Loop " + value.ToString();


                }
            }
        }

        /// <summary>
        /// For OPT and MLT bases a stored value below 80 reads as 80; for example 50 reads 80 and
        /// 95 reads 95. For CO and TMP only values below 1 are replaced, with 3 and 4. Any other
        /// base type returns the stored value unchanged.
        /// </summary>
        public int DPreAlarm
        {
            get
            {
                int dPreAlarm = dPAlarm;

                switch (BaseType)
                {
                    case DeviceCommunicator.Utils.BaseType.OPT:
                    case DeviceCommunicator.Utils.BaseType.MLT:


                        {
                            dPreAlarm = dPAlarm < 80 ? 80 : dPAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.CO:
                        {
                            dPreAlarm = dPAlarm < 1 ? 3 : dPAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.TMP:
                        {
                            dPreAlarm = dPAlarm < 1 ? 4 : dPAlarm;
                            break;
                        }
                }

                return dPreAlarm;
            }
            set
            {
                // Stores the raw value without validation; substitution happens only on read.
                dPAlarm = value;
            }
        }
        /// <summary>
        /// Same rule as DPreAlarm, with full-alarm fallbacks: OPT or MLT below 80 reads as 100, CO
        /// below 1 reads 4, and TMP below 1 reads 5.
        /// </summary>
        public int DFullAlarm
        {
            get
            {
                int dFullAlarm = dFAlarm;
                switch (BaseType)
                {

                    case DeviceCommunicator.Utils.BaseType.OPT:
                    case DeviceCommunicator.Utils.BaseType.MLT:
                        {
                            dFullAlarm = dFAlarm < 80 ? 100 : dFAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.CO:
                        {
                            dFullAlarm = dFAlarm < 1 ? 4 : dFAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.TMP:
                        {
                            dFullAlarm = dFAlarm < 1 ? 5 : dFAlarm;
                            break;
                        }


                }

                return dFullAlarm;
            }
            set
            {
                dFAlarm = value;
            }
        }
        /// <summary>
        /// Applies the same fallbacks as DPreAlarm, here to nPAlarm.
        /// </summary>
        public int NPreAlarm
        {
            get
            {
                int nPreAlarm = nPAlarm;
                switch (BaseType)
                {
                    case DeviceCommunicator.Utils.BaseType.OPT:
                    case DeviceCommunicator.Utils.BaseType.MLT:
                        {
                            nPreAlarm = nPAlarm < 80 ? 80 : nPAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.CO:
                        {
                            nPreAlarm = nPAlarm < 1 ? 3 : nPAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.TMP:
                        {
                            nPreAlarm = nPAlarm < 1 ? 4 : nPAlarm;
                            break;
                        }
                }

                return nPreAlarm;

            }
            set
            {
                nPAlarm = value;
            }
        }
        /// <summary>
        /// Applies the same fallbacks as DFullAlarm, here to nFAlarm.
        /// </summary>
        public int NFullAlarm
        {
            get
            {
                int nFullAlarm = nFAlarm;
                switch (BaseType)
                {
                    case DeviceCommunicator.Utils.BaseType.OPT:
                    case DeviceCommunicator.Utils.BaseType.MLT:
                        {
                            nFullAlarm = nFAlarm < 80 ? 100 : nFAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.CO:
                        {
                            nFullAlarm = nFAlarm < 1 ? 4 : nFAlarm;
                            break;
                        }
                    case DeviceCommunicator.Utils.BaseType.TMP:
                        {
                            nFullAlarm = nFAlarm < 1 ? 5 : nFAlarm;
                            break;
                        }
                }
                return nFullAlarm;

            }
            set
            {
                nFAlarm = value;
            }
        }


        /// <summary>
        /// Builds a model directly from a received packet; UpdateDeviceDetials decides the layout
        /// from the flag.
        /// </summary>
        public DeviceDetailModel(bool isDeviceDetails, byte[] data)
        {
            UpdateDeviceDetials(isDeviceDetails, data);
        }

        /// <summary>
        /// Both layouts start with the loop byte and the address byte at offset ADDITIONAL_UTIL.
        /// The description form then has the sub-address and text ending before the first
        /// XEVENT_END byte. The detail form then has a type/family byte, a raw-type byte, a
        /// PC-specifier byte and two point-count bytes.
        /// </summary>
        public void UpdateDeviceDetials(bool isDeviceDetails, byte[] data)
        {
            int startIndex = DeviceCommunicator.Utils.Constants.ADDITIONAL_UTIL;

            if (!isDeviceDetails)
            {
                LoopNumber = data[startIndex++];

                DeviceAddress = Convert.ToString(data[startIndex++]);
                SubAddress = data[startIndex++];

                //Extracting Description
                int descLength = Array.IndexOf(data, DeviceCommunicator.Utils.Constants.XEVENT_END) - DeviceCommunicator.Utils.Constants.INDEXING - startIndex;

                // The text length is the position of the first XEVENT_END byte less INDEXING and
                // less the start offset. If no end byte exists, IndexOf returns -1, the length is
                // negative and GetString throws. The catch then sets an empty description instead
                // of failing the whole update.
                try
                {
                    Description = System.Text.Encoding.UTF8.GetString(data, startIndex, descLength);
                }
                catch (Exception)
                {
                    Description = string.Empty;
                }

            }
            else
            {
                LoopNumber = data[startIndex++];

                //Extracting device address 
                DeviceAddress = Convert.ToString(data[startIndex++]);

                //Extracting Base Type and family

                int result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex], 0, 5);
                // Base type and family come from different bit ranges of the same byte, so
                // startIndex advances only on the second extract.
                BaseType = (DeviceCommunicator.Utils.BaseType)result;

                result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex++], 5, 7);
                Family = (DeviceCommunicator.Utils.DeviceFamily)result;

                RawType = data[startIndex++];


                // The PC specifier and the remote LED sounder flag also share one byte, which is
                // read twice before advancing.
                result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex], 0, 6);
                PCSpecifier = result;

                result = DeviceCommunicator.Utils.Utilities.extract<byte>(data[startIndex++], 6, 7);
                IsRemoteLEDSounder = (result > 0) ? (true) : (false);


                // Each point count occupies a whole byte, so parsed counts range from 0 to 255.
                NumberOfInputPoints = data[startIndex++]; //Number of Input points

                NumberOfOutputPoints = data[startIndex++]; //Nunber of Output Points
            }
        }

        /// <summary>
        /// Writes loop and address first. The flag then chooses between a detail request, carrying
        /// an options byte, a family byte and a point-count byte, and a description packet,
        /// carrying an options byte and the text.
        /// </summary>
        public byte[] GetBytesDeviceDetails(bool isDeviceDetailsRequest = false)
        {

            // The buffer size caps the packet: in the description path the text bytes must fit
            // after the three leading bytes, or Array.Copy throws ArgumentException.
            byte[] bytesReturned = new byte[DeviceCommunicator.Utils.Constants.SUB_XEVENT_DIAG_DIST_TYPE_BYTES_SIZE];
            int index = 0;

            bytesReturned[index++] = Convert.ToByte(LoopNumber);

            // DeviceAddress must parse as a number from 0 to 255, otherwise Convert.ToByte throws
            // FormatException or OverflowException.
            bytesReturned[index++] = Convert.ToByte(DeviceAddress);

            short uplinkOptions = 0;
            short familyAndPCSpecifier = 0;
            if (isDeviceDetailsRequest)
            {
                // Sets the request flag at DEVICE_DETAIL_IND, then adds the base type starting at
                // FIXED_ZERO over BASE_TYPE_SIZE bits, so both share the third byte.
                uplinkOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<bool>(uplinkOptions, isDeviceDetailsRequest,
                    DeviceCommunicator.Utils.Constants.DEVICE_DETAIL_IND, DeviceCommunicator.Utils.Constants.BYTE_SIZE);

                uplinkOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<DeviceCommunicator.Utils.BaseType>(uplinkOptions, BaseType,
                  DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.BASE_TYPE_SIZE);



                bytesReturned[index++] = Convert.ToByte(uplinkOptions);

                // Family goes into the bits from FIXED_ZERO over FAMILY_TYPE_SIZE of the fourth
                // byte.
                familyAndPCSpecifier = (byte)DeviceCommunicator.Utils.Utilities.Insert<DeviceCommunicator.Utils.DeviceFamily>(familyAndPCSpecifier, Family,
                    DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.FAMILY_TYPE_SIZE);

                bytesReturned[index++] = (byte)DeviceCommunicator.Utils.Utilities.Insert<int>(familyAndPCSpecifier, DeviceCommunicator.Utils.Constants.FIXED_ZERO,
                       DeviceCommunicator.Utils.Constants.FAMILY_TYPE_SIZE, DeviceCommunicator.Utils.Constants.BYTE_SIZE);
                // Reset so the point counts are packed into an empty value for the fifth byte.
                familyAndPCSpecifier = 0;

                // The input count fills the bits below NUMBER_OF_INPUT_POINTS and the output count
                // the bits from there up to BYTE_SIZE. The combined value must fit a byte for the
                // Convert.ToByte that writes it.
                familyAndPCSpecifier = (short)DeviceCommunicator.Utils.Utilities.Insert<int>(familyAndPCSpecifier, NumberOfInputPoints,
                    DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.NUMBER_OF_INPUT_POINTS);


                familyAndPCSpecifier = (short)DeviceCommunicator.Utils.Utilities.Insert<int>(familyAndPCSpecifier, NumberOfOutputPoints,
                    DeviceCommunicator.Utils.Constants.NUMBER_OF_INPUT_POINTS, DeviceCommunicator.Utils.Constants.BYTE_SIZE);


                bytesReturned[index++] = Convert.ToByte(familyAndPCSpecifier);
            }
            else
            {

                // For a description packet the options byte carries the cleared flag and a zeroed
                // base type, followed by the text bytes from StringExtend.GetBytes.
                uplinkOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<bool>(uplinkOptions, isDeviceDetailsRequest,
                  7, DeviceCommunicator.Utils.Constants.BYTE_SIZE);
                uplinkOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<int>(uplinkOptions, DeviceCommunicator.Utils.Constants.FIXED_ZERO,
                   DeviceCommunicator.Utils.Constants.FIXED_ZERO, DeviceCommunicator.Utils.Constants.BASE_TYPE_SIZE);
                bytesReturned[index++] = Convert.ToByte(uplinkOptions);

                byte[] descBytes = DeviceCommunicator.Utils.StringExtend.GetBytes(Description);
                Array.Copy(descBytes, 0, bytesReturned, index, descBytes.Length);
                index += descBytes.Length;
            }
            // Trims the fixed-size buffer so only the bytes written are returned.
            Array.Resize(ref bytesReturned, index);
            return bytesReturned;
        }


        /// <summary>
        /// Parses an input point packet; IsOnboardInput and BaseType must be set first because they
        /// decide which bytes are present. Example, non-onboard non-sensor point with action
        /// DisableGroup1: after ADDITIONAL_UTIL come loop, address, sub-address, zone, action,
        /// options, group and zone-reference bytes.
        /// </summary>
        public void InputPointDetails(byte[] byteData)
        {

            int index = Constants.ADDITIONAL_UTIL;
            DataAccess.IsolationGroup disabledGrp = DataAccess.IsolationGroup.NotApplicable;
            if (IsOnboardInput)//For Equipment Loop & input is onboard input
            {
                // Onboard inputs carry a placeholder in the loop position, skipped here, and the
                // onboard input number in the address position. GetBytesInputPointDetails writes
                // the same pair.
                index++;

                OnboardInput = (DeviceCommunicator.Utils.OnboardInputs)(byteData[index++]);
            }
            else
            {
                //loop & Device Address 
                LoopNumber = byteData[index++];
                DeviceAddress = Convert.ToString(byteData[index++]);
            }

            SubAddress = Convert.ToInt32(byteData[index++]);


            // The ZoneNumber setter attaches a zone record if none exists.
            ZoneNumber = Convert.ToInt32(byteData[index++]);

            byte actData = byteData[index++];
            // Action codes of 23 or above are not cast and fall back to None.
            if (actData >= 23)
            {
                InputPointAct = InputPointAction.None;
            }
            else
            {
                InputPointAct = (InputPointAction)actData;
            }


            // Decodes the options byte into InputIsolatedGrp, LEDMimic and IsLatched.
            GetInputPointOptions(byteData[index++]);

            //check for remaining bytes 
            if ((byteData.Length >= index + 6) && DeviceCommunicator.Utils.Utilities.IsSensor(BaseType))
            {
                // Sensor fields are read only when at least six bytes remain and BaseType is a
                // sensor. The values go through the threshold setters raw, so the getters may
                // later report fallbacks.
                DPreAlarm = Convert.ToInt32(byteData[index++]);
                DFullAlarm = Convert.ToInt32(byteData[index++]);
                NPreAlarm = Convert.ToInt32(byteData[index++]);
                NFullAlarm = Convert.ToInt32(byteData[index++]);

                // The group byte is present only for disablement actions; without it, ZoneRefNo
                // sits one position earlier.
                if (IsDisablementGroup(InputPointAct))
                {
                    disabledGrp = (DataAccess.IsolationGroup)byteData[index++];
                }
                ZoneRefNo = byteData[index++];
                EventID = byteData[index++];
            }
            else
            {

                if (IsDisablementGroup(InputPointAct))
                {
                    disabledGrp = (DataAccess.IsolationGroup)byteData[index++];
                }

                ZoneRefNo = byteData[index++];
            }
            // The group byte is cast to IsolationGroup: Group1 or Group2 restores the specific
            // disable action, and any other value leaves the action as read. For example, action
            // DisableGroup1 followed by a Group2 byte ends as DisableGroup2.
            if (IsDisablementGroup(InputPointAct))
            {
                if (disabledGrp == DataAccess.IsolationGroup.Group1)
                {
                    InputPointAct = InputPointAction.DisableGroup1;
                }
                else if (disabledGrp == DataAccess.IsolationGroup.Group2)
                {
                    InputPointAct = InputPointAction.DisableGroup2;
                }
            }

        }

        /// <summary>
        /// True only for the two group-disable actions.
        /// </summary>
        private bool IsDisablementGroup(InputPointAction inAct)
        {
            bool isDisablementGroup = false;
            if (inAct == InputPointAction.DisableGroup1 || inAct == InputPointAction.DisableGroup2)
            {
                isDisablementGroup = true;
            }
            return isDisablementGroup;
        }

        /// <summary>
        /// Bits 0 and 1 give the isolation group, bit 5 LED mimic and bit 6 latching; bits 2 to 4
        /// and 7 are ignored. BitArray index 0 is the least significant bit, so 0x62 sets both
        /// LEDMimic and IsLatched.
        /// </summary>
        private void GetInputPointOptions(byte data)
        {
            BitArray uplinkOptions = new BitArray(new byte[]
                    {
                        data
                    });


            //01 for 'Area A' 10 for 'Area B' 11 for 'Both'

            InputIsolatedGrp = (DataAccess.IsolationGroup)(DeviceCommunicator.Utils.Utilities.extract<byte>(data, DeviceCommunicator.Utils.Constants.FIXED_ZERO, 2));
            LEDMimic = uplinkOptions.Get(5);

            IsLatched = uplinkOptions.Get(6);
        }


        /// <summary>
        /// Writes the layout InputPointDetails reads, starting at index 0 rather than
        /// ADDITIONAL_UTIL, and trims the 100-byte buffer at the end.
        /// </summary>
        public byte[] GetBytesInputPointDetails()
        {
            byte[] bytesReturned = new byte[100];

            int index = 0;

            if (IsOnboardInput)
            {
                bytesReturned[index++] = 0;//for equipment loop, onboardinput is specified
                bytesReturned[index++] = Convert.ToByte(OnboardInput);

            }
            else
            {
                bytesReturned[index++] = Convert.ToByte(LoopNumber);

                bytesReturned[index++] = Convert.ToByte(DeviceAddress);
            }
            bytesReturned[index++] = Convert.ToByte(SubAddress);

            bytesReturned[index++] = Convert.ToByte(ZoneNumber);


            // Both group-disable actions are sent as DisableGroup1 plus a group byte from
            // GetActedGroup: 1 for DisableGroup1, 2 for DisableGroup2. acted_group stays 1 for
            // other actions but is written only for disablement actions.
            int acted_group = 1;
            InputPointAction sentAct = InputPointAct;
            if (IsDisablementGroup(sentAct))
            {

                acted_group = Convert.ToByte(GetActedGroup(sentAct));
                sentAct = InputPointAction.DisableGroup1;
            }
            bytesReturned[index++] = Convert.ToByte(sentAct);

            bytesReturned[index++] = GetInputIsolationGroup();



            // Sensor bytes are written whenever BaseType is a sensor. Thresholds come through the
            // getters, so a CO sensor with a stored pre-alarm of 0 sends 3.
            if (DeviceCommunicator.Utils.Utilities.IsSensor(BaseType))
            {
                bytesReturned[index++] = Convert.ToByte(DPreAlarm);
                bytesReturned[index++] = Convert.ToByte(DFullAlarm);
                bytesReturned[index++] = Convert.ToByte(NPreAlarm);
                bytesReturned[index++] = Convert.ToByte(NFullAlarm);

                // Checking InputPointAct rather than sentAct gives the same answer, since sentAct
                // is replaced only by another disablement action.
                if (IsDisablementGroup(InputPointAct))
                {
                    bytesReturned[index++] = Convert.ToByte(acted_group);
                }
                bytesReturned[index++] = Convert.ToByte(ZoneRefNo);
                bytesReturned[index++] = Convert.ToByte(EventID);
            }
            else
            {

                if (IsDisablementGroup(InputPointAct))
                {
                    bytesReturned[index++] = Convert.ToByte(acted_group);
                }
                bytesReturned[index++] = Convert.ToByte(ZoneRefNo);
            }
            Array.Resize(ref bytesReturned, index);
            return bytesReturned;
        }

        /// <summary>
        /// Any action other than DisableGroup1 yields 2; callers in this class pass only
        /// disablement actions.
        /// </summary>
        private int GetActedGroup(InputPointAction inputAct)
        {
            int disablementGrp = 2;//B as default
            if (inputAct == InputPointAction.DisableGroup1)
            {
                disablementGrp = 1;//A
            }
            return disablementGrp;
        }

        /// <summary>
        /// Packs the options byte in the layout GetInputPointOptions reads: group in bits 0 and 1,
        /// LED mimic in bit 5, latching in bit 6, and bits 2 to 4 and 7 cleared. Example: a group
        /// converting to 2 with both flags set gives 0x62.
        /// </summary>
        private byte GetInputIsolationGroup()
        {
            byte inputPointOptions = 0;
            inputPointOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<short>(inputPointOptions, Convert.ToInt16(InputIsolatedGrp),
                Constants.FIXED_ZERO, 2);

            BitArray bitarr = new BitArray(new byte[] { inputPointOptions });//options            
            bitarr.Set(2, false);
            bitarr.Set(3, false);
            bitarr.Set(4, false);
            bitarr.Set(5, LEDMimic);
            bitarr.Set(6, IsLatched);
            bitarr.Set(7, false);

            byte value = 0x00;
            // Rebuilds the byte from the bit array, with bit i contributing 1 << i.
            for (var i = 0; i != 8; i++)
                if (bitarr[i])
                    value |= (byte)(1 << i);


            return value;
        }

        /// <summary>
        /// Parses an output point packet; IsOnboardOutput, Family and BaseType must be set first,
        /// since they decide which bytes are read.
        /// </summary>
        public void OutputPointDetails(byte[] byteData)
        {
            int index = Constants.ADDITIONAL_UTIL;

            if (IsOnboardOutput)
            {
                // Onboard outputs skip the placeholder in the loop position and read the output
                // action from the address position.
                index++;
                OutputPointAction = (DataAccess.OutputPointAction)byteData[index++];
            }
            else
            {
                //loop & Device Address 
                LoopNumber = Convert.ToInt32(byteData[index++]);
                DeviceAddress = Convert.ToString(byteData[index++]);
            }

            SubAddress = Convert.ToInt32(byteData[index++]);

            ZoneNumber = Convert.ToInt32(byteData[index++]);

            PatternNumber = byteData[index++];


            // Options byte: isolation group in bits 0 and 1, and the sounder, pulseable,
            // evacuable, silenceable and monitored flags in bits 3 to 7.
            GetOutputPointOptions(byteData[index++]);



            // Only XPLORER-family sounders read the extra bytes, and only when the packet is at
            // least 12 bytes long; every other device goes straight to the zone reference.
            if (byteData.Length >= 12 && Family == DeviceCommunicator.Utils.DeviceFamily.APSounderFamily_XPLORER && BaseType == DeviceCommunicator.Utils.BaseType.SND)
            {
                // Mode and level share one byte, so index advances on the second extract; the byte
                // after it is skipped unread.
                Mode = DeviceCommunicator.Utils.Utilities.extract<byte>(byteData[index], 0, 6);
                level = DeviceCommunicator.Utils.Utilities.extract<byte>(byteData[index++], 6, 8);
                index++;
                ZoneRefNo = byteData[index++];
            }
            else
            {
                ZoneRefNo = byteData[index++];
            }



        }

        /// <summary>
        /// BitArray index 0 is the least significant bit; bit 2 is not read.
        /// </summary>
        private void GetOutputPointOptions(byte data)
        {
            BitArray uplinkOptions = new BitArray(new byte[]
                    {
                        data
                    });

            //01 for 'Area A' 10 for 'Area B' 11 for 'Both'

            OutPutIsolatedGrp = (DataAccess.IsolationGroup)(DeviceCommunicator.Utils.Utilities.extract<byte>(data, Constants.FIXED_ZERO, 2));
            IsSounder = uplinkOptions.Get(3);
            IsPulseable = uplinkOptions.Get(4);
            IsEvacuable = uplinkOptions.Get(5);
            IsSilenceable = uplinkOptions.Get(6);
            IsMonitored = uplinkOptions.Get(7);

        }

        /// <summary>
        /// Writes the layout OutputPointDetails reads, starting at index 0 with the onboard
        /// placeholder when IsOnboardOutput is set, and trims the 100-byte buffer at the end.
        /// </summary>
        public byte[] GetBytesOutputPointDetails()
        {
            byte[] bytesReturned = new byte[100];
            int index = 0;

            if (IsOnboardOutput)
            {
                bytesReturned[index++] = 0;
                bytesReturned[index++] = Convert.ToByte(OutputPointAction);
            }
            else
            {
                bytesReturned[index++] = Convert.ToByte(LoopNumber);

                bytesReturned[index++] = Convert.ToByte(DeviceAddress);
            }
            bytesReturned[index++] = Convert.ToByte(SubAddress);
            bytesReturned[index++] = Convert.ToByte(ZoneNumber);

            bytesReturned[index++] = Convert.ToByte(PatternNumber);

            bytesReturned[index++] = GetOutputIsolationGroup();

            // The mode/level byte and a zero byte are written for the same devices the parser
            // reads them for: sounders of the XPLORER family.
            if (Family == DeviceCommunicator.Utils.DeviceFamily.APSounderFamily_XPLORER && BaseType == DeviceCommunicator.Utils.BaseType.SND)
            {
                byte sensDur = 0;
                // Mode goes in the low six bits and level in the bits from 6 to 8, the inverse of
                // the parser's two extracts.
                sensDur = (byte)DeviceCommunicator.Utils.Utilities.Insert<int>((short)sensDur, Mode, Constants.FIXED_ZERO, 6);
                sensDur = (byte)DeviceCommunicator.Utils.Utilities.Insert<int>((short)sensDur, level, 6, 8);

                bytesReturned[index++] = sensDur;
                bytesReturned[index++] = 0;
            }
            bytesReturned[index++] = Convert.ToByte(ZoneRefNo);


            Array.Resize(ref bytesReturned, index);
            return bytesReturned;
        }
        /// <summary>
        /// Mirror of GetOutputPointOptions: group in bits 0 and 1, bit 2 cleared, and the five
        /// flags in bits 3 to 7. Example: a group converting to 1 with only IsMonitored set gives
        /// 0x81.
        /// </summary>
        private byte GetOutputIsolationGroup()
        {
            byte outputPointOptions = 0;
            outputPointOptions = (byte)DeviceCommunicator.Utils.Utilities.Insert<short>((short)outputPointOptions, Convert.ToInt16(OutPutIsolatedGrp),
                Constants.FIXED_ZERO, 2);
            BitArray bitarr = new BitArray(new byte[] { outputPointOptions });//options            
            bitarr.Set(2, false);
            bitarr.Set(3, IsSounder);
            bitarr.Set(4, IsPulseable);
            bitarr.Set(5, IsEvacuable);
            bitarr.Set(6, IsSilenceable);
            bitarr.Set(7, IsMonitored);

            byte value = 0x00;
            for (var i = 0; i != 8; i++)
                if (bitarr[i])
                    value |= (byte)(1 << i);


            return value;
        }




    }
}
