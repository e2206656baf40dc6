/*
 * Sends one PanelSoftwareVersion command, wrapped in a USBPacket, to the device taken from the
 * payload. The response and error come from SendPackets. The thread then waits up to 2000 ms on
 * the base-class monitor, which CancelCommand can end early with a pulse. In that case the cancel
 * error replaces the one from SendPackets.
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
    public class GetPanelSoftwareVersion : CommandImplementorBase<object>
    {
        public static readonly string GET_PANEL_SOFTWARE_VERSION = "Pluto.Communicator.CommandImplementor.GET_PANEL_SOFTWARE_VERSION";
        List<byte[]> requestBytesList = new List<byte[]>();

        public override object executeCommand(IProgress<object> progressListener, Dictionary<string, object> payload, out Error error)
        {
            mRequestor = new CommandRequestorBase<object>(this, progressListener);

            Object deviceObj = null;
            payload.TryGetValue(PayloadBuilder.DEVICE, out deviceObj);
            // If the DEVICE entry is absent or is not an IConnectedDevice, this is null and the
            // SendPackets call below throws NullReferenceException.
            mConnectedDevice = deviceObj as IConnectedDevice;


            ICommand command = new PanelSoftwareVersion();
            USBPacket usbPacket = new USBPacket(command);
            requestBytesList.Add(usbPacket.GetBytes());
            mResponse = mConnectedDevice.SendPackets(requestBytesList, out mError, progressListener, 100,true, false);


            Monitor.Enter(monitor);
            // The call returns either when a pulse arrives or when 2000 ms have passed; a pulse
            // sent before this point is lost.
            Monitor.Wait(monitor, 2000);
            Monitor.Exit(monitor);

            error = mError;
            return mResponse;
        }

    }
}
