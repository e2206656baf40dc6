/*
 * Holds one device's configuration as a SQLite-mapped model and converts it to and from the byte
 * payloads for device details, location text, input points and output points. The parsers start
 * reading at offset 4 and write through the same properties the encoders read, so a parsed model
 * can be encoded again in matching field order starting at offset 0. Layout choices depend on
 * state set beforehand: IsOnboardInput, IsOnboardOutput, BaseType and Family must already hold the
 * right values before InputPointDetails, OutputPointDetails or the matching GetBytes methods run.
 * The zone, pattern and loop numbers pass through related detail objects that are created when
 * first needed.
 */
using DataAccess;
using DeviceCommunicator.Utils;
using SQLite;
using System;
using System.Collections;
using System.Text;

namespace WelnoTec.Model
{
    /// <summary>
    /// Properties without [Ignore] map to SQLite columns. ZoneNumber, PatternNumber and LoopNumber
    /// are marked [Ignore], so their values live only in the related detail objects in memory.
    /// </summary>
    public class DeviceDetailModel : BaseDetailsModel
    {
        /// <summary>
        /// These four fields store the alarm thresholds exactly as they were set. The getters below
        /// replace out-of-range stored values with per-type defaults, so a read can return a
        /// different number than the one last assigned.
        /// </summary>
        private int dPAlarm;
        private int dFAlarm;
        private int nPAlarm;
        private int nFAlarm;

        /// <summary>
        /// Gets or sets Sub Address of the device
        /// </summary>
        public int SubAddress { get; set; } = 1;
        public InputPointAction InputPointAct { get; set; } = InputPointAction.NoAction;
        public IsolationGroup InputIsolatedGrp { get; set; } = IsolationGroup.NoGroup;
        public bool LEDMimic { get; set; } = false;

        /// <summary>
        /// Only this constructor calls InitializeDefaultValues. The EntityModel and byte-array
        /// constructors leave IsLatched at whatever the base class or the parser sets.
        /// </summary>
        public DeviceDetailModel()
        {
            InitializeDefaultValues();
        }

        /// <summary>
        /// The property initializers already set the action and group. The line that matters here
        /// is IsLatched = true, which a new device gets before any options byte is parsed.
        /// </summary>
        private void InitializeDefaultValues()
        {
            InputPointAct = InputPointAction.NoAction;
            InputIsolatedGrp = IsolationGroup.NoGroup;
            IsLatched = true;
        }

        /// <summary>
        /// Builds the model from a stored entity through the base constructor. It does not set
        /// IsLatched to true.
        /// </summary>
        public DeviceDetailModel(EntityModel model) : base(model) { }

        public Group DeviceGroup { get; set; }

        public string DeviceAddress { get; set; }

        public string Description { get; set; }

        public string DeviceType { get; set; }

        public int LoopID { get; set; }

        public int EventID { get; set; }

        public DevCategory DeviceCategory { get; set; }

        public BaseType BaseType { get; set; }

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

        public DeviceAction Action { get; set; }

        public int Mode { get; set; }

        public int level { get; set; }

        public int PatternID { get; set; }

        public int AppVersion { get; set; }

        public int ZoneID { get; set; }

        /// <summary>
        /// [Ignore] keeps these related objects out of the SQLite table. They are filled lazily by
        /// the ZoneNumber, PatternNumber and LoopNumber setters.
        /// </summary>
        [Ignore]
        public LoopDetailsModel LoopDetails { get; set; }

        [Ignore]
        public ZoneDetailsModel ZoneDetails { get; set; }

        [Ignore]
        public PatternDetailsModel PatternDetails { get; set; }

        public DeviceFamily Family { get; set; }

        public int RawType { get; set; }

        public int PCSpecifier { get; set; }

        public bool IsRemoteLEDSounder { get; set; }

        public int NumberOfInputPoints { get; set; }

        public int NumberOfOutputPoints { get; set; }

        public OnboardInputs OnboardInput { get; set; }

        public bool IsOnboardInput { get; set; }

        public bool IsOnboardOutput { get; set; }

        public int InputSubAddress { get; set; }

        public int ZoneRefNo { get; set; }

        public OutputPointDetails.OutputPointAction OutputPointAction { get; set; }

        public IsolationGroup OutPutIsolatedGrp { get; set; }

        public string IsoGroup { get; set; }

        public string OutputZoneRefNo { get; set; }

