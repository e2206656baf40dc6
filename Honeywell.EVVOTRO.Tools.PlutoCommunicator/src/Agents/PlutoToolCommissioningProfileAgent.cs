/*
 * Builds the raw byte packets for tool-side commissioning actions and returns them to the caller
 * instead of sending them. A constructor reads a payload dictionary for the panel model, connected
 * device, profile action and request data. executeActionForTools then picks one builder from the
 * stored action. The builders share requestBytesList and clear it before filling it. The list a
 * call returns is therefore the agent's own field, and the next call empties and refills it.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model.CommandModels;
using System.IO;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using System.Linq;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{
    /// <summary>
    /// This is the class for building the request packets of the tools commissioning actions.
    /// </summary>
    public class PlutoToolCommissioningProfileAgent : CommonCommissioningProfileAgent, IProgress<Dictionary<string, object>>
    {
        /// <summary>
        /// Profile Action name
        /// </summary>
        private ProfileAction mProfileAction;
        /// <summary>
        /// Comes from the payload and may be null; the shown code uses it only to cancel a running
        /// command, because this agent hands packets back rather than transmitting them.
        /// </summary>
        private IConnectedDevice mConnectedDevice;
        /// <summary>
        /// Requestor interface reference for handling request.
        /// </summary>
        private IRequestor<object> mRequestor;
        /// <summary>
        /// Set only when the action is SET_DATETIME; it stays default(DateTime) for every other
        /// action.
        /// </summary>
        private DateTime dateTime;
        private bool retryingCA;
        private bool clearingConfig;
        private const int COMMAND_POSITION = 3;
        private const int DEV_ADDRESS_POSITION = 5;
        private const int LOOP_NUMBER_POSITION = 4;
        private const int NUMBER_OF_DEVICE_ADDRESSES = 199;
        private const int NUMBER_OF_ZONES = 160;
        private const int NUMBER_OF_PATTERNS = 40;
        private const int INPUT_POINT_DETAIL_PACKET_LENGTH = 18;
        private const int PRECONFIG_INPUTDEVICE = 49;
        private const int PRECONFIG_OUTPUTDEVICE = 149;
        private const int UNUSED_DEVICE_ADDRESS = 100;
        private const int MODULE_STARTADDRESS = 101;
        private const int PRECONFIG_OUTPUTDEVICEMAX = 199;
        private int panelid;
        /// <summary>
        /// Holds the commands for the date-time path; SetDateTimeForTools clears it before adding,
        /// so earlier commands are not wrapped again.
        /// </summary>
        private List<ICommand> reqCommandList = new List<ICommand>();
        /// <summary>
        /// Shared output buffer returned by every builder; callers that keep a result must copy it
        /// before the next executeActionForTools call.
        /// </summary>
        private List<byte[]> requestBytesList = new List<byte[]>();
        private PanelModel pnl = new PanelModel();
        #region Public Methods
        /// <summary>
        /// Default constructor
        /// </summary>
        public PlutoToolCommissioningProfileAgent() : base()
        {

        }

        /// <summary>
        /// Constructor with the payload details.
        /// </summary>
        /// <param name="requestor">Requestor interface reference for handling request.</param>
        /// <param name="payload">Payload details to perform Non_specific commands.</param>
        public PlutoToolCommissioningProfileAgent(IRequestor<object> requestor, Dictionary<string, object> payload) : base()
        {
            mRequestor = requestor;

            object modeldata = null;
            payload.TryGetValue(PlutoCommissioningProfile.PANEL_MODEL, out modeldata);
            // If the key is missing or holds another type, this yields null and replaces the
            // default PanelModel from the field initializer.
            pnl = modeldata as PanelModel;

            object devdata = null;

            payload.TryGetValue(PayloadBuilder.DEVICE, out devdata);
            mConnectedDevice = devdata as IConnectedDevice;

            object profileAction = null;
            payload.TryGetValue(PlutoCommissioningProfile.PROFILE_ACTION, out profileAction);
            // When no valid ProfileAction is supplied, mProfileAction keeps its default enum
            // value, and executeActionForTools falls through to whatever case that value matches.
            if (profileAction != null && profileAction is ProfileAction)
            {
                mProfileAction = (ProfileAction)profileAction;
            }

            object data = null;
            payload.TryGetValue(PayloadBuilder.REQUEST_DATA, out data);
            // The same REQUEST_DATA entry is read as a panel id here and, further down, as a
            // DateTime, so only one of the two can be set from one payload.
            if (data != null && data is Int32)
            {
                panelid = Convert.ToInt32(data);
            }

            switch (mProfileAction)
            {
                case ProfileAction.SET_DATETIME:
                    // A SET_DATETIME payload whose request data is not a DateTime leaves the
                    // default value, which SetDateTimeForTools then encodes as is.
                    dateTime = default(DateTime);
                    if (data != null && data is DateTime)
                    {
                        dateTime = (DateTime)data;
                    }
                    break;

                default: break;


            }

        }

        /// <summary>
        /// Constructor with the payload details for Tools.
        /// </summary>
        /// <param name="payload">Payload details to perform Non_specific commands.</param>
        public PlutoToolCommissioningProfileAgent(Dictionary<string, object> payload) : base()
        {
            object modeldata = null;
            payload.TryGetValue(PlutoCommissioningProfile.PANEL_MODEL, out modeldata);
            pnl = modeldata as PanelModel;

            object devdata = null;

            payload.TryGetValue(PayloadBuilder.DEVICE, out devdata);
            mConnectedDevice = devdata as IConnectedDevice;

            object profileAction = null;
            payload.TryGetValue(PlutoCommissioningProfile.PROFILE_ACTION, out profileAction);
            if (profileAction != null && profileAction is ProfileAction)
            {
                mProfileAction = (ProfileAction)profileAction;
            }

            object data = null;
            payload.TryGetValue(PayloadBuilder.REQUEST_DATA, out data);
            if (data != null && data is Int32)
            {
                panelid = Convert.ToInt32(data);
            }
            else if (data != null && data is PanelModel)
            {
                pnl = data as PanelModel;
            }

            switch (mProfileAction)
            {
                case ProfileAction.SET_DATETIME:
                    dateTime = default(DateTime);
                    if (data != null && data is DateTime)
                    {
                        dateTime = (DateTime)data;
                    }
                    break;

                default: break;
            }
        }


        /// <summary>
        /// Builds the request packets for the profile action received.
        /// </summary>
        public List<byte[]> executeActionForTools()
        {

            // Stays null for PLATFORM_DATE_TIME_WRITE and for any action without a case, so
            // callers must check for null before using the result.
            List<byte[]> packetsBytesList = null;

            switch (mProfileAction)
            {

                case ProfileAction.SET_DATETIME:
                    packetsBytesList = SetDateTimeForTools(dateTime);
                    break;

                case ProfileAction.GET_EVENT_DETAILS:
                    packetsBytesList = GetToolsEventsFromPanel();
                    break;

                case ProfileAction.SEND_INITIATE_CONFIG:
                    packetsBytesList = CheckPanelIntiatetTransferFromTools(pnl);
                    break;

                case ProfileAction.SEND_CONFIG:
                    packetsBytesList = SendCommissioningProfileFromTool(pnl);
                    break;

                case ProfileAction.RECEIVE_CONFIG:
                    packetsBytesList = ReceiveCommissioningProfileForTool();
                    break;

                case ProfileAction.PLATFORM_DATE_TIME_WRITE:
                    break;

                default: break;
            }
            return packetsBytesList;
        }

        private List<Byte[]> CheckPanelIntiatetTransferFromTools(PanelModel pnlmdl)
        {
            requestBytesList.Clear();

            gConfigFile gConfigStruct = new gConfigFile(1);
            // Zips the panel data as entry "Send.conf" and takes the zip's length as a 4-byte int;
            // on a little-endian machine Reverse puts it into big-endian order.
            byte[] configid_bytes = BitConverter.GetBytes(CommUtil.CreateToMemoryStream(new MemoryStream(FillCommStructWithPanelData(pnlmdl)), "Send.conf").Length);
            Array.Reverse(configid_bytes);
            // Only the length bytes are escaped here. For example, a length of 0x12F4 becomes 00
            // 00 12 F4 after the reverse, and then 00 00 12 F0 04 once F4 is split by
            // ScanAndSplitPacketControlBytes.
            USBPacket _packet = new USBPacket(new PlutoGetPanelInitateTransfer(0, CommUtil.ScanAndSplitPacketControlBytes(configid_bytes)));
            requestBytesList.Add(_packet.GetBytes());

            return requestBytesList;
        }
        private List<Byte[]> SendCommissioningProfileFromTool(PanelModel pnlmdl)
        {
            requestBytesList.Clear();
            // Zips the panel data the same way as the initiate step, so the length announced there
            // matches this zip before it is escaped. The escaped bytes are added raw, without a
            // USBPacket wrapper.
            byte[] data = CommUtil.ScanAndSplitPacketControlBytes(CommUtil.CreateToMemoryStream(new MemoryStream(FillCommStructWithPanelData(pnlmdl)), "Send.conf"));
            requestBytesList.Add(data);

            // The end-transfer packet must follow the data so that the whole list is sent in that
            // order.
            USBPacket _packetend = new USBPacket(new PlutoEndTransferCommand());
            requestBytesList.Add(_packetend.GetBytes());
            return requestBytesList;
        }

        private void initializeRequestPacket(ICommand command)
        {
            reqCommandList.Add(command);
        }

        private List<Byte[]> ReceiveCommissioningProfileForTool()
        {
            requestBytesList.Clear();

            // A single config request; the reply is not read here, so the caller handles the
            // response.
            USBPacket _packet = new USBPacket(new PlutoGetPanelConfig());
            requestBytesList.Add(_packet.GetBytes());

            return requestBytesList;
        }

        private List<Byte[]> GetToolsEventsFromPanel()
        {
            requestBytesList.Clear();
            USBPacket _packet = new USBPacket(new PlutoGetEventsFromPanel());
            requestBytesList.Add(_packet.GetBytes());
            return requestBytesList;
        }

        /// <summary>
        /// Wraps the date in a PlutoCurrentDateTime model before building the command, then turns
        /// the command list into framed packets.
        /// </summary>
        private List<Byte[]> SetDateTimeForTools(DateTime datetime)
        {
            reqCommandList.Clear();
            PlutoCurrentDateTime _plutoCurrentDatetimeModeel = new PlutoCurrentDateTime(datetime);
            initializeRequestPacket(new PlutoSetCurrentDateTime(_plutoCurrentDatetimeModeel));
            return SendPacketsListForTools();
        }
        private List<byte[]> SendPacketsListForTools()
        {
            // Each command becomes one USBPacket, kept in command order, so the result has exactly
            // as many entries as reqCommandList.
            requestBytesList.Clear();
            foreach (ICommand command in reqCommandList)
            {
                USBPacket _struct = new USBPacket(command);
                requestBytesList.Add(_struct.GetBytes());
            }
            return requestBytesList;
        }

        private IEnumerable<byte[]> ArraySplit(byte[] bArray, int intBufforLengt)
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

            int intBufforLeftoverS = (bArrayLenght - (i * intBufforLengt));
            if (intBufforLeftoverS > 0)
            {
                // here we treat the leftovers ..
                bReturn = new byte[intBufforLeftoverS];

                Array.Copy(bArray, i * intBufforLengt, bReturn, 0, intBufforLeftoverS);

                yield return bReturn;
            }
        }

        /// <summary>
        /// Cancels the current command to perform an immediate exit.
        /// </summary>
        internal void CancelCurrentCommand()
        {
            // This does nothing when the payload held no IConnectedDevice, for example when it
            // came from the default constructor.
            if (mConnectedDevice != null)
            {
                mConnectedDevice.CancelCurrentCommand();
            }
        }


        /// <summary>
        /// Handling the report from the message exchanger.
        /// </summary>
        /// <param name="value">The progress report state.</param>
        public void Report(Dictionary<string, object> value)
        {
        }

        #endregion Public Methods
    }
}
