/*
 * Builds five commands into request frames and sends them to the connected device in one batch. It
 * then answers the requestor through onFailure or onSuccess under request id 2002. Device progress
 * messages pass through Report to the requestor, which therefore also has to be an
 * IProgress<object>.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using BraneRen.Communicator.Command;

namespace BraneRen.Communicator
{
    /// <summary>
    /// Reads what the serial number job needs from a Hydra panel in one batch: initiate transfer
    /// with the level 3 code, licence settings (serial number), capabilities (loop protocol),
    /// software (protocol version) and end transfer. The reply frames go to the requestor.
    /// </summary>
    class LicensingAgent : IProgress<Dictionary<string, object>>
    {
        private readonly int GET_SERIAL_NUMBER_REQ = 2002;
        private IRequestor<object> mRequestor;
        private IConnectedDevice mConnectedDevice;

        public LicensingAgent(IRequestor<object> requestor, IConnectedDevice connectedDevice)
        {
            mRequestor = requestor;
            mConnectedDevice = connectedDevice;
        }

        public void GetSerialNumberProfile(int level3AccessCode)
        {
            var requestBytesList = new List<byte[]>();
            // Sent in this order, the three reads sit between opening the transfer with the access
            // code and ending it.
            foreach (ICommand command in new ICommand[] { new GetPanelInitateTransfer(level3AccessCode), new GetLicenseSetting(), new GetPanelCapabilities(), new GetPanelSoftware(), new EndTransferCommand() })
            {
                requestBytesList.Add(new USBPacket(command).GetBytes());
            }
            Error error;
            var responses = mConnectedDevice.SendPackets(requestBytesList, out error, this, 100);
            // An empty reply list counts as failure; when the device gave no error, a NoResponse
            // error is made for it.
            if (error != null || responses.Count == 0)
            {
                mRequestor.onFailure(GET_SERIAL_NUMBER_REQ, error ?? new Error { Data = new Exception("Panel not responding"), ErrorCode = ErrorCode.NoResponse });
                return;
            }
            var frames = new List<byte[]>();
            foreach (byte[] response in responses)
            {
                // Only frames with the response start byte and end byte are kept and un-escaped;
                // if none pass, onSuccess still runs, with an empty list.
                if (response.Length > 0 && response[0] == Constants.STARTBYTE_RESPONSE && response[response.Length - 1] == Constants.ENDBYTE)
                {
                    frames.Add(new USBPacket(response).GetBytes());
                }
            }
            mRequestor.onSuccess(GET_SERIAL_NUMBER_REQ, frames);
        }

        /// <summary>
        /// Does nothing when the constructor was given no device.
        /// </summary>
        internal void CancelCurrentCommand()
        {
            if (mConnectedDevice != null)
            {
                mConnectedDevice.CancelCurrentCommand();
            }
        }

        public void Report(Dictionary<string, object> report)
        {
            object message;
            // A message that is not a string reaches the requestor as null.
            if (report != null && report.TryGetValue(Constants.MESSAGE, out message))
            {
                ((IProgress<object>)mRequestor).Report(message as string);
            }
        }
    }
}