        /// <summary>
        /// Provides Zone number for the device
        /// </summary>
        [Ignore]
        public int ZoneNumber
        {
            get
            {
                // With no ZoneDetails attached, the zone number reads as 1, not 0.
                if (ZoneDetails != null)
                {
                    return ZoneDetails.ZoneNumber;
                }
                return 1;
            }
            set
            {
                // Creates ZoneDetails on first write, so assigning a zone number never fails on a
                // null object and later reads return the value just set.
                if (ZoneDetails == null)
                {
                    ZoneDetails = new ZoneDetailsModel();
                }
                ZoneDetails.ZoneNumber = value;
            }
        }

        /// <summary>
        /// Provides Pattern Number for the device
        /// </summary>
        [Ignore]
        public int PatternNumber
        {
            get
            {
                // With no PatternDetails attached, the pattern number reads as 1.
                if (PatternDetails != null)
                {
                    return PatternDetails.PatternNumber;
                }
                return 1;
            }
            set
            {
                if (PatternDetails == null)
                {
                    PatternDetails = new PatternDetailsModel();
                    PatternDetails.PatternNumber = value;
                }

            }
        }

        [Ignore]
        public int LoopNumber
        {
            get
            {
                if (LoopDetails != null)
                {
                    // Parses the number out of the loop name. For example, "Loop 3" loses "Loop",
                    // is trimmed to "3" and returns 3. A name with other text in it makes
                    // Convert.ToInt32 throw FormatException.
                    string temp = LoopDetails.LoopName.Replace("Loop", "").Trim();
                    return Convert.ToInt32(temp);
                }
                return 1;
            }
            set
            {
                // Builds the name as "Loop " plus the number, which is the form the getter parses
                // back. For example, 2 becomes "Loop 2".
                if (LoopDetails == null)
                {
                    LoopDetails = new LoopDetailsModel();
                    LoopDetails.LoopName = "Loop " + value;
                }
            }
        }

        /// <summary>
        /// For optical smoke and heat detectors, any stored value below 80 reads as 80; for
        /// example, a stored 50 returns 80. Beam detectors read 3 and multisensor heat reads 4 when
        /// the stored value is below 1. All other base types return the stored value unchanged.
        /// </summary>
        public int DPreAlarm
        {
            get
            {
                int defValue = dPAlarm;

                switch (BaseType)
                {
                    case BaseType.OpticalSmokeDetector:
                    case BaseType.HeatDetector:
                        defValue = dPAlarm < 80 ? 80 : dPAlarm;
                        break;

                    case BaseType.OpticalBeamDetector:
                        defValue = dPAlarm < 1 ? 3 : dPAlarm;
                        break;

                    case BaseType.MultsensorHeat:
                        defValue = dPAlarm < 1 ? 4 : dPAlarm;
                        break;

                    default:
                        break;
                }
                return defValue;
            }
            set
            {
                dPAlarm = value;
            }
        }

        /// <summary>
        /// Uses the same floor as DPreAlarm but with full-alarm defaults. Smoke and heat values
        /// below 80 read as 100, so a stored 0 returns 100. Beam values below 1 read as 4 and
        /// multisensor heat as 5.
        /// </summary>
        public int DFullAlarm
        {
            get
            {
                int defValue = dFAlarm;

                switch (BaseType)
                {
                    case BaseType.OpticalSmokeDetector:
                    case BaseType.HeatDetector:
                        defValue = dFAlarm < 80 ? 100 : dFAlarm;
                        break;

                    case BaseType.OpticalBeamDetector:
                        defValue = dFAlarm < 1 ? 4 : dFAlarm;
                        break;

                    case BaseType.MultsensorHeat:
                        defValue = dFAlarm < 1 ? 5 : dFAlarm;
                        break;

                    default:
                        break;
                }
                return defValue;
            }
            set
            {
                dFAlarm = value;
            }
        }

