/*
 * Runs one commissioning action against a connected panel. The constructors read the action, panel
 * model, device, FCT flag and a request value from a payload dictionary, and executeAction then
 * dispatches to one method per action. Each action method builds USB packets in the shared request
 * lists and sends them through the connected device, passing this agent as the progress sink. For
 * receive and event actions it also filters and unwraps the raw response frames.
 * OnResponseComplete turns the responses into a bool, a PanelModel or a list of event details.
 * Progress text from the device comes back through Report and is forwarded to the requestor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;

using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;


using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{
    //Agent responsible for sending and retrieving commissining profile
    //gets called by the commissioning profile service api
    //parses the values from the dictionary and executes the action specified

    public class PlutoCommissioningProfileAgent : CommonCommissioningProfileAgent, IProgress<Dictionary<string,object>>
    {
        /// <summary>
        /// Selects the branch that both executeAction and OnResponseComplete take. It is set only
        /// when the payload's PROFILE_ACTION entry actually holds a ProfileAction; otherwise it
        /// keeps the enum's default value.
        /// </summary>
        private ProfileAction mProfileAction;
        /// <summary>
        /// Transport for every send and for cancellation; each send also hands it this agent as the
        /// IProgress sink that Report serves.
        /// </summary>
        private IConnectedDevice mConnectedDevice;
        /// <summary>
        /// Receives the progress text forwarded by Report; only the constructor that takes a
        /// requestor assigns it.
        /// </summary>
        private IRequestor<object> mRequestor;


        /// <summary>
        /// Commands queued by initializeRequestPacket. Each action that sends through
        /// SendPacketsList clears it first, so only that action's command is serialized.
        /// </summary>
        List<ICommand> reqCommandList = new List<ICommand>();
        /// <summary>
        /// Serialized packet bytes handed to the device. Every builder clears it before adding, so
        /// no packets from an earlier call carry over, and SendPacketsListForTools returns this
        /// same list instance.
        /// </summary>
        private List<byte[]> requestBytesList = new List<byte[]>(); 
        /// <summary>
        /// Time sent by SET_DATETIME; stays at default(DateTime) when the payload's REQUEST_DATA
        /// entry is not a DateTime.
        /// </summary>
        private DateTime dateTime;
        /// <summary>
        /// Together with clearingConfig, decides which message Report forwards; clearingConfig
        /// takes precedence over this flag.
        /// </summary>
        private bool retryingCA = false;
        private bool clearingConfig = false;

        //Pluto Command and data Position Constants
        const int COMMAND_POSITION = 3;
        const int DEV_ADDRESS_POSITION = 5;
        const int LOOP_NUMBER_POSITION = 4;
        const int NUMBER_OF_DEVICE_ADDRESSES = 199;
        const int NUMBER_OF_ZONES = 160;
        const int NUMBER_OF_PATTERNS = 40;
        const int INPUT_POINT_DETAIL_PACKET_LENGTH = 18;
        const int PRECONFIG_INPUTDEVICE = 49;
        const int PRECONFIG_OUTPUTDEVICE = 149;
        /// <summary>
        /// Its value of 100 is what the send calls in this class pass in the device's delay
        /// position.
        /// </summary>
        const int UNUSED_DEVICE_ADDRESS = 100;
        const int MODULE_STARTADDRESS = 101;
        const int PRECONFIG_OUTPUTDEVICEMAX = 199;

        //Commands specific
        PanelModel pnl = new PanelModel();
        byte[] pnldatainbytes;
        int panelid;
        /// <summary>
        /// Read from the payload's FCTTEST entry. When true, RECEIVE_CONFIG returns an empty
        /// PanelModel without decoding the response.
        /// </summary>
        bool checkforfcttest = false;
        /// <summary>
        /// Gets the event-log header's head index and quantity appended on each event parse. Only
        /// OnResponseComplete's catch block reads them, to describe a failure.
        /// </summary>
        List<ushort> lst = new List<ushort>();
        /// <summary>
        /// The 13-byte event records from the latest event parse, kept as a field so the catch
        /// block can report how many there were.
        /// </summary>
        List<byte[]> splitlist = new List<byte[]>();

        public PlutoCommissioningProfileAgent() { }

        //Constructor for sending profile
        public PlutoCommissioningProfileAgent(IRequestor<object> requestor, Dictionary<string,object> payload)
        {
            mRequestor = requestor;          
            object value = null;
            // A missing or wrongly typed entry leaves the field null: TryGetValue yields null and
            // the as cast fails quietly.
            payload.TryGetValue(Communicator.CommandImplementors.PlutoCommissioningProfile.PANEL_MODEL, out value);
            this.pnl = value as PanelModel;
            object value2 = null;
            payload.TryGetValue(Communicator.CommandImplementors.PlutoCommissioningProfile.PANEL_MODEL_BYTES, out value2);
            this.pnldatainbytes = value2 as byte[];

            object valueDevice = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out valueDevice);
            mConnectedDevice = valueDevice as IConnectedDevice;

            object fcttest = null;
            // Convert.ToBoolean accepts a bool or a parsable string such as "true"; any other
            // value throws inside the constructor.
            payload.TryGetValue("FCTTEST", out fcttest);
            if(fcttest != null)
            {
                checkforfcttest = Convert.ToBoolean(fcttest);
            }          
                       
            object valueAction;
            payload.TryGetValue(Communicator.CommandImplementors.PlutoCommissioningProfile.PROFILE_ACTION, out valueAction);
            // The type test keeps a wrongly typed value from throwing; the action then stays at
            // its default.
            if (valueAction != null && valueAction is ProfileAction)
            {
                this.mProfileAction = (ProfileAction)valueAction;
            }

            object valuePanelId;
            // REQUEST_DATA does double duty. An int becomes the panel id stamped on each parsed
            // event, and for SET_DATETIME a DateTime becomes the time to send.
            payload.TryGetValue(PayloadBuilder.REQUEST_DATA, out valuePanelId);
            if (valuePanelId != null && valuePanelId is int)
            {
                this.panelid = Convert.ToInt32(valuePanelId);
            }

            // Only SET_DATETIME needs setup beyond the entries already read.
            switch (mProfileAction)
            {
                case ProfileAction.SET_DATETIME:
                    {
                        // Reset before the type check, so a non-DateTime request value sends
                        // default(DateTime).
                        dateTime = new DateTime();
                        if (valuePanelId != null && valuePanelId is DateTime)
                        {
                            this.dateTime = (DateTime)valuePanelId;
                        }
                        break;
                    }
            }
        }

        //Constructor for sending profile
        public PlutoCommissioningProfileAgent(Dictionary<string, object> payload)
        {
            // Reads the same entries as the requestor-taking constructor except the model bytes
            // and FCTTEST, and leaves mRequestor null.
            object value = null;
            payload.TryGetValue(Communicator.CommandImplementors.PlutoCommissioningProfile.PANEL_MODEL, out value);
            this.pnl = value as PanelModel;
           
            object valueDevice = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out valueDevice);
            mConnectedDevice = valueDevice as IConnectedDevice;

            object valueAction;
            payload.TryGetValue(Communicator.CommandImplementors.PlutoCommissioningProfile.PROFILE_ACTION, out valueAction);
            if (valueAction != null && valueAction is ProfileAction)
            {
                this.mProfileAction = (ProfileAction)valueAction;
            }

            object valuePanelId;
            payload.TryGetValue(PayloadBuilder.REQUEST_DATA, out valuePanelId);
            if(valuePanelId != null && valuePanelId is int)
            {
                this.panelid = Convert.ToInt32(valuePanelId);
            }

            switch (mProfileAction)
            {
                case ProfileAction.SET_DATETIME:
                    {
                        dateTime = new DateTime();
                        if (valuePanelId != null && valuePanelId is DateTime)
                        {
                            this.dateTime = (DateTime)valuePanelId;
                        }
                        break;
                    }                   
            }
        }

        /// <summary>
        /// Dispatches on mProfileAction. The result is whatever the chosen method produced (null, a
        /// bool, a PanelModel or a list of event details), and error carries any failure. An action
        /// with no case here returns null with no error.
        /// </summary>
        internal object executeAction(out Error error)
        {
            object returnval = null;
            error = null;

            switch (mProfileAction)
            {
                case ProfileAction.NONE:
                    {
                        // A missing action is reported as an ArgumentException error, and no
                        // packet is sent.
                        error = new Error();
                        error.ErrorCode = ExceptionHandling.ErrorCode.ArgumentException;
                        error.Data = new Exception("Profile action is required!");
                        break;
                    }
                case ProfileAction.SET_DATETIME:
                    {
                        returnval = this.SetDateTime(this.dateTime, out error);                                         
                        break;
                    }               
                case ProfileAction.GET_EVENT_DETAILS:
                    {
                        returnval = this.GetEventsFromPanel(out error);                       
                        break;
                    }
                case ProfileAction.SEND_INITIATE_CONFIG:
                    {
                        returnval = this.CheckPanelIntiatetTransfer(pnl, out error);
                        break;
                    }
                case ProfileAction.SEND_CONFIG:
                    {
                        returnval = this.SendCommissioningProfile(pnl, out error);
                        break;
                    }
                case ProfileAction.RECEIVE_CONFIG:
                    {
                        returnval = this.ReceiveCommissioningProfile(out error);
                        break;
                    }
            }
            return returnval;
        }
        /// <summary>
        /// Tells the panel the size of the configuration stream. That stream is built from
        /// FillCommStructWithPanelData and CreateToMemoryStream with the same "Send.conf" name,
        /// exactly as SendCommissioningProfile builds it, and only its length is sent here.
        /// </summary>
        private object CheckPanelIntiatetTransfer(PanelModel pnlmdl, out Error error)
        {
            try
            {
                object returnval = null;
                requestBytesList.Clear();

                var gConfigFileObj = new gConfigFile(0x1);

                var gConfigmemptr = new MemoryStream(this.FillCommStructWithPanelData(pnlmdl));
                var streamarrr = CommUtil.CreateToMemoryStream(gConfigmemptr, "Send.conf");

                // A 1000-byte stream under an authenticated session is announced as 1016; without
                // a session it stays 1000.
                int sessionoffset = streamarrr.Length;
                if (VerifySessionIdModel.IsSessionIdAuthenticated)
                    sessionoffset = streamarrr.Length + 16; //plus offset for EndOfTransfer command with session id
                // BitConverter uses machine byte order, little-endian on common hardware, so the
                // reversal puts the most significant byte first: 1016 (0x3F8) becomes 00 00 03 F8.
                byte[] bytes = BitConverter.GetBytes(sessionoffset);
                Array.Reverse(bytes);

                // The four length bytes go through ScanAndSplitPacketControlBytes, the same
                // treatment the configuration stream gets before it is sent.
                PlutoGetPanelInitateTransfer plutoInitState = new PlutoGetPanelInitateTransfer(0, CommUtil.ScanAndSplitPacketControlBytes(bytes));
                USBPacket request = new USBPacket(plutoInitState);
                requestBytesList.Add(request.GetBytes());

                // Sends with 100 in the delay position and false as the last flag, while the
                // configuration send passes true there.
                var response = mConnectedDevice.SendPackets(requestBytesList, out error, this, 100, true, false);

                // An empty response list returns null before error is examined, so the caller may
                // get null together with an error set by SendPackets.
                if (response.Count == 0)
                    return null;

                if ((null == error) && response.Count > 0)
                {
                    // For this action OnResponseComplete returns true without reading the bytes.
                    returnval = OnResponseComplete(response, mProfileAction, out error);
                }
                return returnval;
            }

            catch (Exception ex)
            {
                error = null;
                return null;
            }
        }

        /// <summary>
        /// Streams the serialized panel model followed by an end-of-transfer packet. The stream is
        /// encrypted under an authenticated session, and in that case SendPackets1 replaces
        /// SendPackets; both get the same packet list.
        /// </summary>
        private object SendCommissioningProfile(PanelModel pnlmdl, out Error error)
        {
            object returnval = null;
            requestBytesList.Clear();

            var gConfigmemptr = new MemoryStream(this.FillCommStructWithPanelData(pnlmdl));
            var zipstream = CommUtil.CreateToMemoryStream(gConfigmemptr, "Send.conf");
            
            if (VerifySessionIdModel.IsSessionIdAuthenticated)
            {
                zipstream = CryptographyAgent.encrypt(zipstream);
                Console.WriteLine("\r\n  CheckPanelIntiatetTransfer - Encrypted Config File ");
            }

            // The whole stream, encrypted or not, is control-byte processed and queued as one
            // entry, and the end-of-transfer packet follows it in the list.
            var streamarr = CommUtil.ScanAndSplitPacketControlBytes(zipstream);

            requestBytesList.Add(streamarr);

            // Send End of transfer
            PlutoEndTransferCommand endTransferSend = new PlutoEndTransferCommand();
            USBPacket endTransferCommandSend = new USBPacket(endTransferSend);
            requestBytesList.Add(endTransferCommandSend.GetBytes());

            List<byte[]> response;

            // The choice between the send methods repeats the authentication test above, so the
            // encrypted stream always goes through SendPackets1.
            if (VerifySessionIdModel.IsSessionIdAuthenticated)
                response = mConnectedDevice.SendPackets1(requestBytesList, out error, this, UNUSED_DEVICE_ADDRESS, true, true);
            else
                response = mConnectedDevice.SendPackets(requestBytesList, out error, this, UNUSED_DEVICE_ADDRESS, true, true);

            if (response.Count == 0)
                return null;
            
            if ((null == error) && response.Count > 0)
            {
                // For SEND_CONFIG, success needs only a non-empty response with no error; the
                // bytes are not parsed.
                returnval = OnResponseComplete(response, mProfileAction, out error);
            }

            return returnval;
        }

        /// <summary>
        /// Appends without clearing; each caller clears reqCommandList first.
        /// </summary>
        private void initializeRequestPacket(ICommand command)
        {
            reqCommandList.Add(command);
        }

       
        /// <summary>
        /// Requests the panel configuration and keeps only response frames whose boundary bytes
        /// match. It unwraps them through USBPacket and lets OnResponseComplete rebuild a
        /// PanelModel from the first kept frame.
        /// </summary>
        private object ReceiveCommissioningProfile(out Error error)
        {
            object returnval = null;
            reqCommandList.Clear();

           
            initializeRequestPacket(new PlutoGetPanelConfig());

            // Passes 100 as the delay and true for isevent.
            var response = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS, true);
            if (response.Count == 0)
                return null;

            // Under an authenticated session the checked first byte sits 6 bytes in, so frames are
            // tested at b[6] instead of b[0]. Empty frames, and frames failing either the 250 test
            // or the 253 last-byte test, are dropped.
            int offset = 0;
            if (VerifySessionIdModel.IsSessionIdAuthenticated)
                offset = 6;

            List<byte[]> resp = new List<byte[]>();
            USBPacket usbresp = new USBPacket();
            bool session = false;
            try
            {
                foreach (byte[] b in response)
                {
                    if (b.Length != 0)
                    {
                        if (b[offset] == 250 && b[b.Length - 1] == 253)
                        {
                            // Authenticated frames are unwrapped through the session-aware
                            // USBPacket constructor; what OnResponseComplete sees is GetBytes of
                            // the rebuilt packet.
                            if (VerifySessionIdModel.IsSessionIdAuthenticated)
                                usbresp = new USBPacket(b, ref session);
                            else
                                usbresp = new USBPacket(b);
                            resp.Add(usbresp.GetBytes());
                            
                        }                       
                    }
                }
            }
            catch (Exception e)
            {
                // An unwrap exception becomes a SystemException error unless SendPackets already
                // reported one, whose code is kept; either way the exception replaces Data.
                if (error == null)
                {
                    error = new Error();
                    error.ErrorCode = ExceptionHandling.ErrorCode.SystemException;
                }
                error.Data = e;
            }

            // If every frame was filtered out, the method returns null with no error.
            if ((null == error) && resp.Count > 0)
            {
                returnval = OnResponseComplete(resp, mProfileAction, out error);
            }
            return returnval;

        }

        /// <summary>
        /// Uses the same request, filter and unwrap sequence as ReceiveCommissioningProfile, but
        /// with the event-log command, so OnResponseComplete decodes event records instead of a
        /// configuration.
        /// </summary>
        private object GetEventsFromPanel(out Error error)
        {
            object returnval = null;
            reqCommandList.Clear();

            initializeRequestPacket(new PlutoGetEventsFromPanel());

            var response = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS, true);
            if (response.Count == 0)
                return null;

            int offset = 0;
            bool session = false;
            if (VerifySessionIdModel.IsSessionIdAuthenticated)
                offset = 6;

            List<byte[]> resp = new List<byte[]>();
            USBPacket usbresp = new USBPacket();
            try
            {
                foreach (byte[] b in response)
                {
                    if (b.Length != 0)
                    {
                        if (b[offset] == 250 && b[b.Length - 1] == 253)
                        {
                            if (VerifySessionIdModel.IsSessionIdAuthenticated)
                                usbresp = new USBPacket(b, ref session);
                            else
                                usbresp = new USBPacket(b);
                            resp.Add(usbresp.GetBytes());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (error == null)
                {
                    error = new Error();
                    error.ErrorCode = ExceptionHandling.ErrorCode.SystemException;
                }
                error.Data = e;
            }
            if ((null == error) && resp.Count > 0)
            {
                returnval = OnResponseComplete(resp, mProfileAction, out error);               
            }
            return returnval;
        }

        /// <summary>
        /// Sends a single set-date-time command with isevent false. OnResponseComplete delegates to
        /// ParseSetDateTimeResponse and yields true or false.
        /// </summary>
        private object SetDateTime(DateTime datetime, out Error error)
        {
            object returnval = null;
            reqCommandList.Clear();

            List<byte[]> response;

            var pdatetime = new PlutoCurrentDateTime(datetime);
            initializeRequestPacket(new PlutoSetCurrentDateTime(pdatetime));

            response = SendPacketsList(out error, UNUSED_DEVICE_ADDRESS, false);
            if (response.Count == 0)
                return null;

            if ((null == error) && response.Count > 0)
            {
                returnval = OnResponseComplete(response, mProfileAction, out error);
            }
            return returnval;
        }

        /// <summary>
        /// Builds the same set-date-time packet bytes as SetDateTime but returns them unsent. The
        /// list returned is requestBytesList itself, so the next action that builds packets clears
        /// it.
        /// </summary>
        private List<byte[]> SetDateTimeForTools(DateTime datetime)
        {
            reqCommandList.Clear();

            var pdatetime = new PlutoCurrentDateTime(datetime);
            initializeRequestPacket(new PlutoSetCurrentDateTime(pdatetime));

             return SendPacketsListForTools();
        }

        /// <summary>
        /// Wraps each queued command in a USBPacket, serializes it into requestBytesList and sends
        /// the batch, with this agent receiving progress. Callers that omit delay get 100.
        /// </summary>
        private List<byte[]> SendPacketsList(out Error error, int delay = 100, bool isevent = false)
        {
            requestBytesList.Clear();

            foreach (var item in reqCommandList)
            {
                USBPacket request = new USBPacket(item);
                requestBytesList.Add(request.GetBytes());
            }

            return mConnectedDevice.SendPackets(requestBytesList, out error, this, delay, true, isevent);
        }

        private List<byte[]> SendPacketsListForTools()
        {
            requestBytesList.Clear();

            foreach (var item in reqCommandList)
            {
                USBPacket request = new USBPacket(item);
                requestBytesList.Add(request.GetBytes());
            }

            return requestBytesList;
        }

        /// <summary>
        /// Turns response frames into the action's result. Set-date-time, send and delete actions
        /// yield a bool, RECEIVE_CONFIG yields a PanelModel and GET_EVENT_DETAILS a list of
        /// PlutoEventDetails. Only the first frame is decoded for the two receive actions, and an
        /// exception escaping the inner handlers yields false.
        /// </summary>
        private object OnResponseComplete(IList<byte[]> response, ProfileAction action, out Error error)
        {
            error = null;
            object returnval = null;

            try
            {
                // A missing acknowledgement returns false, with the error produced by
                // ParseSetDateTimeResponse.
                if (action == ProfileAction.SET_DATETIME)
                {
                    ParseSetDateTimeResponse(response, out error);

                    if (error != null)
                        return false;

                    return true;
                }
               
                if (action == ProfileAction.SEND_CONFIG)
                {                    
                    return true;
                }
                 
                if (action == ProfileAction.DELETE)
                {                    
                    return true;
                }

                if (action == ProfileAction.SEND_INITIATE_CONFIG)
                {
                    return true;
                }

                if (action == ProfileAction.RECEIVE_CONFIG)
                {
                    PanelModel panel = new PanelModel();
                    // With the FCT flag set, the response is ignored and an empty PanelModel is
                    // returned.
                    if (!checkforfcttest)
                    {
                        try
                        {
                            // The payload starts at byte 4 of the first frame, and its length is
                            // the frame length minus vpackdataposition plus 2. It is decrypted
                            // under an authenticated session, unzipped, converted by
                            // ConvertByteArrayToImpexFileStruct, and loaded into the new
                            // PanelModel.
                            byte[] vpack = new byte[response[0].Length - (CommonCommissioningProfileAgent.vpackdataposition + 2)];
                            Buffer.BlockCopy(response[0], 4, vpack, 0, vpack.Length);

                            if (VerifySessionIdModel.IsSessionIdAuthenticated)
                                vpack = CryptographyAgent.decrypt(vpack);

                            byte[] ufirmware = CommUtil.Unzip(vpack);
                            LoadModelsListFromStruct(ConvertByteArrayToImpexFileStruct(ufirmware), panel);
                            return panel;
                        }
                        catch (Exception e)
                        {
                            // Any decode failure in this branch returns null, not false.
                            return null;
                        }
                    }
                    else
                        return panel;
                }

                if (action == ProfileAction.GET_EVENT_DETAILS)
                {
                    // Same extraction, decryption and unzip as the configuration branch.
                    byte[] vpack = new byte[response[0].Length - (CommonCommissioningProfileAgent.vpackdataposition + 2)];
                    Buffer.BlockCopy(response[0], 4, vpack, 0, vpack.Length);

                    if (VerifySessionIdModel.IsSessionIdAuthenticated)
                        vpack = CryptographyAgent.decrypt(vpack);

                    byte[] ufirmware = CommUtil.Unzip(vpack);

                    int structposition = 0;

                    // The first 35 bytes are the header, parsed by ImpExFileHeader(3) to give the
                    // log head index and quantity. The rest is cut into 13-byte records.
                    byte[] imp = new byte[35];
                    Buffer.BlockCopy(ufirmware, 0, imp, 0, imp.Length);
                    
                    ImpExFileHeader impfileheader = new ImpExFileHeader(3);
                    impfileheader.Parse(imp, ref structposition);

                    lst.Add(impfileheader.log10k_head);
                    lst.Add(impfileheader.log10k_qty);

                    byte[] eventsarr = new byte[ufirmware.Length - 35];
                    Buffer.BlockCopy(ufirmware, 35 , eventsarr, 0, eventsarr.Length);

                    var splitarray = ArraySplit(eventsarr, 13);
                    List<PlutoEventDetails> lstevntdetails = new List<PlutoEventDetails>();
                    splitlist = splitarray.ToList();

                    // Records are read from the head index to the end and then from 0 up to the
                    // head, each inserted at the front of the list. With 5 records and a head of
                    // 2, the insertion order is 2, 3, 4, 0, 1, so the result is [1, 0, 4, 3, 2].
                    structposition = impfileheader.log10k_head;
                    // This loop has no per-record handler, so one failing record sends the whole
                    // parse to the outer catch and returns false. The second loop skips failing
                    // records instead.
                    while (structposition < splitlist.Count())
                    {
                        EventsStruct testEventStruct = new EventsStruct();
                        int position = 0;
                        testEventStruct.Parse(splitlist[structposition], ref position);

                        PlutoEventDetails entry = new PlutoEventDetails();
                        entry.PanelID = panelid;
                        entry.code = (PlutoHistoryLogEventCode)testEventStruct.code;
                        entry.panel = testEventStruct.panel;                      
                        entry.valid = testEventStruct.valid_Item0;                       
                        entry.circuit = (TCircuitIDs )testEventStruct.circuit_Item1;
                        entry.address = testEventStruct.address_Item2;
                        entry.Sub_Addrs = testEventStruct.Sub_Addrs_item4;                      
                        entry.Sub_Addr_Output = testEventStruct.Sub_Addr_Output_item3;
                        entry.spare = testEventStruct.spare_item5;
                        entry.InpAct_Iso_Grp_No = testEventStruct.InpAct_Iso_Grp_No_item6;                        
                        entry.Zone = testEventStruct.Zone;                      
                        entry.Zone_ref = testEventStruct.Zone_ref;                    
                        // Device_Type is cast to two enums: TLoopDeviceTypes for the converted
                        // tool type and DeviceType for the description text.
                        entry.Device_Type = ConvertToToolDeviceTypes((TLoopDeviceTypes)testEventStruct.Device_Type);
                        entry.DeviceTypestr = EnumsHelper.GetDescription((DeviceType)testEventStruct.Device_Type);
                        // time_date counts seconds from the Unix epoch in UTC; 86400 gives a time
                        // one day after it.
                        entry.time_date = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc).AddSeconds( testEventStruct.time_date);
                        entry.EventCategroy = entry.GetPlutoEventCategory(entry.code);
                        entry.EventString = entry.GetEventString(entry.code);
                        // GetLogText may overwrite entry.address for peripheral circuits, so it
                        // runs after the address has been copied in.
                        entry.circuitstr = this.GetLogText(entry);                        
                        lstevntdetails.Insert(0, entry);
                        structposition++;
                    }
                    
                    for (int i = 0; i < impfileheader.log10k_head; i++)
                    {
                        try
                        {
                            EventsStruct testEventStruct = new EventsStruct();
                            int position = 0;
                            testEventStruct.Parse(splitlist[i], ref position);

                            PlutoEventDetails entry = new PlutoEventDetails();
                            entry.PanelID = panelid;
                            entry.code = (PlutoHistoryLogEventCode)testEventStruct.code;
                            entry.panel = testEventStruct.panel;
                            entry.valid = testEventStruct.valid_Item0;
                            entry.circuit = (TCircuitIDs)testEventStruct.circuit_Item1;
                            entry.address = testEventStruct.address_Item2;
                            entry.Sub_Addrs = testEventStruct.Sub_Addrs_item4;
                            entry.Sub_Addr_Output = testEventStruct.Sub_Addr_Output_item3;
                            entry.spare = testEventStruct.spare_item5;
                            entry.InpAct_Iso_Grp_No = testEventStruct.InpAct_Iso_Grp_No_item6;
                            entry.Zone = testEventStruct.Zone;
                            entry.Zone_ref = testEventStruct.Zone_ref;
                            entry.Device_Type = ConvertToToolDeviceTypes((TLoopDeviceTypes)testEventStruct.Device_Type);
                            entry.DeviceTypestr = EnumsHelper.GetDescription((DeviceType)testEventStruct.Device_Type);
                            entry.time_date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(testEventStruct.time_date);
                            entry.EventCategroy = entry.GetPlutoEventCategory(entry.code);
                            entry.EventString = entry.GetEventString(entry.code);
                            entry.circuitstr = this.GetLogText(entry);
                            lstevntdetails.Insert(0, entry);
                        }
                        catch(Exception ex)
                        { }
                    }
                    return lstevntdetails;
                }
            }
            catch (Exception e)
            {
                if (error != null)
                {
                    error.Data.Source = "Header log position is   " + lst[0].ToString() + "Header log Size is " + lst[1].ToString() + "Event log list size " + splitlist.Count().ToString();
                    error.Data = e;
                }
                returnval = false;
            }
            return returnval;
        }

        /// <summary>
        /// Maps an onboard circuit index to a tab-prefixed label. Indexes 0 and 1 share a label, 10
        /// gives only tabs, and unknown indexes give an empty string. GetLogText passes address
        /// minus 1 or minus 2.
        /// </summary>
        private string GetOnboardCktName(int adrs)
        {
            string circuit="";

          
            switch (adrs)
            {
                case 0:
                case 1:
                    {
                        circuit = "\tLocal Sdr";
                        break;
                    }
                case 2:
                    {
                        circuit = "\tMon Input";
                        break;
                    }
                case 3:
                    {
                        circuit = "\tPanel MCP";
                        break;
                    }
                case 10:
                    {
                        circuit = "\t\t";
                        break;
                    }
                case 11:
                    {
                        circuit = "\t\tLoop 2";
                        break;
                    }
                case 12:
                    {
                        circuit = "\t\tLoop 3";
                        break;
                    }
                case 13:
                    {
                        circuit = "\t\tLoop 4";
                        break;
                    }
                case 14:
                    {
                        circuit = "\t\tLoop 5";
                        break;
                    }
                case 255:
                    {
                        circuit = "\t\tA.R.E. Input";
                        break;
                    }    
                default:
                    {
                        circuit = "";
                        break;
                    }
            }
            return circuit;
        }
        /// <summary>
        /// Builds the circuit text for an event from its circuit, code and address; any exception
        /// yields an empty string.
        /// </summary>
        public string GetLogText(PlutoEventDetails entry)
        {
            try
            {
                string srtText = "";

                switch (entry.circuit)
                {
                    case TCircuitIDs.PERIPHERAL_CIRCUIT:
                        {
                            // Address 128 masks to 0 with & 127, giving "FAT-FBF  0"; other
                            // addresses print modulo 100, so 105 gives "RPTR  5". The masked value
                            // is written back into entry.address.
                            if(entry.address == 128)
                            {
                                string logText = "\tFAT-FBF  {0}";
                                entry.address = entry.address & 127;
                                srtText = string.Format(logText, (entry.address % 100));
                            }
                            else
                                srtText = string.Format("\tRPTR  {0}", (entry.address % 100));

                            break;
                        }
                    case TCircuitIDs.SYSTEM_CIRCUIT:
                        switch (entry.code)
                        {
                            // A10 shows the onboard group id
                            case PlutoHistoryLogEventCode.HL_EV_CODE_MCP_FIRE:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_MCP_SUPV:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_REMOTE_ACCESS:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SUPERVISORY:
                                // Address 4 gives index 3, so the text is the Panel MCP label
                                // followed by 4.
                                srtText = GetOnboardCktName(entry.address - 1) + Convert.ToString(entry.address);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_BREAK_GLASS:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_MCP_BREAK_GLASS:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SENSOR_OP_FIRE:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SENSOR_OP_PLANT:
                                //If circuit is panel mcp then dont split group id from rxt_tot_adrss 
                                string cktName = GetOnboardCktName(entry.address - 1);
                                // The suffix is address minus 2 unless the label is the panel MCP
                                // one. Address 3 gives the Mon Input label plus 1, while address 4
                                // gives just the Panel MCP label.
                                srtText = cktName.ToLower().Contains("panel mcp") ? cktName : cktName + Convert.ToString(entry.address - 2);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_SENSOR_OP_ALARM_SILENCE:
                                srtText = GetOnboardCktName(entry.address - 1);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_LAST_USER_LEVEL:
                                srtText = GetUserLevelText(entry.address);
                                break;
                            case PlutoHistoryLogEventCode.HL_EV_CODE_ONBOARD_OP1_ON:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_EXTRA_CONTACTS_1_ON:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_REMOTE_HORN_FAULT_OK:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_REMOTE_HORN_FAULT_FAULT:
                                //If circuit is panel mcp then dont split group id from rxt_tot_adrss 
                                cktName = GetOnboardCktName(entry.address - 2);
                                srtText = cktName.ToLower().Contains("panel mcp") ? cktName : cktName + Convert.ToString(entry.address - 3);
                                break;
                            default:
                                srtText = entry.circuit.GetDescription();
                                break;
                        }
                        break;
                    case TCircuitIDs.LOOP_1:
                    case TCircuitIDs.LOOP_2:
                    case TCircuitIDs.LOOP_3:
                    case TCircuitIDs.LOOP_4:
                        switch (entry.code)
                        {
                            case PlutoHistoryLogEventCode.HL_EV_CODE_FAN_STARTED1:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_FAN_STARTED2:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_FAN_RUNNING1:
                            case PlutoHistoryLogEventCode.HL_EV_CODE_FAN_RUNNING2:
                                // Fan events show "FAN " plus the sub-address. Other loop events
                                // show L followed by the circuit's description.
                                string logText = "FAN ";
                                srtText = logText + entry.Sub_Addrs;
                                break;
                           default:
                                srtText = "L" + entry.circuit.GetDescription();
                                break;
                        }
                        break;
                    default:
                        srtText = entry.circuit.GetDescription();
                        break;
                }                
                return srtText;
            }
            catch (Exception ex)
            { }
            return string.Empty;
        }

        /// <summary>
        /// Maps the address carried by a last-user-level event to a level label; 255 yields the
        /// combined label, and any other value an empty string.
        /// </summary>
        private string GetUserLevelText(int adrs)
        {
            string circuit = "";


            switch (adrs)
            {                
                case 3:
                    {
                        circuit = "\tLevel 3";
                        break;
                    }
                case 4:
                    {
                        circuit = "\tLevel 4";
                        break;
                    }
                case 255:
                    {
                        circuit = "\tLevel 3 and 4";
                        break;
                    }               
                default:
                    {
                        circuit = "";
                        break;
                    }
            }
            return circuit;
        }

        /// <summary>
        /// Converts seconds since the Unix epoch to a UTC DateTime, the same conversion the event
        /// parser does inline.
        /// </summary>
        private DateTime epoch2string(int epoch)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(epoch); 
        }

        /// <summary>
        /// Splits lazily into fixed-size chunks, with a shorter last chunk for any remainder.
        /// Thirty bytes in 13-byte chunks give 13, 13 and 4; twenty-six give 13 and 13; an empty
        /// array yields nothing.
        /// </summary>
        IEnumerable<byte[]> ArraySplit(byte[] bArray, int intBufforLengt)
        {
            int bArrayLenght = bArray.Length;
            byte[] bReturn = null;

            int i = 0;
            for (; bArrayLenght > (i + 1) * intBufforLengt; i++)
            {
                bReturn = new byte[intBufforLengt];
                Array.Copy(bArray, i * intBufforLengt, bReturn, 0, intBufforLengt);
                yield return bReturn;
            }

            int intBufforLengtLast = bArrayLenght - (i) * intBufforLengt;
            if (intBufforLengtLast > 0)
            {
                bReturn = new byte[intBufforLengtLast];
                Array.Copy(bArray, i * intBufforLengt, bReturn, 0, intBufforLengtLast);
                yield return bReturn;
            }
        }

     
        /// <summary>
        /// Succeeds if any frame has 0x67 at COMMAND_POSITION (index 3); otherwise it returns null
        /// and sets a SystemException error. A frame shorter than four bytes throws, which
        /// OnResponseComplete's catch turns into false.
        /// </summary>
        private object ParseSetDateTimeResponse(IList<byte[]> responseList, out Error error)
        {
            error = null;
            object returnval = null;

            //Start transfer
            foreach (byte[] responseBytes in responseList)
            {
                if (responseBytes[COMMAND_POSITION] == 0x67)
                    returnval = true;
            }

            //Panel not responding to profile reception
            if (returnval == null)
            {
                error = new Error();
                error.ErrorCode = ExceptionHandling.ErrorCode.SystemException;
                error.Data = new Exception("Panel not responding for set Date Time Command");
            }

            return returnval;
        }   
        /// <summary>
        /// Forwards cancellation to the connected device; without a device it does nothing.
        /// </summary>
        internal void CancelCurrentCommand()
        {
            if (null != mConnectedDevice)
                mConnectedDevice.CancelCurrentCommand();
        }
        #region IProgress<Dictionary<string, object>> Members

        /// <summary>
        /// Called by the connected device during sends, since each send passes this agent as its
        /// progress sink. Only the MESSAGE entry is used. clearingConfig wins over retryingCA, and
        /// when neither is set the device's own text is forwarded.
        /// </summary>
        public void Report(Dictionary<string, object> report)
        {
            object value;
            if ((report != null) && (report.TryGetValue(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.Constants.MESSAGE, out value)))
            {
                if (!clearingConfig)
                {
                    if (!retryingCA)
                        mRequestor.Report((value as string));
                    else
                        mRequestor.Report("Waiting for panel to repond...");
                }
                else
                    mRequestor.Report("Clearing configuration...");
            }
        }

        #endregion
    }
}
