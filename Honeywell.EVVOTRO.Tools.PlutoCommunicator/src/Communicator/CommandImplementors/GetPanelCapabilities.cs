/*
 * Sends one PanelCapabilities command, wrapped in a USBPacket, to the device named in the payload.
 * It then waits up to 2000 ms on the base-class monitor before returning the response and error.
 * SendPackets supplies both values. A pulse during the wait, such as one from CancelCommand, ends
 * the wait early, and a cancel replaces the error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.Commands;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors
{
    public class GetPanelCapabilities : CommandImplementorBase<object>
    {
        public static readonly string GET_PANEL_CAPABILITIES = "Pluto.Communicator.CommandImplementor.GET_PANEL_CAPABILITIES";
        List<byte[]> requestBytesList = new List<byte[]>();

        public override object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            mRequestor = new CommandRequestorBase<object>(this, progressListener);

            Object deviceObj = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObj);
            // A missing DEVICE entry, or one that is not an IConnectedDevice, leaves this null,
            // and the SendPackets call below then throws NullReferenceException.
            mConnectedDevice = deviceObj as IConnectedDevice;

           
            ICommand command = new PanelCapabilities();
            USBPacket usbPacket= new USBPacket(command);
            requestBytesList.Add(usbPacket.GetBytes());
            mResponse = mConnectedDevice.SendPackets(requestBytesList, out mError, progressListener, 100,true, false);


            Monitor.Enter(monitor);
            // Wait returns on a pulse or after 2000 ms; a pulse sent before the wait begins is not
            // remembered.
            Monitor.Wait(monitor, 2000);
            Monitor.Exit(monitor);


            error = mError;
            return mResponse;
        }

       
    }
}
