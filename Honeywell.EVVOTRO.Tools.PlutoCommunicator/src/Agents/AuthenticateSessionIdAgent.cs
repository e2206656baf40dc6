using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{
    /// <summary>
    /// Agent that sends the verify session id command (the panel's nonce plus one, encrypted) and
    /// hands the framed reply packets, or the error, to the requestor.
    /// </summary>
    public class AuthenticateSessionIdAgent : IProgress<Dictionary<string, object>>
    {
        private IConnectedDevice mConnectedDevice;

        private IRequestor<object> mRequestor;

        private readonly int PROFILE_VERIFY_SESSIONID_REQ = 2004;

        internal AuthenticateSessionIdAgent(IRequestor<object> requestor, IConnectedDevice connectedDevice)
        {
            this.mRequestor = requestor;
            this.mConnectedDevice = connectedDevice;
        }

        /// <summary>
        /// Keeps only reply frames that start with 0xFA and end with 0xFD, as the other Pluto
        /// agents do.
        /// </summary>
        public void AuthenticateSessionIdProfile()
        {
            Error error;
            List<byte[]> sendPackets;
            try
            {
                sendPackets = new List<byte[]> { new USBPacket(new AuthenticateSessionId()).GetBytes() };
            }
            catch (Exception ex)
            {
                // A session id that fails its authentication tag is not answered.
                this.mRequestor.onFailure(this.PROFILE_VERIFY_SESSIONID_REQ, new Error() { Data = ex });
                return;
            }
            var response = mConnectedDevice.SendPackets(sendPackets, out error, this, 200, true, false);
            if (error != null || response.Count == 0)
            {
                this.mRequestor.onFailure(this.PROFILE_VERIFY_SESSIONID_REQ, error);
                return;
            }

            List<byte[]> FinalRxPacket = new List<byte[]>();
            foreach (byte[] item in response)
            {
                if (item.Length > 0 && item[0] == Constants.STARTBYTE_RESPONSE && item[item.Length - 1] == Constants.ENDBYTE)
                {
                    FinalRxPacket.Add(new USBPacket(item).GetBytes());
                }
            }
            this.mRequestor.onSuccess(this.PROFILE_VERIFY_SESSIONID_REQ, FinalRxPacket);
        }

        /// <summary>
        /// Cancel current command
        /// </summary>
        internal void CancelCurrentCommand()
        {
            if (this.mConnectedDevice != null)
            {
                this.mConnectedDevice.CancelCurrentCommand();
            }
        }

        public void Report(Dictionary<string, object> report)
        {
            object msgString;

            if (report != null && report.TryGetValue(Constants.MESSAGE, out msgString))
            {
                ((IProgress<object>)this.mRequestor).Report(msgString as string);
            }
        }
    }
}