        /// <summary>
        /// Follows the same rule as DPreAlarm: 80 for smoke and heat below 80, 3 for beam and 4 for
        /// multisensor heat below 1.
        /// </summary>
        public int NPreAlarm
        {
            get
            {
                int defValue = nPAlarm;

                switch (BaseType)
                {
                    case BaseType.OpticalSmokeDetector:
                    case BaseType.HeatDetector:
                        defValue = nPAlarm < 80 ? 80 : nPAlarm;
                        break;

                    case BaseType.OpticalBeamDetector:
                        defValue = nPAlarm < 1 ? 3 : nPAlarm;
                        break;

                    case BaseType.MultsensorHeat:
                        defValue = nPAlarm < 1 ? 4 : nPAlarm;
                        break;

                    default:
                        break;
                }
                return defValue;
            }
            set
            {
                nPAlarm = value;
            }
        }
        /// <summary>
        /// Follows the same rule as DFullAlarm: 100 for smoke and heat below 80, 4 for beam and 5
        /// for multisensor heat below 1.
        /// </summary>
        public int NFullAlarm
        {
            get
            {
                int defValue = nFAlarm;

                switch (BaseType)
                {
                    case BaseType.OpticalSmokeDetector:
                    case BaseType.HeatDetector:
                        defValue = nFAlarm < 80 ? 100 : nFAlarm;
                        break;

                    case BaseType.OpticalBeamDetector:
                        defValue = nFAlarm < 1 ? 4 : nFAlarm;
                        break;

                    case BaseType.MultsensorHeat:
                        defValue = nFAlarm < 1 ? 5 : nFAlarm;
                        break;

                    default:
                        break;
                }
                return defValue;
            }
            set
            {
                nFAlarm = value;
            }
        }
       

        #region Request and Response Methods

        /// <summary>
        /// Update device details
        /// </summary>
        /// <param name="isDeviceDetails"></param>
        /// <param name="data"></param>
        public DeviceDetailModel(bool isDeviceDetails, byte[] data)
        {
            UpdateDeviceDetials(isDeviceDetails, data);
        }

        /// <summary>
        /// Update Device details
        /// </summary>
        /// <param name="isDeviceDetails"></param>
        /// <param name="data"></param>
        public void UpdateDeviceDetials(bool isDeviceDetails, byte[] data)
        {
            // The first four bytes of the response are skipped; the device fields start at offset
            // 4.
            int index = 4;
            BitArray bitAddress = new BitArray(8);
            if (!isDeviceDetails)
            {
                LoopNumber = data[index++];
                DeviceAddress = Convert.ToString(data[index++]);
                SubAddress = data[index++];
                // Finds the first 253 byte anywhere in the array. The text is taken to end two
                // bytes before it. For example, with 253 at position 20 and index 7, the
                // description is the 11 bytes from 7 through 17.
                int position = Array.IndexOf(data, (byte)253);
                int locationLength = position - 2 - index;
                // If no 253 byte exists, IndexOf returns -1 and the length goes negative.
                // GetString then throws, and the catch below turns the result into an empty
                // description.
                try
                {
                    Description = Encoding.UTF8.GetString(data, index, locationLength);
                }
                catch (Exception)
                {
                    Description = string.Empty;
                }
            }
            else
            {
                LoopNumber = data[index++];
                DeviceAddress = Convert.ToString(data[index++]);
                // One byte carries both BaseType and Family through two extract calls over
                // different bit ranges. Only the second call advances index, so both read the same
                // byte.
                int extracted = Utilities.extract(data[index], 0, 5);
                BaseType = (BaseType)extracted;
                extracted = Utilities.extract(data[index++], 5, 7);
                Family = (DeviceFamily)extracted;
                RawType = data[index++];
                // The next byte is split the same way: PCSpecifier comes from its lower bits and
                // the remote LED sounder flag from a higher bit. Any nonzero value sets the flag.
                PCSpecifier = Utilities.extract(data[index], 0, 6);
                extracted = Utilities.extract(data[index++], 6, 7);
                IsRemoteLEDSounder = (extracted > 0) ? true : false;
                NumberOfInputPoints = data[index++];
                NumberOfOutputPoints = data[index++];
            }
        }

