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
    /// </summary>
    public class PlutoGetSerialSoftwareAgent : IProgress<Dictionary<string, object>>
    {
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
        /// Constructor of PlutoGetSerialSoftwareAgent.
        /// </summary>
        /// <param name="requestor">Requestor reference.</param>
        /// <param name="connectedDevice">The connected device.</param>
        internal PlutoGetSerialSoftwareAgent(IRequestor<object> requestor, IConnectedDevice connectedDevice)
        {
            mRequestor = requestor;
            mConnectedDevice = connectedDevice;
        }

        /// <summary>
        /// Reads the serial number and software version from the panel.
        /// </summary>
        public void GetSerialSoftwareVersionProfile()
        {
            // Clear the list first so that repeated calls don't send the previous commands again.
            // The list is an instance field and it grows with each call.
            reqCommandList.Clear();

            // The order matters here: the capabilities request goes out before the software
            // request, so the responses come back in that same order.
            initializeRequestPacket(new PanelCapabilities());
            initializeRequestPacket(new PlutoGetPanelSoftware());

            Error error;
            List<byte[]> response = SendPackets(out error);

            // An empty response means the request failed even when no error was set, so the
            // requestor can get a null error here.
            if (response.Count == 0)
            {
                mRequestor.onFailure(LICENSING_PROFILE_REQ, error);
                return;
            }

            // A non-empty response that still carries an error goes to onFailure, and the partial
            // data is not passed on.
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
            // This hands this agent to the device as its progress sink, so Report gets called
            // during transmission. The meaning of the trailing flags belongs to IConnectedDevice.
            return mConnectedDevice.SendPackets(dataList, out error, this, delay, true, false);
        }
        private bool ValidateResponse(byte[] data)
        {
            bool structure_is_ok = false;
            // Byte 3 holds the command code. A valid reply carries the request code plus one, and
            // the length check keeps short packets from throwing.
            if (data.Length > 3 && data[3] == mCurrentCommand + 1)
            {
                structure_is_ok = true;
            }
            return structure_is_ok;
        }

        private object ParseResponse(byte[] response)
        {
            object cfgData = null;
            // Only packets whose command byte equals 200 are returned as data. For any other
            // packet, and for any packet of four bytes or fewer, the result is null.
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
                // The cast assumes the requestor also implements IProgress<object>. If it does
                // not, this throws InvalidCastException. A message that is not a string is
                // forwarded as null.
                if (report.TryGetValue(Constants.MESSAGE, out object message))
                    ((IProgress<object>)mRequestor).Report(message as string);
            }
        }
        #endregion
    }
}
