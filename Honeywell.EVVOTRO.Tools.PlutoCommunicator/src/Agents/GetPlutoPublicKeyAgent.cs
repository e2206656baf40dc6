/*
 * Requests a panel public key from the connected device and hands the result to a requestor.
 * GetPlutoPublicKeyProfile clears the queue, queues one PanelPublicKey command and calls
 * SendPackets. SendPackets frames each queued command as a USBPacket and sends all frames in one
 * device call, with this agent as the progress sink. Returned frames are filtered and re-framed
 * for onSuccess, while an empty result or an error goes to onFailure. Device progress reaches
 * Report, which relays only the message text.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;

using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Agents
{
    public class GetPlutoPublicKeyAgent : IProgress<Dictionary<string, object>>
    {
        #region Fields

        private IConnectedDevice mConnectedDevice;

        private IRequestor<object> mRequestor;

        private int mCurrentCommand;

        /// <summary>
        /// Queue for the next send; it is cleared on each request so earlier commands are never
        /// sent again.
        /// </summary>
        List<ICommand> reqCommandList = new List<ICommand>();


        /// <summary>
        /// Request id given to both onSuccess and onFailure.
        /// </summary>
        private readonly int PROFILE_PUBKEY_REQ = 2004;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether send all commands at once
        /// </summary>
        public bool SendAllCommandsAtOnce { get; set; } = true;


        List<byte[]> responseData;
        #endregion

        #region Constructor

        internal GetPlutoPublicKeyAgent(IRequestor<object> requestor, IConnectedDevice connectedDevice)
        {
            this.mRequestor = requestor;
            this.mConnectedDevice = connectedDevice;
        }

        #endregion

        #region Methods

        public void GetPlutoPublicKeyProfile()
        {
            this.reqCommandList.Clear();

            initializeRequestPacket(new PanelPublicKey());

            List<byte[]> sendPackets;
            Error error;
            // The result holds what the device handed back, not the frames that were sent.
            sendPackets = this.SendPackets(out error);
            // An empty result counts as failure even if error is null, so onFailure may receive a
            // null error.
            if (sendPackets.Count == 0)
            {
                this.mRequestor.onFailure(this.PROFILE_PUBKEY_REQ, error);
            }
            else
            {
                if (error == null && sendPackets.Count > 0)
                {
                    List<byte[]> FinalRxPacket = new List<byte[]>();
                    USBPacket usbResPacket = new USBPacket();
                    try
                    {
                        foreach (byte[] item in sendPackets)
                        {
                            
                            // Keeps only complete response frames: non-empty, with
                            // STARTBYTE_RESPONSE first and ENDBYTE last. Other frames are dropped,
                            // so a success can carry an empty list.
                            if (item.Length > 0 && item[0] == Constants.STARTBYTE_RESPONSE && item[item.Length - 1] == Constants.ENDBYTE)
                            {
                                usbResPacket = new USBPacket(item);
                                FinalRxPacket.Add(usbResPacket.GetBytes());

                               
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Panel Public Key -Rx Buffer Error" + ex.Message);
                        // If re-framing throws, the raw device output is delivered instead, so
                        // onSuccess still runs.
                        FinalRxPacket = sendPackets;
                    }

                    this.mRequestor.onSuccess(this.PROFILE_PUBKEY_REQ, FinalRxPacket);
                }
                else
                {
                    // Data came back but an error was set; the data is discarded.
                    this.mRequestor.onFailure(this.PROFILE_PUBKEY_REQ, error);
                }
                
                
            }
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


        List<byte[]> SendPackets(out Error error, int delay = 200)
        {
            List<byte[]> sendPackets = new List<byte[]>();

            foreach (ICommand item in reqCommandList)
            {
                USBPacket pkt = new USBPacket(item);
                sendPackets.Add(pkt.GetBytes());
            }
            // Passing this as the progress sink routes device messages into Report.
            return (List<byte[]>)mConnectedDevice.SendPackets(sendPackets, out error, (IProgress<Dictionary<string, object>>)this, delay, true, false);
        }



        #region Test Methods

        private bool ValidateResponse(byte[] data)
        {
            bool isValid = false;

            // Valid only with at least four bytes and byte 3 equal to mCurrentCommand + 1.
            if (data.Length > 3 && data[3] == this.mCurrentCommand + 1)
            {
                isValid = true;
            }

            return isValid;
        }

        private object ParseResponse(byte[] response)
        {
            object parseResult = null;

            if (response.Length > 3)
            {
                // Returns the whole buffer when byte 3 is 0x92, else null; buffers of three bytes
                // or fewer also give null.
                if (response[3] == 0x92)
                {
                    parseResult = response;
                }
            }

            return parseResult;
        }



        /// <summary>
        /// Initialize request packets
        /// </summary>
        /// <param name="command">Command object to be sent</param>
        private void initializeRequestPacket(ICommand command)
        {
            this.reqCommandList.Add(command);
        }


        #endregion

        #endregion
        /// <summary>
        /// Forwards only the MESSAGE entry; a null report or a missing key is ignored. A non-string
        /// value arrives as null through the as cast, and the cast to IProgress&lt;object&gt;
        /// throws InvalidCastException if the requestor does not implement it.
        /// </summary>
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