        /// <summary>
        /// Collect the byte data for request
        /// </summary>
        /// <param name="isDeviceDetailsRequest"></param>
        /// <returns></returns>
        public byte[] GetBytesDeviceDetails(bool isDeviceDetailsRequest = false)
        {
            // Writes into a 100-byte scratch buffer, then Array.Resize trims it to the bytes
            // actually written, so callers receive only the payload.
            byte[] byteData = new byte[100];
            int index = 0;
            byteData[index++] = Convert.ToByte(LoopNumber);
            // DeviceAddress is a string, and Convert.ToByte parses it. A null address gives 0,
            // while text that is not a number from 0 to 255 throws. LoopNumber above 255 also
            // throws OverflowException.
            byteData[index++] = Convert.ToByte(DeviceAddress);

            short devInputOutput = 0;
            short devtype = 0;
            if (isDeviceDetailsRequest)
            {
                // The request flag goes into the high bit range of the third byte and BaseType
                // into the low range, so one byte tells the receiver which layout follows.
                devInputOutput = Utilities.Insert(devInputOutput, isDeviceDetailsRequest, 7, 8);
                devInputOutput = Utilities.Insert(devInputOutput, BaseType, 0, 6);
                byteData[index++] = Convert.ToByte(devInputOutput);

                devtype = Utilities.Insert(devtype, Family, 0, 2);
                byteData[index++] = (byte)Utilities.Insert(devtype, 0, 2, 8);
                devtype = 0;
                devtype = Utilities.Insert(devtype, NumberOfInputPoints, 0, 3);
                devtype = Utilities.Insert(devtype, NumberOfOutputPoints, 3);

                byteData[index++] = Convert.ToByte(devtype);
            }
            else
            {
                // For the location request, the flag is false and the type bits are zero, followed
                // directly by the description bytes.
                devInputOutput = Utilities.Insert(devInputOutput, isDeviceDetailsRequest, 7, 8);
                devInputOutput = Utilities.Insert(devInputOutput, 0, 0, 6);
                byteData[index++] = Convert.ToByte(devInputOutput);

                byte[] deviceLocation = Description.GetBytes();
                Array.Copy(deviceLocation, 0, byteData, index, deviceLocation.Length);
                index += deviceLocation.Length;
            }

            Array.Resize(ref byteData, index);

            return byteData;
        }

        /// <summary>
        /// Input Point details request
        /// </summary>
        /// <param name="byteData"></param>
        public void InputPointDetails(byte[] byteData)
        {
            int index = 4;
            IsolationGroup isGrp = IsolationGroup.NoGroup;
            // An onboard input has no loop or address. One byte is skipped and the next holds the
            // onboard input, so both branches consume two bytes and the offsets that follow line
            // up.
            if (IsOnboardInput)
            {
                index++;
                OnboardInput = (OnboardInputs)byteData[index++];
            }
            else
            {
                LoopNumber = byteData[index++];
                DeviceAddress = Convert.ToString(byteData[index++]);
            }
            SubAddress = Convert.ToInt32(byteData[index++]);
            ZoneNumber = Convert.ToInt32(byteData[index++]);
            byte inDriven = byteData[index++];
            if (inDriven >= 23) /* 23 to 255 */
                InputPointAct = InputPointAction.NoAction;
            else
                InputPointAct = (InputPointAction)inDriven;

            // Decodes the options byte into InputIsolatedGrp, LEDMimic and IsLatched before the
            // variable-length tail is read.
            GetInputPointOptions(byteData[index++]);
            // The threshold block is read only for sensor base types when at least six more bytes
            // are present. Otherwise the tail is just the optional group byte and ZoneRefNo.
            // BaseType must already be set for this choice to be right.
            if (byteData.Length >= (index + 6) && Utilities.IsSensor(BaseType))
            {
                // The setters store these raw bytes. Reads through the getters still apply the
                // per-type defaults, so a 0 received for a smoke detector reads back as 80 or 100.
                DPreAlarm = Convert.ToInt32(byteData[index++]);
                DFullAlarm = Convert.ToInt32(byteData[index++]);
                NPreAlarm = Convert.ToInt32(byteData[index++]);
                NFullAlarm = Convert.ToInt32(byteData[index++]);
                if (IsDisablementGroup(InputPointAct))
                    isGrp = (IsolationGroup)byteData[index++];
                ZoneRefNo = byteData[index++];
                EventID = byteData[index++];
            }
            else
            {
                if (IsDisablementGroup(InputPointAct))
                    isGrp = (IsolationGroup)byteData[index++];
                ZoneRefNo = byteData[index++];
            }
            // The group byte decides which isolation action is kept. For example, an action byte
            // meaning group 1 with a group byte of Group2 yields Input_in_isolation_group_2. A
            // group byte that is neither Group1 nor Group2 leaves the action as it was read.
            if (IsDisablementGroup(InputPointAct))
            {
                if (isGrp == IsolationGroup.Group1)
                    InputPointAct = InputPointAction.Input_in_isolation_group_1;
                else if (isGrp == IsolationGroup.Group2)
                    InputPointAct = InputPointAction.Input_in_isolation_group_2;
            }
        }

        /// <summary>
        /// True only for the two isolation-group actions, which are the actions whose payloads
        /// carry an extra group byte.
        /// </summary>
        private bool IsDisablementGroup(InputPointAction inAct)
        {
            bool isDis = false;
            if (inAct == InputPointAction.Input_in_isolation_group_1 || inAct == InputPointAction.Input_in_isolation_group_2)
                isDis = true;
            return isDis;
        }


