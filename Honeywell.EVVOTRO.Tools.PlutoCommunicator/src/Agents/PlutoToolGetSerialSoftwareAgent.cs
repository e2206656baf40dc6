using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{
    /// <summary>
    /// This is the agent class for reading the Pluto panel serial number and software version.
    /// It can also build the request packets for the tools.
    /// </summary>
    public class PlutoToolGetSerialSoftwareAgent : IProgress<Dictionary<string, object>>
    {
        #region Constructor

        public PlutoToolGetSerialSoftwareAgent()
        {

        }
        #endregion Constructor

        #region Variables and Properties
        /// <summary>
        /// whether to send all required commands at once.
        /// </summary>
        public bool SendAllCommandsAtOnce { get; set; } = true;

        private IConnectedDevice mConnectedDevice;

        private readonly int LICENSING_PROFILE_REQ = 2002;

        /// <summary>
        /// Requestor interface reference for handling request.
        /// </summary>
        private IRequestor<object> mRequestor;
        private int mCurrentCommand;
        private List<byte[]> responseData;
        private List<ICommand> reqCommandList = new List<ICommand>();
        #endregion

        /// <summary>
        /// Constructor of PlutoToolGetSerialSoftwareAgent.
        /// </summary>
        /// <param name="requestor">Requestor reference.</param>
        /// <param name="connectedDevice">The connected device.</param>
        internal PlutoToolGetSerialSoftwareAgent(IRequestor<object> requestor, IConnectedDevice connectedDevice)
        {
            mRequestor = requestor;
            mConnectedDevice = connectedDevice;
        }

        /// <summary>
        /// Reads the serial number and software version from the panel.
        /// </summary>
        public void GetSerialSoftwareVersionProfile()
        {
            // Clear first so that repeated calls don't send the previous commands again.
            reqCommandList.Clear();

            // The capabilities request is sent before the software request, and the responses keep
            // that order.
            initializeRequestPacket(new PanelCapabilities());
            initializeRequestPacket(new PlutoGetPanelSoftware());

            Error error;
            List<byte[]> response = SendPackets(out error);

            // An empty response counts as failure even when the error is null.
            if (response.Count == 0)
            {
                mRequestor.onFailure(LICENSING_PROFILE_REQ, error);
                return;
            }

            // A response that still carries an error is reported as failure, and the data is
            // dropped.
            if (error == null && response.Count > 0)
            {
                responseData = response;
                mRequestor.onSuccess(LICENSING_PROFILE_REQ, responseData);
            }
            else
            {
                mRequestor.onFailure(LICENSING_PROFILE_REQ, error);
            }
        }


        /// <summary>
        /// This only builds the same two request packets, capabilities and then software, for the
        /// caller to send. It needs no device or requestor, so it also works after the
        /// parameterless constructor.
        /// </summary>
        public List<byte[]> GetSerialSoftwareVersionProfileForTool()
        {
            reqCommandList.Clear();

            initializeRequestPacket(new PanelCapabilities());
            initializeRequestPacket(new PlutoGetPanelSoftware());
            List<byte[]> packetsBytesList= new List<byte[]>();
            foreach (ICommand command in reqCommandList)
            {
                USBPacket _struct = new USBPacket(command);
                packetsBytesList.Add(_struct.GetBytes());
            }

            return packetsBytesList;
        }


        internal void CancelCurrentCommand()
        {
            if (mConnectedDevice != null)
            {
                mConnectedDevice.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// Method to send the created packets.
        /// </summary>
        /// <param name="error">Any error if occured during packet transmission.</param>
        /// <param name="delay">Progress report interval.</param>
        /// <returns>Response for the sent datagram packets.</returns>
        private List<byte[]> SendPackets(out Error error, int delay = 200)
        {
            List<byte[]> dataList = new List<byte[]>();
            foreach (ICommand command in reqCommandList)
            {
                USBPacket _struct = new USBPacket(command);
                dataList.Add(_struct.GetBytes());
            }
            // With the parameterless constructor, mConnectedDevice is null, and this call would
            // throw.
            return mConnectedDevice.SendPackets(dataList, out error, this, delay, true, false);
        }
        private bool ValidateResponse(byte[] data)
        {
            bool structure_is_ok = false;
            // A valid reply carries the request code plus one in byte 3.
            if (data.Length > 3 && data[3] == mCurrentCommand + 1)
            {
                structure_is_ok = true;
            }
            return structure_is_ok;
        }

        private object ParseResponse(byte[] response)
        {
            object cfgData = null;
            // Only packets whose command byte equals 200 are accepted. Anything else, including a
            // packet of four bytes or fewer, gives null.
            if ((response.Length > 3) && (response[3] == 200))
            {
                cfgData = response;
            }
            return cfgData;
        }
        private void initializeRequestPacket(ICommand command)
        {
            reqCommandList.Add(command);
        }
        #region override methods
        /// <summary>
        /// Gets the progress report from the connected device and passes its message on to the requestor.
        /// </summary>
        /// <param name="report">The reported transmission progress.</param>
        public void Report(Dictionary<string, object> report)
        {
            if (report != null)
            {
                // The requestor must implement IProgress<object> or the cast throws. A message
                // that is not a string arrives as null.
                if (report.TryGetValue(Constants.MESSAGE, out object message))
                    ((IProgress<object>)mRequestor).Report(message as string);
            }
        }
        #endregion
    }
}
