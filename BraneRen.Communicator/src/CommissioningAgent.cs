/*
 * Runs one panel operation, chosen by the profile action in the payload: a login check, reading or
 * setting the date and time, a capability check, or sending or receiving a whole commissioning
 * profile. Each operation clears reqCommandList, queues command objects through
 * initializeRequestPacket and sends them as one batch through SendPacketsList. SendPacketsList
 * frames each command and hands the bytes to the connected device, with this object as the
 * progress sink. The replies come back as a list of byte frames, and OnResponseComplete routes
 * them to a parser chosen by the same action. Fields such as IsDeviceDetails, NumberOfLoops,
 * IsPreConfiguredKit, masterDevices and cf carry state from polling to request building to
 * parsing, so those steps must keep the order each branch uses.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using BraneRen.Communicator.Command;
using BraneRen.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Honeywell.EVVOTRO.Tools.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


namespace BraneRen.Communicator
{
    /// <summary>
    /// Implements IProgress so the connected device can report back while SendPackets runs. The
    /// action is fixed in the constructor, and executeAction runs only that one.
    /// </summary>
    class CommissioningAgent : IProgress<Dictionary<string, object>>
    {
        private IConnectedDevice mConnectedDevice;
        private IRequestor<object> mRequestor;



        /// <summary>
        /// Commands for the next batch. Every operation clears this list before queuing, because
        /// SendPacketsList sends whatever it holds.
        /// </summary>
        private List<ICommand> reqCommandList = new List<ICommand>();
        /// <summary>
        /// Byte buffer rebuilt on each send from the queued commands.
        /// </summary>
        private List<Byte[]> requestBytesList = new List<byte[]>();
        private readonly int SEND_RECEIVE_COMMISSION_PROFILE_REQ = 2001;
        private int mCurrentCommand = 0;
        /// <summary>
        /// Tells the device ID commands and the device ID parser which pass a frame belongs to:
        /// true for the details pass and false for the later description pass.
        /// </summary>
        private bool IsDeviceDetails = true;

        /// <summary>
        /// Byte offsets within a response frame: the command code is at 3, the loop number at 4 and
        /// the device address at 5.
        /// </summary>
        private const int COMMAND_POSITION = 3;
        private const int DEV_ADDRESS_POSITION = 5;
        private const int LOOP_NUMBER_POSITION = 4;
        /// <summary>
        /// Each loop has addresses 1 to 199. UNUSED_DEVICE_ADDRESS is skipped when reading, and
        /// MODULE_STARTADDRESS is where output point reads begin.
        /// </summary>
        private const int NUMBER_OF_DEVICE_ADDRESSES = 199;
        private const int NUMBER_OF_ZONES = 160;
        private const int NUMBER_OF_PATTERNS = 40;
        private const int INPUT_POINT_DETAIL_PACKET_LENGTH = 18;
        /// <summary>
        /// On a pre-configured kit, addresses 50 to 99 count as pre-configured sensors and 150 to
        /// 199 as pre-configured modules. A kit is recognised when the capability reply reports
        /// exactly these two maxima.
        /// </summary>
        private const int PRECONFIG_INPUTDEVICE = 49;
        private const int PRECONFIG_OUTPUTDEVICE = 149;
        /// <summary>
        /// UNUSED_DEVICE_ADDRESS is also passed as the delay argument to most SendPacketsList
        /// calls.
        /// </summary>
        private const int UNUSED_DEVICE_ADDRESS = 100;
        private const int MODULE_STARTADDRESS = 101;
        private const int PRECONFIG_OUTPUTDEVICEMAX = 199;

        /// <summary>
        /// The profile being sent, taken from the payload, or the profile the receive parsers fill
        /// in, which ReceiveCommissioningProfile then saves.
        /// </summary>
        private CommissioningProfile cf = new CommissioningProfile();
        private ProfileAction mProfileAction = ProfileAction.NONE;
        /// <summary>
        /// Access code sent with GetPanelInitateTransfer. This initial value is used when the
        /// payload supplies none.
        /// </summary>
        private int level3AccessCode = 9898;
        /// <summary>
        /// Panel id used by the receive actions. It stays int.MinValue when the request data is not
        /// an integer, and that value is then copied into cf.Id and into the PanelID of every zone
        /// and pattern.
        /// </summary>
        private int mPanelID = int.MinValue;
        DateTime dateTime;

        /// <summary>
        /// Devices found while a received profile is parsed, keyed first by loop number and then by
        /// device address. OnResponseComplete flattens this map into cf.
        /// </summary>
        Dictionary<int, Dictionary<int, DeviceDetailModel>> masterDevices;
        /// <summary>
        /// Timer slots parsed from the replies. GetDetectorTimerModel turns them into one timer
        /// model.
        /// </summary>
        List<DetectionTimer> detectionTimers;
        /// <summary>
        /// This flag and clearingConfig only change the status text that Report passes on.
        /// </summary>
        private bool retryingCA = false;
        bool clearingConfig = false;
        /// <summary>
        /// Number of loops to read or write. It is set from the capability reply, and
        /// ReceiveCommissioningProfile uses it as its loop count.
        /// </summary>
        int NumberOfLoops = 1;

        /// <summary>
        /// Set from the capability reply. It narrows which addresses are sent or read.
        /// </summary>
        bool IsPreConfiguredKit = false;
        /// <summary>
        /// Languages taken from the receive capability poll. GetLanguageUsed maps the panel's
        /// 1-based language selection through this list.
        /// </summary>
        List<PanelLanguage> SupportedLanguage = new List<PanelLanguage>();

        /// <summary>
        /// Reads the device, action, access code and request data from the payload, and a missing
        /// key leaves the default in place. REQUEST_DATA means something different for each action,
        /// so the switch below interprets it per action.
        /// </summary>
        public CommissioningAgent(IRequestor<object> requestor, Dictionary<string, object> payload)
        {
            mRequestor = requestor;
            Object value = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out value);
            mConnectedDevice = value as IConnectedDevice;

            Object actionEnumo;
            payload.TryGetValue(CommandImplementors.SendCommissioningProfile.PROFILE_ACTION, out actionEnumo);
            if ((actionEnumo != null) && (actionEnumo is ProfileAction))
            {
                mProfileAction = (ProfileAction)actionEnumo;
            }

            Object level3Access = null;
            if (payload.TryGetValue(CommandImplementors.SendCommissioningProfile.LEVEL3ACCESS_CODE, out level3Access))
            {
                // An empty string keeps the default code instead of reaching Convert.ToInt32.
                if (level3Access != null && !string.IsNullOrEmpty(Convert.ToString(level3Access)))
                    level3AccessCode = Convert.ToInt32(level3Access);
            }

            Object requestData;
            payload.TryGetValue(PayloadBuilder.REQUEST_DATA, out requestData);
            switch (mProfileAction)
            {
                case ProfileAction.NONE:
                    break;
                case ProfileAction.LEVEL3_LOGIN:
                    // For a login, the request data replaces any LEVEL3ACCESS_CODE value.
                    // int.Parse throws if the data is not numeric text.
                    level3AccessCode = int.Parse(Convert.ToString(requestData));
                    break;
                case ProfileAction.RECEIVE_CONFIG:
                case ProfileAction.RECEIVE_HARDCODED_CONFIG:
                    int panelID;
                    // Non-numeric request data leaves mPanelID at int.MinValue.
                    if (int.TryParse(Convert.ToString(requestData), out panelID))
                        mPanelID = panelID;
                    break;
                case ProfileAction.SEND_CONFIG:
                case ProfileAction.SEND_HARDCODED_CONFIG:
                    // The profile arrives either inline or as a row id, in which case it is loaded
                    // through the persistence layer. Any other type keeps the empty profile from
                    // the field initializer.
                    if (requestData is CommissioningProfile)
                    {
                        cf = requestData as CommissioningProfile;
                    }
                    else if (requestData is int)
                    {
                        int panelRowID = (int)requestData;
                        object cProfile = DataPersistence.HydraPersistenceInstance.PerformOperation<CommissioningProfile>(typeof(CommissioningProfileAccess), BaseDataAccess.GET, new object[] { panelRowID });
                        cf = (CommissioningProfile)cProfile;
                    }
                    break;
                case ProfileAction.SET_DATETIME:
                    // A missing value or one that is not a DateTime leaves default(DateTime), and
                    // SetDateTime then sends that value.
                    dateTime = default(DateTime);
                    if (requestData != null && requestData is DateTime)
                    {
                        dateTime = (DateTime)requestData;
                    }
                    break;
                case ProfileAction.GETDATETIME:
                    break;
                case ProfileAction.PANEL_LEVEL3_CHECK:
                    break;
            }
            // Created once per agent rather than once per parse, so devices collect here for the
            // agent's whole lifetime.
            masterDevices = new Dictionary<int, Dictionary<int, DeviceDetailModel>>();
        }
        
        bool _IsCommandCancelled = false;
        /// <summary>
        /// Sets the flag that the polling loops in SendCommissioningProfile and
        /// ReceiveCommissioningProfile check, and asks the device to abandon the send in progress.
        /// Only SendCommissioningProfile clears the flag again, at its start.
        /// </summary>
        internal void CancelCurrentCommand()
        {
            _IsCommandCancelled = true;
            if (mConnectedDevice != null)
            {
                mConnectedDevice.CancelCurrentCommand();
            }
        }
        /// <summary>
        /// Polls for the capability reply. The counter runs from 0 to 5, and the break fires after
        /// the send made with cnt at 5, so there are at most six attempts, 200 ms apart. On a
        /// match, OnResponseComplete parses the capabilities if the last poll reported no error.
        /// With no match, the result is null.
        /// </summary>
        public object CheckPanelLevel3(out Error error)
        {
            object result = null;
            List<Byte[]> lResponses = new List<byte[]>();
            bool IsPacketReceived = false;
            int cnt = 0;
            do
            {
                reqCommandList.Clear();
                initializeRequestPacket(new GetPanelCapabilities());
                lResponses = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                if (lResponses.Count > 0)
                {
                    foreach (Byte[] response in lResponses)
                    {
                        // This is the command code from which PanelCapabilities is built in the
                        // send and receive polls.
                        if (response[COMMAND_POSITION] == (byte)8 + 0xc3)
                        {
                            IsPacketReceived = true;
                            break;
                        }
                    }
                }
                if (cnt > 4)
                {
                    break;
                }
                cnt++;
                Task.Delay(200).Wait();
            } while (IsPacketReceived != true);
            if (!IsPacketReceived)
            {
                return null;
            }
            if (error == null && lResponses.Count > 0)
            {
                result = OnResponseComplete(lResponses, mProfileAction, out error);
            }
            return result;
        }
        /// <summary>
        /// Sends the login code between an initiate transfer and an end transfer. Two or more
        /// replies go straight to parsing, and no reply at all returns null. With exactly one
        /// reply, capability polls run up to six times, one second apart, and append their frames.
        /// Parsing runs whether or not a capability frame turned up. The login result still comes
        /// from the first frame, which is the batch's own reply.
        /// </summary>
        public object Level3AccessProfile(int level3Access, out Error error)
        {
            object result = null;
            reqCommandList.Clear();
            List<Byte[]> lResponses;
            List<Byte[]> lResponses1;
            bool IscapabilityAvailible = false;
            initializeRequestPacket(new GetPanelInitateTransfer(level3Access));
            initializeRequestPacket(new EndTransferCommand());
            lResponses = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
            if (lResponses.Count == 0)
            {
                return null;
            }
            if (lResponses.Count < 2)
            {
                int i = 0;
                do
                {
                    reqCommandList.Clear();
                    retryingCA = true;
                    initializeRequestPacket(new GetPanelCapabilities());
                    lResponses1 = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                    foreach (var v in lResponses1)
                    {
                        lResponses.Add(v);
                    }
                    if (lResponses.Count > 0)
                    {
                        foreach (Byte[] response in lResponses)
                        {
                            // A frame counts as a match if it carries the capability command code
                            // or if its command byte equals MODULE_STARTADDRESS.
                            if ((response[3] == 8 + 0xc3) || (response[3] == MODULE_STARTADDRESS))
                            {
                                IscapabilityAvailible = true;
                            }
                        }
                    }
                    if (i > 4)
                    {
                        break;
                    }
                    i++;
                    Task.Delay(1000).Wait();
                } while (IscapabilityAvailible != true);
            }
            if (error == null)
            {
                result = OnResponseComplete(lResponses, mProfileAction, out error);
            }
            retryingCA = false;
            return result;
        }


        /// <summary>
        /// Dispatches on the action fixed in the constructor. NONE returns null with an
        /// InvalidParameter error. Every other branch returns whatever its method produced,
        /// together with that method's error.
        /// </summary>
        internal object executeAction(out Error error)
        {
            object result = null;
            error = null;
            switch (mProfileAction)
            {
                case ProfileAction.NONE:
                    error = new Error();
                    error.ErrorCode = ErrorCode.InvalidParameter;
                    error.Data = new Exception("Profile action is required!");
                    break;
                case ProfileAction.LEVEL3_LOGIN:
                    result = Level3AccessProfile(level3AccessCode, out error);
                    break;
                case ProfileAction.RECEIVE_CONFIG:
                    result = ReceiveCommissioningProfile(out error);
                    break;
                case ProfileAction.RECEIVE_HARDCODED_CONFIG:
                    result = ReceiveCommissioningProfileHardcoded(out error);
                    break;
                case ProfileAction.SEND_HARDCODED_CONFIG:
                    result = SendCommissioningProfileHardCoded(out error);
                    break;
                case ProfileAction.SEND_CONFIG:
                    result = SendCommissioningProfile(cf, out error);
                    break;
                case ProfileAction.SET_DATETIME:
                    result = SetDateTime(dateTime, level3AccessCode, out error);
                    break;
                case ProfileAction.GETDATETIME:
                    result = GetDateTime(out error);
                    break;
                case ProfileAction.PANEL_LEVEL3_CHECK:
                    result = CheckPanelLevel3(out error);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Queues an initiate transfer, the new time and an end transfer, so a complete reply set
        /// is three frames. With one or two replies, capability polls run up to six times, one
        /// second apart, and if no capability frame appears the method returns null. Otherwise the
        /// result is the true or false that ParseSetDateTimeResponse produces, passed back through
        /// OnResponseComplete.
        /// </summary>
        private object SetDateTime(DateTime dateTime, int level3Passcode, out Error error)
        {
            object result = null;
            List<Byte[]> lResponse;
            List<Byte[]> lResponse1;
            bool isCapabilityPresent = false;

            reqCommandList.Clear();
            initializeRequestPacket(new GetPanelInitateTransfer(level3Passcode));
            var currentDateTime = new CurrentDateTime(dateTime);
            initializeRequestPacket(new SetCurrentDateTime(currentDateTime));
            initializeRequestPacket(new EndTransferCommand());
            lResponse = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
            if (lResponse.Count() == 0)
            {
                return null;
            }
            if (lResponse.Count() < 3)
            {
                int i = 0;
                do
                {
                    reqCommandList.Clear();
                    initializeRequestPacket(new GetPanelCapabilities());
                    lResponse1 = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                    foreach (var v in lResponse1)
                    {
                        lResponse.Add(v);
                    }
                    if (lResponse.Count > 0)
                    {
                        foreach (Byte[] response in lResponse)
                        {
                            if ((response[3] == 8 + 0xc3) || (response[3] == MODULE_STARTADDRESS))
                            {
                                isCapabilityPresent = true;
                            }
                        }
                    }
                    if (i > 4)
                    {
                        break;
                    }
                    i++;
                    Task.Delay(1000).Wait();
                } while (isCapabilityPresent != true);
                if (!isCapabilityPresent)
                {
                    return null;
                }
            }
            if (error == null && lResponse.Count > 0)
            {
                result = OnResponseComplete(lResponse, mProfileAction, out error);
            }
            return result;
        }
        /// <summary>
        /// Reads the software, capabilities and general settings, then opens a transfer with code 0
        /// to read the clock. OnResponseComplete picks the time frame out of the whole batch.
        /// </summary>
        private object GetDateTime(out Error error)
        {
            object result = null;
            reqCommandList.Clear();
            initializeRequestPacket(new GetPanelSoftware());
            initializeRequestPacket(new GetPanelCapabilities());
            initializeRequestPacket(new GetPanelGeneralSettings());
            initializeRequestPacket(new GetPanelInitateTransfer(0));
            initializeRequestPacket(new GetCurrentDataTime());
            initializeRequestPacket(new EndTransferCommand());
            var responseList = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
            if (error == null)
            {
                result = OnResponseComplete(responseList, mProfileAction, out error);
            }
            return result;
        }
        /// <summary>
        /// True for 50 to 99: above PRECONFIG_INPUTDEVICE and below UNUSED_DEVICE_ADDRESS.
        /// </summary>
        private bool IsPreConfigSensor(int value)
        {
            if (value > PRECONFIG_INPUTDEVICE && value < UNUSED_DEVICE_ADDRESS) { return true; }
            return false;
        }
        /// <summary>
        /// True for 150 to 199, both ends included.
        /// </summary>
        private bool IsPreConfigModule(int value)
        {
            if (value > PRECONFIG_OUTPUTDEVICE && value <= PRECONFIG_OUTPUTDEVICEMAX) { return true; }
            return false;
        }

        /// <summary>
        /// Writes a profile to the panel in two batches. The first opens a transfer with the access
        /// code and issues four ClearConfiguration commands. The panel is then polled every two
        /// seconds, with no attempt limit, until it answers with its capabilities or the command is
        /// cancelled. The second batch writes the general settings, devices, detection timers,
        /// device descriptions, zone texts and output patterns, and ends the transfer. A cancel or
        /// an empty reply returns null, and success returns an empty CommissioningProfile.
        /// </summary>
        private CommissioningProfile SendCommissioningProfile(CommissioningProfile commProfile, out Error error)
        {
            _IsCommandCancelled = false;
            error = null;
            CommissioningProfile result = null;
            List<Byte[]> lResponse;
            List<Byte[]> lResponse1;
            bool isPanelResponding = false;
            reqCommandList.Clear();
            // While this is set, Report shows the clearing message for every progress report from
            // the clear batch and from the polling that follows.
            clearingConfig = true;
            initializeRequestPacket(new GetPanelSoftware());
            initializeRequestPacket(new GetPanelInitateTransfer(level3AccessCode));
            initializeRequestPacket(new ClearConfiguration(2, 1));
            initializeRequestPacket(new ClearConfiguration(3, 1));
            initializeRequestPacket(new ClearConfiguration(4, 1));
            initializeRequestPacket(new ClearConfiguration(5, 1));
            if (_IsCommandCancelled)
            {
                return null;
            }
            // The clear batch passes a delay argument of 500 instead of the usual value.
            lResponse = SendPacketsList(out error, 500);
            if (_IsCommandCancelled)
            {
                return null;
            }
            // SetGeneralSettings needs this software frame further down. The value is null if no
            // frame in the batch matched.
            var panelSoftware = ParsePanelSoftware(lResponse);
            IsPreConfiguredKit = false;

            do
            {
                reqCommandList.Clear();
                initializeRequestPacket(new GetPanelCapabilities());
                lResponse1 = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                if (lResponse1.Count > 0)
                {
                    foreach (Byte[] response in lResponse1)
                    {
                        if (response[COMMAND_POSITION] == (byte)8 + 195)
                        {
                            isPanelResponding = true;
                            //Check if panel in pre-configured mode, fetching responses accordingly
                            var panelCapabilities = new PanelCapabilities(response);
                            // The panel's list of supported languages is handed to the profile's
                            // general options before those options are sent.
                            commProfile.genOptions.SetPanelLanguage(panelCapabilities.listLangSupported);
                            // The loop count and the kit check run only when the profile has 1 to
                            // 4 loops. NumberOfLoops becomes the smaller of the profile's loop
                            // count and the number of loops fitted. For example, a profile with 3
                            // loops on a panel with 2 loops fitted gives 2.
                            if ((commProfile.lstLoopDetails.Count > 0) && (commProfile.lstLoopDetails.Count <= 4))
                            {
                                if (commProfile.lstLoopDetails.Count > panelCapabilities.NoOfLoopsFitted)
                                    NumberOfLoops = panelCapabilities.NoOfLoopsFitted;
                                else
                                    NumberOfLoops = commProfile.lstLoopDetails.Count;
                                // A kit is recognised only when both maxima equal
                                // PRECONFIG_INPUTDEVICE and PRECONFIG_OUTPUTDEVICE exactly.
                                if (panelCapabilities.PreConfigMaxSensor == PRECONFIG_INPUTDEVICE && panelCapabilities.PreConfigMaxModule == PRECONFIG_OUTPUTDEVICE)
                                    IsPreConfiguredKit = true;
                            }
                            break;
                        }
                    }
                }
                // This waits 2 s after every poll, including the one that succeeded. A cancel ends
                // the polling.
                Task.Delay(2000).Wait();
            } while (isPanelResponding != true && !_IsCommandCancelled);
            clearingConfig = false;
            if (_IsCommandCancelled)
            {
                return null;
            }

            // The poll left GetPanelCapabilities in the list, so it is cleared before the write
            // batch is built.
            reqCommandList.Clear();
            initializeRequestPacket(new SetGeneralSettings(commProfile.genOptions, panelSoftware));
            IsDeviceDetails = true;
            //Addressable Detectors
            commProfile.lstDeviceDetailsModel = UpdateDefaultValues(commProfile.lstDeviceDetailsModel);
            foreach (var item in commProfile.lstDeviceDetailsModel)
            {
                if (IsInputDevice(item))
                {
                    int deviceAddress = Convert.ToInt32(item.DeviceAddress);
                    // On a kit, input devices at pre-configured sensor or module addresses are
                    // skipped. For example, an input device at address 60 is not sent, while one
                    // at address 10 is.
                    if (IsPreConfiguredKit && (IsPreConfigSensor(deviceAddress) || IsPreConfigModule(deviceAddress)))
                    {
                        continue;
                    }
                    else
                    {
                        {
                            initializeRequestPacket(new SetDeviceID(item, IsDeviceDetails));
                            initializeRequestPacket(new SetInputPointDetails(item));
                        }
                    }
                }
            }

            //Modules
            foreach (var item in commProfile.lstDeviceDetailsModel)
            {
                // if not input device then set output device
                if (!IsInputDevice(item))
                {
                    int deviceAddress = Convert.ToInt32(item.DeviceAddress);
                    // Here only the module range 150 to 199 is skipped, so a non-input device at
                    // an address in the sensor range is still sent.
                    if (IsPreConfiguredKit && IsPreConfigModule(deviceAddress))
                    {
                        continue;
                    }
                    else
                    {
                        {
                            initializeRequestPacket(new SetDeviceID(item, IsDeviceDetails));
                            initializeRequestPacket(new SetOutputPointDetails(item));
                        }
                    }
                }
            }

            // Always produces 14 timer slots. They are built from the profile's timer whose
            // general options id matches cf's.
            List<DetectionTimer> listofDefaultTimers = UpdateDefaultTimeValues(commProfile.genOptions.ListofTimers, commProfile.genOptions.Detectionmode);
            foreach (var item in listofDefaultTimers)
            {
                initializeRequestPacket(new SetDetectionTimer(item));
            }

            // Second device ID pass, with the flag false, covering every device that the kit rules
            // do not skip.
            IsDeviceDetails = false;
            //Conventional Zone Details
            foreach (var item in commProfile.lstDeviceDetailsModel)
            {
                int deviceAddress = Convert.ToInt32(item.DeviceAddress);
                if (IsPreConfiguredKit && (IsPreConfigSensor(deviceAddress) || IsPreConfigModule(deviceAddress)))
                { continue; }
                else
                    initializeRequestPacket(new SetDeviceID(item, IsDeviceDetails));
            }

            //Zonetext
            commProfile.lstZoneDetailsModel = UpdateZoneDetailModel(commProfile.lstZoneDetailsModel);
            // One SetZoneText per zone. Null descriptions were already replaced with empty text by
            // UpdateZoneDetailModel.
            foreach (var item in commProfile.lstZoneDetailsModel)
            {
                initializeRequestPacket(new SetZoneText(item));
            }

            //OutputPattern
            #region
            foreach (PatternDetailsModel patternItem in commProfile.lstPatternDetailsModel)
            {
                // A pattern without a zone list gets one built from the lstPatternZoneMapping rows
                // with the same pattern number, copying each row's mode and zone. Every list is
                // then sorted by zone number, so each SetOutputPattern receives its zones in
                // ascending order.
                if (patternItem.ListOfZones == null)
                {
                    List<ZoneDetailsModel> zoneItems = new List<ZoneDetailsModel>();
                    foreach (PatternZoneMapping patternZoneItem in commProfile.lstPatternZoneMapping)
                    {
                        if (patternItem.PatternNumber == patternZoneItem.PatternID)
                        {
                            ZoneDetailsModel z1 = new ZoneDetailsModel
                            {
                                patternMode = patternZoneItem.patternMode,
                                ZoneNumber = patternZoneItem.ZoneID
                            };
                            zoneItems.Add(z1);
                        }
                    }
                    patternItem.ListOfZones = zoneItems;
                }
                patternItem.ListOfZones = patternItem.ListOfZones.OrderBy(row => row.ZoneNumber).ToList();
            }
            // Before sending, every pattern is set to start at zone 1 and span NUMBER_OF_ZONES
            // zones.
            commProfile.lstPatternDetailsModel = UpdateOutputPatern(commProfile.lstPatternDetailsModel);
            foreach (var item in commProfile.lstPatternDetailsModel)
            {
                initializeRequestPacket(new SetOutputPattern(item));
            }
            #endregion
            initializeRequestPacket(new EndTransferCommand());
            if (_IsCommandCancelled)
            {
                return null;
            }
            lResponse = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
            if (_IsCommandCancelled)
            {
                return null;
            }

            if (lResponse.Count == 0)
            {
                return null;
            }

            bool IsCapabilitiesAvail = false;
            // Scans the replies from the end for a command byte equal to MODULE_STARTADDRESS. The
            // scan stops before index 0.
            for (int i = lResponse.Count - 1; i > 0; i--)
            {
                if (lResponse[i][3] == MODULE_STARTADDRESS)
                {
                    IsCapabilitiesAvail = true;
                    break;
                }
            }           
            // If no such frame is found, capability polls run up to six times, two seconds apart,
            // and a matching reply is appended before parsing. Still no match returns null.
            if (!IsCapabilitiesAvail)
            {
                int i = 0;
                do
                {
                    reqCommandList.Clear();
                    retryingCA = true;
                    initializeRequestPacket(new GetPanelCapabilities());
                    lResponse1 = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                    if (lResponse.Count > 0)
                    {
                        foreach (Byte[] response in lResponse1)
                        {
                            if ((response[3] == 8 + 0xc3) || (response[3] == MODULE_STARTADDRESS))
                            {
                                isPanelResponding = true;
                                lResponse.AddRange(lResponse1);
                                break;
                            }
                        }
                    }
                    if (i > 4)
                    {
                        break;
                    }
                    i++;
                    Task.Delay(2000).Wait();
                } while (isPanelResponding != true);
                if (!isPanelResponding)
                {
                    return null;
                }
            }

            if (error == null)
            {
                // OnResponseComplete gives true for SEND_CONFIG unless it throws, so success
                // returns a new empty profile rather than the profile that was sent.
                bool response = (bool)OnResponseComplete(lResponse, mProfileAction, out error);
                if (response)
                {
                    result = new CommissioningProfile();
                }
            }
            retryingCA = false;
            clearingConfig = false;
            return result;
        }
        /// <summary>
        /// Returns the first frame carrying the panel software command, parsed into a
        /// PanelSoftware, or null when no frame carries it.
        /// </summary>
        private PanelSoftware ParsePanelSoftware(List<byte[]> responses)
        {
            PanelSoftware result = null;
            foreach (Byte[] response in responses)
            {
                if (response[3] == 200 + 1)
                {
                    result = new PanelSoftware(response);
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Expands the profile's single timer setting into 14 DetectionTimer slots, numbered 1 to
        /// 14, each with the given detection mode. A missing list, or no timer for cf's general
        /// options id, gives slots on day 0 with zero times. Any exception, such as a repeat day
        /// name that is not a days value, is logged through the exception handler and then
        /// rethrown.
        /// </summary>
        private List<DetectionTimer> UpdateDefaultTimeValues(List<DetectionTimerDetailsModel> listofTimers
            , DetectionMode detectionMode)
        {
            try
            {
                List<DetectionTimer> dTimers = new List<DetectionTimer>();
                if (listofTimers == null)
                    listofTimers = new List<DetectionTimerDetailsModel>();
                int cnt = listofTimers.Count;
                DetectionTimerDetailsModel currentTimer =
                    cnt > 0 ? listofTimers.FirstOrDefault(row => row.GeneralOptionsID == cf.genOptions.Id) : null;
                // RepeatDays holds comma-separated day names. An empty or missing value gives no
                // days.
                List<string> ldays = currentTimer != null && !string.IsNullOrEmpty(currentTimer.RepeatDays) ?
                    currentTimer.RepeatDays.Split(',').ToList() : new List<string>();
                for (int i = 0; i < 14; i++)
                {
                    DetectionTimer dt = new DetectionTimer();
                    string day = string.Empty;
                    if (currentTimer != null)
                    {
                        switch (currentTimer.Repeatmode)
                        {
                            case RepeatMode.None:
                                dt.StartDay = dt.EndDay = (days)0;
                                dt.StartHours = dt.StartMins = dt.EndHours = dt.EndMins = 0;
                                break;
                            case RepeatMode.Daily:
                                // Daily: slots 0 to 6 get day index 0 to 6 with the profile
                                // times. Slots 7 to 13 get day 0 and zero times.
                                dt.StartDay = dt.EndDay = (days)(i >= 7 ? 0 : i);
                                dt.StartHours = i >= 7 ? 0 : currentTimer.StartTime.Hours;
                                dt.StartMins = i >= 7 ? 0 : currentTimer.StartTime.Minutes;
                                dt.EndHours = i >= 7 ? 0 : currentTimer.EndTime.Hours;
                                dt.EndMins = i >= 7 ? 0 : currentTimer.EndTime.Minutes;
                                break;
                            case RepeatMode.MontoFri:
                                // MontoFri: slots 0 to 4 get days 1 to 5 with the profile times. The
                                // rest get day 0 and zeros.
                                dt.StartDay = dt.EndDay = (days)(i > -1 && i <= 4 ? i + 1 : 0);
                                dt.StartHours = i > -1 && i <= 4 ? currentTimer.StartTime.Hours : 0;
                                dt.StartMins = i > -1 && i <= 4 ? currentTimer.StartTime.Minutes : 0;
                                dt.EndHours = i > -1 && i <= 4 ? currentTimer.EndTime.Hours : 0;
                                dt.EndMins = i > -1 && i <= 4 ? currentTimer.EndTime.Minutes : 0;
                                break;
                            case RepeatMode.Custom:
                                // Custom: each slot takes the next listed day and removes it from
                                // the list. Once the list is empty, the placeholder day gets zero
                                // times. For example, "Monday,Friday" fills two slots, and the
                                // other twelve are zero.
                                day = ldays.FirstOrDefault();
                                if (!string.IsNullOrEmpty(day))
                                    dt.StartDay = dt.EndDay = (days)Enum.Parse(typeof(days), day, true);
                                else
                                {
                                    dt.StartDay = dt.EndDay = (days)0;
                                    day = "Dummy";
                                }
                                // Contains tests for a substring of the raw RepeatDays text. The
                                // placeholder makes the test fail for slots past the listed days.
                                dt.StartHours = currentTimer.RepeatDays.Contains(day) ? currentTimer.StartTime.Hours : 0;
                                dt.StartMins = currentTimer.RepeatDays.Contains(day) ? currentTimer.StartTime.Minutes : 0;
                                dt.EndHours = currentTimer.RepeatDays.Contains(day) ? currentTimer.EndTime.Hours : 0;
                                dt.EndMins = currentTimer.RepeatDays.Contains(day) ? currentTimer.EndTime.Minutes : 0;
                                if (ldays.Count > 0) ldays.Remove(day);
                                break;
                        }
                    }
                    else
                    {
                        dt.StartDay = dt.EndDay = (days)0;
                        dt.StartHours = dt.StartMins = dt.EndHours = dt.EndMins = 0;
                    }
                    dt.TimerNo = i + 1;
                    // Maps the profile's mode onto the timer's: Verification to Verification,
                    // Sensitivity to Occupied, NoAction to Unoccupied and Delayed to Delayed1and2.
                    // GetDetectorTimerModel maps these back the same way. Any other mode leaves
                    // DetectMode unset.
                    switch (detectionMode)
                    {
                        case DetectionMode.Verification:
                            dt.DetectMode = DetectionTimer.DetectionMode.Verification;
                            break;
                        case DetectionMode.Sensitivity:
                            dt.DetectMode = DetectionTimer.DetectionMode.Occupied;
                            break;
                        case DetectionMode.NoAction:
                            dt.DetectMode = DetectionTimer.DetectionMode.Unoccupied;
                            break;
                        case DetectionMode.Delayed:
                            dt.DetectMode = DetectionTimer.DetectionMode.Delayed1and2;
                            break;
                    }
                    dTimers.Add(dt);
                }
                return dTimers;
            }
            catch (Exception e)
            {
                Error error = new Error();
                error.Data = e;
                ExceptionHandler.ExceptionHandlerInstance
                    .handleException("UpdateDefaultTimeValues", error);

                throw;
            }
        }
        /// <summary>
        /// Input devices are the six base types listed first. Every other base type, including any
        /// that is not listed, returns false and so goes into the modules pass of
        /// SendCommissioningProfile.
        /// </summary>
        bool IsInputDevice(DeviceDetailModel item)
        {
            bool returnValue = false;
            //filter devices for base type
            switch (item.BaseType)
            {
                case BaseType.MCP:
                case BaseType.OPT:
                case BaseType.TMP:
                case BaseType.MLT:
                case BaseType.MCPMINI:
                case BaseType.LEGACY_MCP:
                    returnValue = true;
                    break;
                case BaseType.SND:
                case BaseType.RLY:
                case BaseType.FST:
                case BaseType.AVS:
                    returnValue = false;
                    break;
                case BaseType.FIRE_BELL:
                case BaseType.BEACON:
                case BaseType.MIDI_BEAM_DETECTOR:
                case BaseType.NOT_USED:
                case BaseType.LEV_10:
                case BaseType.LEV_15:
                case BaseType.MAX_BASE_TYPE:
                default:
                    break;
            }
            return returnValue;
        }
        /// <summary>
        /// Base types not listed stay Sensors. TMP and MCPMINI count as input devices in
        /// IsInputDevice but are placed in IOModules here. OnResponseComplete sets every received
        /// device's category through this method.
        /// </summary>
        DevCategory GetDeviceCategory(DeviceDetailModel item)
        {
            var dType = DevCategory.Sensors;
            switch (item.BaseType)
            {
                case BaseType.MCP:
                case BaseType.OPT:
                case BaseType.MLT:
                case BaseType.LEGACY_MCP:
                    dType = DevCategory.Sensors;
                    break;
                case BaseType.TMP:
                case BaseType.MCPMINI:
                    dType = DevCategory.IOModules;
                    break;
                case BaseType.SND:
                case BaseType.RLY:
                case BaseType.FST:
                case BaseType.AVS:
                    dType = DevCategory.OutputModules;
                    break;
                case BaseType.FIRE_BELL:
                case BaseType.BEACON:
                case BaseType.MIDI_BEAM_DETECTOR:
                case BaseType.NOT_USED:
                case BaseType.LEV_10:
                case BaseType.LEV_15:
                case BaseType.MAX_BASE_TYPE:
                default:
                    break;
            }
            return dType;
        }
        /// <summary>
        /// Changes each item in place. The list returned is the same instance that was passed in.
        /// </summary>
        private List<DeviceDetailModel> UpdateDefaultValues(List<DeviceDetailModel> devDetailsList)
        {
            List<DeviceDetailModel> devList = new List<DeviceDetailModel>();
            foreach (DeviceDetailModel item in devDetailsList)
            {
                if (item.DeviceAddress == null)
                     item.DeviceAddress = "1";
                if (item.Description == null)
                    item.Description = string.Empty;

                devList.Add(item);
            }
            return devDetailsList;
        }
       

        /// <summary>
        /// Returns a new list holding the same zone objects, with null descriptions replaced by
        /// empty text.
        /// </summary>
        private List<ZoneDetailsModel> UpdateZoneDetailModel(List<ZoneDetailsModel> ZoneTextList)
        {
            List<ZoneDetailsModel> ZoneList = new List<ZoneDetailsModel>();
            foreach (ZoneDetailsModel zoneItem in ZoneTextList)
            {
                if (zoneItem.ZoneDescription == null)
                    zoneItem.ZoneDescription = string.Empty;
                ZoneList.Add(zoneItem);
            }
            return ZoneList;
        }
        
        /// <summary>
        /// Sets StartZone to 1 and NoofZones to NUMBER_OF_ZONES on every pattern. The returned list
        /// is new but holds the same pattern objects.
        /// </summary>
        private List<PatternDetailsModel> UpdateOutputPatern(List<PatternDetailsModel> lstOutputPattern)
        {
            List<PatternDetailsModel> lstOutput = new List<PatternDetailsModel>();
            foreach (PatternDetailsModel outputPattern in lstOutputPattern)
            {
                outputPattern.StartZone = 1;
                outputPattern.NoofZones = NUMBER_OF_ZONES;
                lstOutput.Add(outputPattern);
            }
            return lstOutput;
        }
        /// <summary>
        /// Sends a fixed batch: panel reads, a transfer opened with a built-in code, and text for
        /// all NUMBER_OF_ZONES dummy zones. There is no polling or retry. A new empty profile means
        /// OnResponseComplete reported success.
        /// </summary>
        public CommissioningProfile SendCommissioningProfileHardCoded(out Error error)
        {
            CommissioningProfile result = null;
            reqCommandList.Clear();
            initializeRequestPacket(new GetPanelSoftware());
            initializeRequestPacket(new GetPanelCapabilities());
            initializeRequestPacket(new GetNetworkSettings());
            initializeRequestPacket(new GetPanelGeneralSettings());
            initializeRequestPacket(new GetPanelCapabilities());
            initializeRequestPacket(new GetPanelInitateTransfer(9898));

            List<ZoneDetailsModel> zoneTextList = CreateDummyZoneText();
            foreach (ZoneDetailsModel zoneItem in zoneTextList)
            {
                initializeRequestPacket(new SetZoneText(zoneItem));
            }
            initializeRequestPacket(new EndTransferCommand());
            var responseList = SendPacketsList(out error,UNUSED_DEVICE_ADDRESS);
            if (error == null)
            {
                bool response = (bool)OnResponseComplete(responseList, mProfileAction, out error);
                if (response)
                {
                    result = new CommissioningProfile();
                }
            }
            return result;
        }

        #region Create Demo Commissioning Profile
        /// <summary>
        /// Builds four loops of 198 devices each, using addresses 1 to 199 without 100, for 792
        /// devices in all. Addresses below 100 are optical smoke detectors and the rest are
        /// sounders. Each loop's devices also go into a LoopDetailsModel that is added to
        /// lstLoopDetailModel.
        /// </summary>
        private List<DeviceDetailModel> CreateDummyDeviceDetailsModel(ref List<LoopDetailsModel> lstLoopDetailModel, int panelid = 1)
        {
            List<DeviceDetailModel> deviceList = new List<DeviceDetailModel>();
            DeviceDetailModel dev;
            for (int lid = 1; lid <= 4; lid++)
            {
                List<DeviceDetailModel> devList = new List<DeviceDetailModel>();
                LoopDetailsModel ldm;
                for (int devid = 1; devid < 200; devid++)
                {
                    if (devid == 100/*Unused*/)
                        continue;
                    dev = new DeviceDetailModel();
                    dev.LoopNumber = lid;
                    dev.DeviceAddress = devid.ToString();
                    dev.SubAddress = 1;
                    if (devid < 100)
                    {
                        dev.BaseType = BaseType.OPT;
                        dev.DeviceType = "Optical Smoke";
                    }
                    else
                    {
                        dev.BaseType = BaseType.AVS;
                        dev.DeviceType = "Sounder";
                    }
                    dev.NumberOfInputPoints = 1;
                    dev.NumberOfInputPoints = 1;
                    dev.Family = DeviceFamily.XP95;
                    dev.Description = "LocationText test" + devid.ToString();
                    dev.ZoneNumber = 2;
                    dev.InputPointAct = InputPointAction.None;
                    dev.IsLatched = true;
                    dev.LEDMimic = false;
                    dev.DPreAlarm = 80;
                    dev.DFullAlarm = 100;
                    dev.NPreAlarm = 80;
                    dev.NFullAlarm = 100;
                    dev.InputIsolatedGrp = IsolationGroup.NotApplicable;
                    dev.ZoneRefNo = 1;
                    dev.EventID = 1;
                    dev.DeviceCategory = GetDeviceCategory(dev);
                    ZoneDetailsModel zdl = new ZoneDetailsModel();
                    zdl.ZoneNumber = 1;
                    zdl.PanelID = panelid;
                    dev.ZoneDetails = zdl;
                    PatternDetailsModel pdl = new PatternDetailsModel();
                    pdl.PatternNumber = 1;
                    pdl.PanelID = panelid;
                    deviceList.Add(dev);
                    devList.Add(dev);
                }
                ldm = new LoopDetailsModel();
                ldm.LoopName = "Loop " + lid.ToString();
                ldm.ListofDevices = devList;
                lstLoopDetailModel.Add(ldm);
            }
            return deviceList;
        }
        /// <summary>
        /// One zone for each number from 1 to NUMBER_OF_ZONES, with generated text.
        /// </summary>
        private List<ZoneDetailsModel> CreateDummyZoneText(int panelid = 1)
        {
            List<ZoneDetailsModel> ZoneTextList = new List<ZoneDetailsModel>();
            ZoneDetailsModel zText;
            for (int i = 1; i <= NUMBER_OF_ZONES; i++)
            {
                zText = new ZoneDetailsModel();
                zText.ZoneNumber = i;
                zText.ZoneDescription = "Test Zone" + i.ToString();
                zText.PanelID = panelid;
                ZoneTextList.Add(zText);
            }
            return ZoneTextList;
        }
        /// <summary>
        /// Builds NUMBER_OF_PATTERNS patterns, each covering the full zone range and holding a
        /// one-zone list with zone 1.
        /// </summary>
        private List<PatternDetailsModel> CreateDummyOutPutPattern(int panelid = 1)
        {
            List<PatternDetailsModel> OutputPatternList = new List<PatternDetailsModel>();
            PatternDetailsModel outPutPattern;
            for (int i = 1; i <= NUMBER_OF_PATTERNS; i++)
            {
                outPutPattern = new PatternDetailsModel();
                outPutPattern.PatternNumber = i;
                outPutPattern.StartZone = 1;
                outPutPattern.NoofZones = NUMBER_OF_ZONES;
                outPutPattern.PatternZoneMode = PatternMode.COINCIDENCE; //Because if 0 or 1 will take value of SiteOccupancy default
                outPutPattern.PatternDelay = 30;
                outPutPattern.PanelID = panelid;
                outPutPattern.ListOfZones = new List<ZoneDetailsModel>();
                var pz = new ZoneDetailsModel();
                pz.ZoneNumber = 1;
                pz.ZoneDescription = "test 1";
                outPutPattern.ListOfZones.Add(pz);
                OutputPatternList.Add(outPutPattern);
            }
            return OutputPatternList;
        }
        /// <summary>
        /// Assembles the dummy profile under the given id. The patterns keep panel id 1, because
        /// CreateDummyOutPutPattern is called without an id.
        /// </summary>
        private CommissioningProfile CreateDummyCommissioningProfile(int panelId)
        {
            CommissioningProfile myComProfile = new CommissioningProfile();
            myComProfile.Id = panelId;
            List<LoopDetailsModel> lstLoopDetailModel = new List<LoopDetailsModel>();
            List<DeviceDetailModel> deviceList = CreateDummyDeviceDetailsModel(ref lstLoopDetailModel, panelId);
            List<ZoneDetailsModel> ZoneTextList = CreateDummyZoneText(panelId);
            List<PatternDetailsModel> OutputPatternList = CreateDummyOutPutPattern();

            myComProfile.lstDeviceDetailsModel = deviceList;
            myComProfile.lstZoneDetailsModel = ZoneTextList;
            myComProfile.lstPatternDetailsModel = OutputPatternList;
            myComProfile.lstLoopDetails = lstLoopDetailModel;
            return myComProfile;
        }
        #endregion

        /// <summary>
        /// Polls for the panel's capabilities, reads the whole profile in one batch, parses it into
        /// cf and saves it. The poll sets SupportedLanguage, NumberOfLoops and IsPreConfiguredKit,
        /// which decide which loops and addresses the batch asks for. The parser depends on the
        /// batch order: the software read comes before the general settings, and the zone text
        /// comes between the two device ID passes. The result is true or false from parsing. It is
        /// null on a cancel, no reply, no capability frame, or an exception while the frames are
        /// checked.
        /// </summary>
        public object ReceiveCommissioningProfile(out Error error)
        {
            object result = null;
            List<Byte[]> responseLists ;
            bool IsPanelResponding = false;

            reqCommandList.Clear();

            // There is no retry limit here. The loop repeats every 200 ms until a capability reply
            // arrives or the command is cancelled.
            do
            {
                reqCommandList.Clear();
                retryingCA = true;
                initializeRequestPacket(new GetPanelCapabilities());
                responseLists = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                // Reset on every attempt, so only the reply that answers decides it.
                IsPreConfiguredKit = false;

                if (responseLists.Count > 0)
                {
                    foreach (Byte[] response in responseLists)
                    {
                        if (response[COMMAND_POSITION] == (byte)8 + 195)
                        {
                            IsPanelResponding = true;
                            //Check if panel in pre-configured mode, fetching responses accordingly
                            var panelCapabilities = new PanelCapabilities(response);
                            SupportedLanguage = panelCapabilities.listLangSupported;
                            // On the receive side, the loop count is the panel's number of loops
                            // in use, not the profile's count.
                            NumberOfLoops = panelCapabilities.NoOfLoopsUsed;
                            if (panelCapabilities.PreConfigMaxSensor == PRECONFIG_INPUTDEVICE 
                                && panelCapabilities.PreConfigMaxModule == PRECONFIG_OUTPUTDEVICE)
                                IsPreConfiguredKit = true;
                            break;
                        }
                    }
                }
                Task.Delay(200).Wait();
            } while (IsPanelResponding != true && !_IsCommandCancelled);
            retryingCA = false;
            if (_IsCommandCancelled)
            {
                return null;
            }
            IsPanelResponding = false;
            reqCommandList.Clear();
            initializeRequestPacket(new GetPanelSoftware());
            initializeRequestPacket(new GetPanelGeneralSettings());          
            initializeRequestPacket(new GetPanelInitateTransfer(0));// For confirming connection once again and level3 access code security

            #region Sensors                      
            IsDeviceDetails = true;          
            for (int l = 1; l <= NumberOfLoops; l++)
                for (int i = 1; i <= NUMBER_OF_DEVICE_ADDRESSES; i++)
                {
                    // Address 100 is always skipped. On a kit, only loop 1 is read, and addresses
                    // 50 to 99 and 150 to 199 are skipped. For example, on a kit, loop 1 address
                    // 60 is skipped, address 10 is read, and loop 2 is skipped entirely.
                    if (i == UNUSED_DEVICE_ADDRESS || (IsPreConfiguredKit && (!(l == 1 && !IsPreConfigSensor(i)) || IsPreConfigModule(i))))
                    { }
                    else
                    { //Meta Address"100" not used
                        initializeRequestPacket(new GetDeviceID(l, i, IsDeviceDetails));
                        initializeRequestPacket(new GetInputPointDetails(l, i, 1));
                    }
                }
            // Reads timers 1 to 14, the same 14 slots that the send side writes.
            for (int i = 1; i < 15; i++)
            {
                initializeRequestPacket(new GetDetectionTimer(i));
            }
            #endregion
            // Output points are read from MODULE_STARTADDRESS to 199 on each loop. On a kit, only
            // loop 1 is read and only up to address 149.
            for (int l = 1; l <= NumberOfLoops; l++)            
                for (int i = MODULE_STARTADDRESS; i <= NUMBER_OF_DEVICE_ADDRESSES; i++)
                {                    
                    if (IsPreConfiguredKit && (l != 1 || IsPreConfigModule(i)))
                    { }
                    else
                        initializeRequestPacket(new GetOutputPointDetails(l, i, 128));
                }
            // The zone text has to be queued here, before the second device ID pass. The parser
            // switches IsDeviceDetails to false at the first zone text frame, so every device ID
            // frame after it is read as a description.
            for (int i = 1; i <= NUMBER_OF_ZONES; i++)
            {
                initializeRequestPacket(new GetZoneText(i));
            }
            IsDeviceDetails = false;
            for (int l = 1; l <= NumberOfLoops; l++)           
                for (int i = 1; i <= NUMBER_OF_DEVICE_ADDRESSES; i++)
                {
                    if (i == UNUSED_DEVICE_ADDRESS || (IsPreConfiguredKit && (!(l == 1 && !IsPreConfigSensor(i)) || IsPreConfigModule(i))))
                    { }
                    else  //Meta Address"100" not used
                        initializeRequestPacket(new GetDeviceID(l, i, IsDeviceDetails));
                }
            // Each of the NUMBER_OF_PATTERNS patterns is read over zones 1 to NUMBER_OF_ZONES.
            for (int PatternCnt = 1; PatternCnt <= NUMBER_OF_PATTERNS; PatternCnt++)
            {
                initializeRequestPacket(new GetOutputPattern(PatternCnt, 1, NUMBER_OF_ZONES));
            }
            initializeRequestPacket(new EndTransferCommand());
            var responseList = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);

            #region If Response is 0
            if (responseList.Count == 0)
            {
                return null;
            }
            #endregion
            #region Status buffer Response not received due to data corruption
            bool IsCapabilitiesAvail = false;
            // Same end-of-batch check and retry as in SendCommissioningProfile, with up to six
            // polls two seconds apart. Here, no capability frame at all returns null.
            for (int i = responseList.Count - 1; i > 0; i--)
            {
                if (responseList[i][3] == MODULE_STARTADDRESS)
                {
                    IsCapabilitiesAvail = true;
                    break;
                }
            }
            if (!IsCapabilitiesAvail)
            {
                int i = 0;
                do
                {
                    reqCommandList.Clear();
                    retryingCA = true;
                    initializeRequestPacket(new GetPanelCapabilities());
                    List<Byte[]> lResponses1 = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS);
                    if (lResponses1.Count > 0)
                    {
                        foreach (Byte[] response in lResponses1)
                        {
                            if ((response[3] == 8 + 0xc3) || (response[3] == MODULE_STARTADDRESS))
                            {
                                IsCapabilitiesAvail = true;
                                responseList.AddRange(lResponses1);
                                break;
                            }
                        }
                    }
                    if (i > 4)
                    {
                        break;
                    }
                    i++;
                    Task.Delay(2000).Wait();
                } while (IsCapabilitiesAvail != true);
                if (!IsCapabilitiesAvail)
                {
                    return null;
                }
            }
            #endregion
            #region Check for incomplete responses, wrong start and end characters due to data corruption
            List<Byte[]> lrespnse = new List<byte[]>();            
            USBPacket incomingResponse=new USBPacket();
            try
            {
                // Empty frames, and frames whose first or last byte is wrong, are dropped. Each
                // frame that is kept is rebuilt through USBPacket, and the parser receives that
                // packet's GetBytes output.
                foreach (Byte[] response in responseList)
                {
                    if (response.Length != 0)
                    {
                        if (response[0] == 250 && response[response.Length - 1] == 253)//check packet errors due to data corruption, else remove packets with errors
                        {
                            incomingResponse = new USBPacket(response);
                            lrespnse.Add(incomingResponse.GetBytes());
                        }
                    }
                }              
            }
            catch (Exception excep)
            {
                if (error == null)
                    error = new Error();
                error.Data = excep;
            }
            #endregion
            // The profile is saved only when the frame check threw nothing and the parse reported
            // no error. The save is awaited synchronously, so this call blocks until the store
            // finishes.
            if (error == null)
            {
                result = OnResponseComplete(lrespnse, mProfileAction, out error);
                if (error == null)
                    ((Task<int>)DataPersistence.HydraPersistenceInstance.PerformOperation<CommissioningProfileAccess>(typeof(CommissioningProfileAccess),
                    BaseDataAccess.SAVE, new object[] { cf })).Wait();
            }
            retryingCA = false;
            return result;
        }

        /// <summary>
        /// Builds the dummy profile with mPanelID and saves it without any traffic to the panel. It
        /// returns true with no error unless the save throws.
        /// </summary>
        public object ReceiveCommissioningProfileHardcoded(out Error error)
        {
            object result = null;

            cf = CreateDummyCommissioningProfile(mPanelID);
            error = null;
            ((Task<int>)DataPersistence.HydraPersistenceInstance.PerformOperation<CommissioningProfileAccess>(typeof(CommissioningProfileAccess),
                BaseDataAccess.SAVE, new object[] { cf })).Wait();
            return true;
        }

        /// <summary>
        /// Frames every queued command as a USBPacket and sends them as one batch. This object is
        /// passed as the progress sink, so Report receives the device's progress messages. The
        /// delay argument defaults to 100 and is passed through unchanged.
        /// </summary>
        private List<Byte[]> SendPacketsList(out Error error, int delay = 100)
        {
            // Cleared first so that bytes from an earlier batch are not sent again.
            requestBytesList.Clear();
            foreach (ICommand command in reqCommandList)
            {
                USBPacket packet = new USBPacket(command);
                requestBytesList.Add(packet.GetBytes());
            }
            return mConnectedDevice.SendPackets(requestBytesList, out error, this,delay);
        }
        /// <summary>
        /// Same as SendPacketsList, with the delay argument fixed at 50.
        /// </summary>
        private List<Byte[]> SendSmallPacketsList(out Error error)
        {
            requestBytesList.Clear();
            foreach (ICommand command in reqCommandList)
            {
                USBPacket packet = new USBPacket(command);
                requestBytesList.Add(packet.GetBytes());
            }
            return mConnectedDevice.SendPackets(requestBytesList, out error, this, 50);
        }
        /// <summary>
        /// True when the frame is long enough to hold a command byte and that byte is one more than
        /// mCurrentCommand.
        /// </summary>
        bool ValidateResponse(Byte[] data)
        {
            bool result = false;

            if (data.Length > 3 && data[COMMAND_POSITION] == mCurrentCommand + 1)
            {
                result = true;
            }
            return result;
        }
        private void initializeRequestPacket(ICommand command)
        {
            reqCommandList.Add(command);
        }       
        /// <summary>
        /// Only the first frame is examined, because the break ends the loop after it whatever its
        /// command. If that frame carries the login reply code, byte 4 equal to 1 gives true and
        /// any other value gives false. Any other first frame, or an empty list, gives null.
        /// </summary>
        private object PraseLevel3LoginResponse(IList<Byte[]> responseList, out Error error)
        {
            error = null;
            object result = null;
            byte command;
            foreach (Byte[] data in responseList)
            {
                command = data[COMMAND_POSITION];

                if (command == 64 + 17)
                {
                    if (data.Length > 4 && data[4] == 1)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                break;
            }
            return result;
        }
        /// <summary>
        /// Walks every frame and dispatches on its command byte. Software, settings, zone text,
        /// pattern and timer frames fill cf directly, and device frames fill masterDevices under
        /// their loop and address bytes. Returns true, or false with the exception in error when
        /// any frame throws, for example a frame shorter than four bytes. Frames processed before
        /// the failing one stay applied.
        /// </summary>
        private object ParseGetConfigResponse(IList<Byte[]> responseList, out Error error)
        {
            error = null;
            object result = true;
            int devAddress = int.MinValue;
            int loopnumber = 1;
            DeviceDetailModel device = null;
            try
            {
                foreach (Byte[] data in responseList)
                {
                    switch (data[COMMAND_POSITION])
                    {
                        case 200 + 1://PanelSoftware
                            PanelSoftware panelSoftware = new PanelSoftware(data);
                            cf.panelSoftware = panelSoftware;
                            break;
                        case 40 + 9://General options
                            GeneralOptionsDataModel gop = new GeneralOptionsDataModel(data);
                            cf.genOptions = gop;
                            // This needs SupportedLanguage from the capability poll, and
                            // cf.panelSoftware from a software frame earlier in the list. The
                            // request order puts GetPanelSoftware first for that reason.
                            cf.genOptions.enuPanelLanguage = GetLanguageUsed(cf.genOptions.SelectedLang);
                            cf.genOptions.SoftwareVersion = cf.panelSoftware.SoftwareVersion;
                            break;
                        case 40 + 11://Zone text
                            IsDeviceDetails = false;
                            ZoneDetailsModel z = new ZoneDetailsModel(data);
                            cf.lstZoneDetailsModel.Add(z);
                            break;
                        case 40 + 17://Output Point:Modules
                            loopnumber = Convert.ToInt32(data[LOOP_NUMBER_POSITION]);
                            devAddress = Convert.ToInt32(data[DEV_ADDRESS_POSITION]);
                            // If the loop is known but the address is not, the frame is dropped.
                            // Only a device details frame can add an address to a loop that is
                            // already known.
                            if (masterDevices != null && masterDevices.ContainsKey(loopnumber))
                            {
                                if (masterDevices[loopnumber] != null && masterDevices[loopnumber].ContainsKey(devAddress))
                                {
                                    device = masterDevices[loopnumber][devAddress];
                                    device.OutputPointDetails(data);
                                }
                            }
                            else
                            {
                                // The first frame for a loop creates that loop's map. The device
                                // is kept only if its base type is not NOT_USED, but the loop key
                                // stays even when its map is left empty.
                                masterDevices.Add(loopnumber, new Dictionary<int, DeviceDetailModel>());
                                device = new DeviceDetailModel();
                                device.OutputPointDetails(data);
                                if (device.BaseType != BaseType.NOT_USED)
                                    masterDevices[loopnumber].Add(devAddress, device);
                            }
                            break;
                        case 40 + 15://Input Point:Sensors
                            devAddress = Convert.ToInt32(data[DEV_ADDRESS_POSITION]);
                            loopnumber = Convert.ToInt32(data[LOOP_NUMBER_POSITION]);
                            // Same lookup rules as for output point frames.
                            if (masterDevices != null && masterDevices.ContainsKey(loopnumber))
                            {
                                if (masterDevices[loopnumber] != null && masterDevices[loopnumber].ContainsKey(devAddress))
                                {
                                    device = masterDevices[loopnumber][devAddress];
                                    // A known device whose base type is NOT_USED keeps its input
                                    // point data unchanged.
                                    if (device.BaseType != BaseType.NOT_USED)
                                        device.InputPointDetails(data);
                                }
                            }
                            else
                            {
                                masterDevices.Add(loopnumber, new Dictionary<int, DeviceDetailModel>());
                                device = new DeviceDetailModel();
                                device.InputPointDetails(data);
                                if (device.BaseType != BaseType.NOT_USED)
                                    masterDevices[loopnumber].Add(devAddress, device);
                            }
                            break;
                        case 40 + 19:
                            PatternDetailsModel p = new PatternDetailsModel(data);
                            cf.lstPatternDetailsModel.Add(p);
                            //Create last zone details model based on last pattern details model
                            if (p.ListOfZones.Last().ZoneNumber == 161)
                            {
                                //format to show on output pattern zone
                                ZoneDetailsModel z1 = new ZoneDetailsModel();
                                z1.ZoneNumber = 161;
                                z1.ZoneDescription = p.ListOfZones.Last().ZoneDescription;
                                cf.lstZoneDetailsModel.Add(z1);
                            }
                            break;
                        case 40 + 13://Device Details
                            devAddress = Convert.ToInt32(data[DEV_ADDRESS_POSITION]);
                            loopnumber = Convert.ToInt32(data[LOOP_NUMBER_POSITION]);
                            if (masterDevices != null && masterDevices.ContainsKey(loopnumber))
                            {
                                if (masterDevices[loopnumber] != null && masterDevices[loopnumber].ContainsKey(devAddress))
                                {
                                    device = masterDevices[loopnumber][devAddress];
                                    device.UpdateDeviceDetials(IsDeviceDetails, data);
                                }
                                else
                                {
                                    // Only the details pass tells a used address; a description
                                    // for an address it left out belongs to no device.
                                    device = new DeviceDetailModel();
                                    device.UpdateDeviceDetials(IsDeviceDetails, data);
                                    if (IsDeviceDetails && device.BaseType != BaseType.NOT_USED)
                                        masterDevices[loopnumber].Add(devAddress, device);
                                }
                            }
                            else
                            {
                                // Unlike the known-loop case, a new loop adds the device whatever
                                // the value of IsDeviceDetails.
                                masterDevices.Add(loopnumber, new Dictionary<int, DeviceDetailModel>());
                                device = new DeviceDetailModel();
                                device.UpdateDeviceDetials(IsDeviceDetails, data);
                                if (device.BaseType != BaseType.NOT_USED)
                                    masterDevices[loopnumber].Add(devAddress, device);
                            }
                            break;
                        case 40 + 21:
                            // Timer slots collect across frames, and GetDetectorTimerModel reads
                            // them after parsing ends.
                            if (detectionTimers == null)
                                detectionTimers = new List<DetectionTimer>();
                            DetectionTimer dt = new DetectionTimer(data);
                            detectionTimers.Add(dt);
                            break;
                        //Keeping below cases to fitler temporarily
                        case 40 + 10:
                            break;
                        case 40 + 12:
                            break;
                        case 40 + 14:
                            break;
                        case 40 + 16:
                            break;
                        case 40 + 18:
                            break;
                        case 40 + 20:
                            break;
                    }
                }
            }
            catch (Exception exe)
            {
                error = new Error();
                error.Data = exe;
                result = false;
            }
            return result;
        }
        private PanelLanguage GetLanguageUsed(int selectedLang)
        {
            PanelLanguage Language = PanelLanguage.English;
            // selectedLang is 1-based. For example, 2 picks the second supported language at index
            // 1. If it exceeds the list count, the result stays English.
            if (SupportedLanguage != null && !(SupportedLanguage.Count < selectedLang))
            {
                selectedLang = selectedLang - 1;
                Language = SupportedLanguage.ElementAt(selectedLang);
            }
            return Language;
        }
        /// <summary>
        /// Returns true if any frame carries the set date and time reply code. Otherwise it returns
        /// null with a NoResponse error, which OnResponseComplete turns into false.
        /// </summary>
        private object ParseSetDateTimeResponse(IList<Byte[]> responseList, out Error error)
        {
            error = null;
            object result = null;
            byte command;
            foreach (Byte[] data in responseList)
            {
                command = data[COMMAND_POSITION];
                if (command == (100 + 3))
                {
                    result = true;
                }
            }
            if (result == null)
            {
                error = new Error();
                error.ErrorCode = ErrorCode.NoResponse;
                error.Data = new Exception("Panel not responding for set Date Time Command");
            }
            return result;
        }
        /// <summary>
        /// Routes the replies to the parser for the action and returns its result. That is the
        /// login flag, a PanelCapabilities, true for the send and hardcoded actions, true or false
        /// for receiving and for setting the time, or the parsed date and time. An exception in any
        /// branch gives false with the exception in error. A capability check without a suitable
        /// first frame gives null.
        /// </summary>
        private object OnResponseComplete(IList<Byte[]> response, ProfileAction action, out Error error)
        {
            error = null;
            object result = null;
            try
            {
                if (action == ProfileAction.LEVEL3_LOGIN)
                {
                    object resp = PraseLevel3LoginResponse(response, out error);
                    if (error != null)
                    {
                        return resp;
                    }                  
                    return resp;
                }
                if (action == ProfileAction.PANEL_LEVEL3_CHECK)
                {
                    // Only the first frame is read. It must carry the capability code and be
                    // longer than 17 bytes.
                    if ((response.Count > 0) && (response[0][3] == 200 + 3) && (response[0].Length >17))
                    {
                        USBPacket incomingResponse = new USBPacket(response[0]);
                        Byte[] data = incomingResponse.GetBytes();
                        PanelCapabilities panelCapabilities = new PanelCapabilities(data);
                        NumberOfLoops = panelCapabilities.NoOfLoopsUsed;
                        // A loop count outside 1 to 4 is forced to 1.
                        if (NumberOfLoops < 1 || NumberOfLoops > 4)
                            NumberOfLoops = 1;
                        return panelCapabilities;
                    }
                }
                else
                if (action == ProfileAction.SEND_CONFIG)
                {
                    return true;
                }
                if (action == ProfileAction.SEND_HARDCODED_CONFIG)
                {
                    return true;
                }
                if (action == ProfileAction.RECEIVE_HARDCODED_CONFIG)
                {
                    return true;
                }
                if (action == ProfileAction.RECEIVE_CONFIG)
                {
                    // Reset so that the first device ID frames count as details until the zone
                    // text frames switch the flag off.
                    IsDeviceDetails = true;
                    bool getprofile = (bool)ParseGetConfigResponse(response, out error);
                    result = getprofile;
                    if (getprofile && cf != null)
                    {
                        cf.lstDeviceDetailsModel = new List<DeviceDetailModel>();
                        Dictionary<int, LoopDetailsModel> loops = new Dictionary<int, LoopDetailsModel>();
                        // Flattens masterDevices into the profile's device list. Each loop's
                        // LoopDetails come from its first device, and a loop with no devices gets
                        // a bare model named "Loop " plus its key. For example, loop key 3 with an
                        // empty map gives LoopName "Loop 3".
                        foreach (KeyValuePair<int, Dictionary<int, DeviceDetailModel>> item in masterDevices)
                        {
                            foreach (KeyValuePair<int, DeviceDetailModel> dev in item.Value)
                            {
                                //Reset PatternNumber for devices other than outputs
                                if (dev.Value.DeviceCategory != DevCategory.OutputModules)
                                    dev.Value.PatternNumber = 0;
                                cf.lstDeviceDetailsModel.Add(dev.Value);
                                if (!loops.ContainsKey(dev.Value.LoopNumber))
                                {
                                    loops.Add(dev.Value.LoopNumber, dev.Value.LoopDetails);
                                }
                            }
                            if (!(item.Value.Count > 0))
                            {
                                string name = "Loop " + item.Key.ToString();
                                var loopDet = new LoopDetailsModel { LoopName = name };
                                loops.Add(item.Key, loopDet);
                            }
                        }
                        // Only loops still present in masterDevices are added. Each gets its
                        // device list if the list is not empty.
                        foreach (KeyValuePair<int, LoopDetailsModel> item in loops)
                        {
                            if (masterDevices.ContainsKey(item.Key))
                            {
                                if (masterDevices[item.Key].Values.Count > 0)
                                {
                                    item.Value.ListofDevices = masterDevices[item.Key].Values.ToList();
                                }
                                cf.lstLoopDetails.Add(item.Value);
                            }
                        }
                        foreach (var item in cf.lstZoneDetailsModel)
                        {
                            item.PanelID = mPanelID;
                        }
                        foreach (var item in cf.lstPatternDetailsModel)
                        {
                            item.PanelID = mPanelID;
                        }
                        GetDetectorTimerModel();
                        // Device type names come from the master device type table, matched on the
                        // name of the base type's enum value. No match gives empty text, and an
                        // empty table leaves DeviceType as parsed.
                        var lst = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<MasterDeviceTypeAccess>(
                            typeof(MasterDeviceTypeAccess), BaseDataAccess.GET_ALL, new object[] { });
                        foreach (DeviceDetailModel item in cf.lstDeviceDetailsModel)
                        {
                            item.DeviceCategory = GetDeviceCategory(item);                          
                            if (lst.Count > 0)
                            {
                                MasterDeviceTypes mdt = (MasterDeviceTypes)lst.ToList().FirstOrDefault(device => ((MasterDeviceTypes)device).BaseType == item.BaseType.ToString());
                                item.DeviceType = mdt != null ? mdt.DType : string.Empty;
                            }
                        }
                        // cf.Id takes mPanelID, which is int.MinValue when the request data held
                        // no number.
                        cf.Id = mPanelID;
                    }
                    if (error != null)
                    {
                        return false;
                    }
                    return true;
                }
                else if (action == ProfileAction.SET_DATETIME)
                {
                    object resp = ParseSetDateTimeResponse(response,out error);
                    if (error != null)
                    {
                        return false;
                    }
                    return true;
                }
                else if (action == ProfileAction.GETDATETIME)
                {
                    // The panel's date and time come from the frame that answers the request.
                    return new ResponseParsers.GetCurrentDateTimeResParser().parseResponse(response.FirstOrDefault(data => data[COMMAND_POSITION] == Constants.CMD_RES_GET_CURRENTDATETIME), out error);
                }
            }
            catch (Exception e)
            {
                if (error == null)
                    error = new Error();
                error.Data = e;
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Folds the parsed timer slots back into one DetectionTimerDetailsModel and appends it to
        /// cf's timer list. The detection mode comes from the last slot. If no timer frames
        /// arrived, nothing is added.
        /// </summary>
        private void GetDetectorTimerModel()
        {
            if (detectionTimers != null)
            {
                StringBuilder daysToBeRepeated = new StringBuilder();
                DetectionTimerDetailsModel detectorTimer = new DetectionTimerDetailsModel();
                if (cf.genOptions.ListofTimers == null)
                {
                    cf.genOptions.ListofTimers = new List<DetectionTimerDetailsModel>();
                }
                switch (detectionTimers.LastOrDefault().DetectMode)
                {
                    case DetectionTimer.DetectionMode.Verification:
                        cf.genOptions.Detectionmode = DetectionMode.Verification;
                        break;
                    case DetectionTimer.DetectionMode.Unoccupied:
                        cf.genOptions.Detectionmode = DetectionMode.NoAction;
                        break;
                    case DetectionTimer.DetectionMode.Occupied:
                        cf.genOptions.Detectionmode = DetectionMode.Sensitivity;
                        break;
                    case DetectionTimer.DetectionMode.Delayed1and2:
                        cf.genOptions.Detectionmode = DetectionMode.Delayed;
                        break;
                }
                // The distinct start days, minus day 0, decide the repeat mode, as the send side
                // fills them: Monday to Friday give MontoFri and Monday to Saturday give Daily. No
                // day or one day gives Custom if the start hour is non-zero and None otherwise. Any
                // other days give Custom with the days joined by commas.
                List<days> dayslist = detectionTimers.Select(row => row.StartDay).Distinct().ToList();
                // The start time comes from the last slot with a non-zero start, and the end time
                // separately from the last slot with a non-zero end. If there is no such slot, the
                // time is zero.
                DetectionTimer dt = detectionTimers.Where(row => row.StartHours != 0 || row.StartMins != 0).Select(row => row).LastOrDefault();
                DetectionTimer et = detectionTimers.Where(row => row.EndHours != 0 || row.EndMins != 0).Select(row => row).LastOrDefault();
                detectorTimer.StartTime = dt != null ? new TimeSpan(dt.StartHours, dt.StartMins, 0) : new TimeSpan();
                detectorTimer.EndTime = et != null ? new TimeSpan(et.EndHours, et.EndMins, 0) : new TimeSpan();

                // Removes day 0 if it is present, since unused slots carry it.
                days day = dayslist.FirstOrDefault(row => row == 0);
                dayslist.Remove(day);
                int itemsremaining = dayslist.Count;
                // Joins the remaining distinct days with commas. Because each day appears only
                // once, IndexOf finds the right position for the separator.
                foreach (var item in dayslist)
                {
                    daysToBeRepeated.Append(Convert.ToString(item));
                    if (dayslist.IndexOf(item) < itemsremaining - 1)
                        daysToBeRepeated.Append(",");
                }
                // Example: a MontoFri send gives days 1 to 5 plus 0. Removing 0 leaves five days
                // without Saturday, so the mode comes back as MontoFri. Five days that include
                // Saturday fail the guard and fall through to Custom.
                switch (itemsremaining)
                {
                    case 5 when !dayslist.Contains(days.Saturday):
                        detectorTimer.Repeatmode = RepeatMode.MontoFri;
                        break;
                    case 0:
                    case 1:
                        // Only the hour is checked, so a single day that starts at 00:30 comes
                        // back as None.
                        TimeSpan s = detectorTimer.StartTime;
                        if (s.Hours != 0)
                        {
                            detectorTimer.Repeatmode = RepeatMode.Custom;
                            detectorTimer.RepeatDays = daysToBeRepeated.ToString();
                        }
                        else
                            detectorTimer.Repeatmode = RepeatMode.None;
                        break;
                    case 6:
                        detectorTimer.Repeatmode = RepeatMode.Daily;
                        break;
                    default:
                        detectorTimer.Repeatmode = RepeatMode.Custom;
                        detectorTimer.RepeatDays = daysToBeRepeated.ToString();
                        break;
                }
                cf.genOptions.ListofTimers.Add(detectorTimer);
            }
        }
        /// <summary>
        /// Adds a device parsed from the frame to cf's device list. Once the list holds more than
        /// 198 entries, a frame whose address matches an existing entry updates that entry instead
        /// of being added. Below that size, every frame is appended.
        /// </summary>
        private void UpdateDeviceDetailsList(Byte[] response)
        {
            DeviceDetailModel devModel;
            if (cf.lstDeviceDetailsModel.Count > 198)
            {
                devModel = new DeviceDetailModel(IsDeviceDetails, response);
                bool dupeFlag = false;
                if (cf.lstDeviceDetailsModel.Count > 0)
                {
                    int iCount = cf.lstDeviceDetailsModel.Count;
                    for (int i = 0; i < iCount; i++)
                    {
                        if (devModel.DeviceAddress == cf.lstDeviceDetailsModel[i].DeviceAddress)
                        {
                            cf.lstDeviceDetailsModel[i].UpdateDeviceDetials(IsDeviceDetails, response);
                            dupeFlag = true;
                            break;
                        }
                    }
                    if (!dupeFlag)
                    {
                        cf.lstDeviceDetailsModel.Add(devModel);
                    }
                }
            }
            else
            {
                devModel = new DeviceDetailModel(IsDeviceDetails, response);
                cf.lstDeviceDetailsModel.Add(devModel);
            }
        }
        /// <summary>
        /// Called by the device while SendPackets runs. Only reports with a MESSAGE entry produce
        /// output. The clearing text is shown while clearingConfig is set and the waiting text
        /// while retryingCA is set. Otherwise the device's own message is passed on.
        /// </summary>
        public void Report(Dictionary<string, object> report)
        {
            if (report != null)
            {
                object data;

                if (report.TryGetValue(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.Constants.MESSAGE, out data))
                {
                    if (!clearingConfig)
                    {
                        if (!this.retryingCA)
                        {
                            mRequestor.Report(data as string);
                        }
                        else
                        {
                            mRequestor.Report("Waiting for panel to repond...");
                        }
                    }
                    else
                    {
                        mRequestor.Report("Clearing configuration...");
                    }
                }
            }
        }
    }
}