        private void GetInputPointOptions(byte data)
        {
            // BitArray built from a single byte indexes bit 0 as the least significant bit. So bit
            // 5 is 0x20 (LEDMimic) and bit 6 is 0x40 (IsLatched), while the group comes from the
            // lowest bits.
            BitArray bitAddress = new BitArray(new byte[] { data });
            InputIsolatedGrp = (IsolationGroup)Utilities.extract(data, 0, 2);
            LEDMimic = bitAddress.Get(5);
            IsLatched = bitAddress.Get(6);
        }

        /// <summary>
        /// Prepares the request for device configuration
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytesInputPointDetails()
        {
            byte[] byteData = new byte[100];
            int index = 0;
            // Mirrors the parser's onboard layout. A zero byte fills the loop position and the
            // onboard input goes where the address would be.
            if (IsOnboardInput)
            {
                byteData[index++] = 0;
                byteData[index++] = Convert.ToByte(OnboardInput);
            }
            else
            {
                byteData[index++] = Convert.ToByte(LoopNumber);
                byteData[index++] = Convert.ToByte(DeviceAddress);
            }
            byteData[index++] = Convert.ToByte(SubAddress);
            byteData[index++] = Convert.ToByte(ZoneNumber);
            // Both isolation-group actions are sent as the group 1 action code, with the real
            // group carried in a separate byte. The model keeps its own action.
            int actedGrp = 1;
            InputPointAction sentAct = InputPointAct;
            if (IsDisablementGroup(InputPointAct))
            {
                actedGrp = Convert.ToByte(GetActedGroup(InputPointAct));
                sentAct = InputPointAction.Input_in_isolation_group_1;
            }
            byteData[index++] = Convert.ToByte(sentAct);
            byteData[index++] = GetInputIsolationGroup();
            // The sensor test uses the same BaseType check as the parser, so the threshold bytes
            // appear only in layouts the parser expects. The threshold getters send defaults in
            // place of out-of-range stored values.
            if (Utilities.IsSensor(BaseType))
            {
                byteData[index++] = Convert.ToByte(DPreAlarm);
                byteData[index++] = Convert.ToByte(DFullAlarm);
                byteData[index++] = Convert.ToByte(NPreAlarm);
                byteData[index++] = Convert.ToByte(NFullAlarm);
                // Isolation-group actions get the group byte in the same position the parser
                // reads it.
                if (IsDisablementGroup(InputPointAct))
                {
                    byteData[index++] = Convert.ToByte(actedGrp);
                }
                byteData[index++] = Convert.ToByte(ZoneRefNo);
                byteData[index++] = Convert.ToByte(EventID);
            }
            else
            {
                if (IsDisablementGroup(InputPointAct))
                {
                    byteData[index++] = Convert.ToByte(actedGrp);
                }
                byteData[index++] = Convert.ToByte(ZoneRefNo);
            }

            Array.Resize(ref byteData, index);
            return byteData;
        }

        /// <summary>
        /// Maps group 1 to 1 and any other action to 2. It is called only for the two
        /// isolation-group actions, so the result is 1 or 2.
        /// </summary>
        private int GetActedGroup(InputPointAction inputAct)
        {
            int actedGrp = 2;
            if (inputAct == InputPointAction.Input_in_isolation_group_1)
                actedGrp = 1;
            return actedGrp;
        }

        private byte GetInputIsolationGroup()
        {
            // Puts the input group in the low bits, then forces bits 2 to 4 and 7 to zero and sets
            // bit 5 from LEDMimic and bit 6 from IsLatched. This matches the bits
            // GetInputPointOptions reads.
            byte option = 0;
            option = Utilities.Insert(option, Convert.ToInt16(InputIsolatedGrp), 0, 2);
            BitArray data = new BitArray(new byte[] { option });
            data.Set(2, false);
            data.Set(3, false);
            data.Set(4, false);
            data.Set(5, LEDMimic);
            data.Set(6, IsLatched);
            data.Set(7, false);
            byte rOption = 0;
            // Packs the eight bits back into a byte, least significant first. For example, group 1
            // with LEDMimic and IsLatched both true gives 0x61, assuming Insert places the group
            // value in bits 0 and 1.
            for (int i = 0; i != 8; ++i)
            {
                if (data[i])
                {
                    rOption |= (byte)(1 << i);
                }
            }
            return rOption; ;
        }

        public void OutputPointDetails(byte[] byteData)
        {
            int index = 4;
            // Uses the same two-byte prefix as the input parser: a skipped byte and then the
            // onboard output action, or the loop and the address.
            if (IsOnboardOutput)
            {
                index++;
                OutputPointAction = (OutputPointDetails.OutputPointAction)byteData[index++];
            }
            else
            {
                LoopNumber = Convert.ToInt32(byteData[index++]);
                DeviceAddress = Convert.ToString(byteData[index++]);
            }
            SubAddress = Convert.ToInt32(byteData[index++]);
            ZoneNumber = Convert.ToInt32(byteData[index++]);
            // After the options byte, index is 10 for both prefixes, because the tail starts after
            // the header, prefix, sub address, zone, pattern and options bytes.
            PatternNumber = Convert.ToInt32(byteData[index++]);
            GetOutputPointOptions(byteData[index++]);
            // Only hybridized sounder-beacons carry a mode/level byte and one further byte, which
            // the parser skips, before ZoneRefNo. Family and BaseType must already be set for this
            // branch to be chosen.
            if (byteData.Length >= 12 && Family == DeviceFamily.Hybridized && BaseType == BaseType.SoundersBeacon)
            {
                Mode = Utilities.extract(byteData[index], 0, 6);
                level = Utilities.extract(byteData[index++], 6, 8);
                index++;
                ZoneRefNo = byteData[index++];
            }
            else
                ZoneRefNo = byteData[index++];
        }

        /// <summary>
        /// Output options use the low bits for the isolation group and bits 3 to 7 for the sounder,
        /// pulse, evacuate, silence and monitor flags. Bit 2 is not read.
        /// </summary>
        private void GetOutputPointOptions(byte data)
        {
            BitArray bitAddress = new BitArray(new byte[] { data });
            OutPutIsolatedGrp = (IsolationGroup)Utilities.extract(data, 0, 2);
            IsSounder = bitAddress.Get(3);
            IsPulseable = bitAddress.Get(4);
            IsEvacuable = bitAddress.Get(5);
            IsSilenceable = bitAddress.Get(6);
            IsMonitored = bitAddress.Get(7);
        }

        /// <summary>
        /// Prepares the request for device configuration
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytesOutputPointDetails()
        {
            byte[] byteData = new byte[100];
            int index = 0;
            // The onboard output prefix is a zero byte followed by the action, matching the byte
            // the parser skips and then reads.
            if (IsOnboardOutput)
            {
                byteData[index++] = 0;
                byteData[index++] = Convert.ToByte((OutputPointAction));
            }
            else
            {
                byteData[index++] = Convert.ToByte(LoopNumber);
                byteData[index++] = Convert.ToByte(DeviceAddress);
            }
            byteData[index++] = Convert.ToByte(SubAddress);
            byteData[index++] = Convert.ToByte(ZoneNumber);
            byteData[index++] = Convert.ToByte(PatternNumber);
            byteData[index++] = GetOutputIsolationGroup();
            // Hybridized sounder-beacons get the mode/level byte and a zero pad, as their replies
            // carry them.
            if (Family == DeviceFamily.Hybridized && BaseType == BaseType.SoundersBeacon)
            {
                byte hybridResult = 0;
                // Mode fills the low six bits and level starts at bit 6, which are the ranges the
                // parser extracts them from.
                hybridResult = Utilities.Insert(hybridResult, Mode, 0, 6);
                hybridResult = Utilities.Insert(hybridResult, level, 6);
                byteData[index++] = hybridResult;
                byteData[index++] = 0;
            }
            byteData[index++] = Convert.ToByte(ZoneRefNo);

            Array.Resize(ref byteData, index);
            return byteData;
        }

        /// <summary>
        /// Builds the options byte in reverse of GetOutputPointOptions. Bit 2 is always written as
        /// zero, and the five flags go to bits 3 to 7.
        /// </summary>
        private byte GetOutputIsolationGroup()
        {
            byte option = 0;
            option = Utilities.Insert(option, Convert.ToInt16(OutPutIsolatedGrp), 0, 2);
            BitArray data = new BitArray(new byte[] { option });
            data.Set(2, false);
            data.Set(3, IsSounder);
            data.Set(4, IsPulseable);
            data.Set(5, IsEvacuable);
            data.Set(6, IsSilenceable);
            data.Set(7, IsMonitored);
            byte rOption = 0;
            for (int i = 0; i != 8; ++i)
            {
                if (data[i])
                {
                    rOption |= (byte)(1 << i);
                }
            }
            return rOption; 
        }
        #endregion
    }
}
