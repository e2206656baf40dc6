using System.Collections.Generic;
using DeviceCommunicator.Communicator;
using Zenrerio.Hydra.ExceptionHandling;

namespace DeviceCommunicator.Communicator
{
    /*
     * An structure or better said, contract that every device model has to resect
     * in order to be able to send a command to it.
     * A device can be a serial communication module as well as a Bluetooth module or/and
     * the mobile device that we are using to communicate with the panel(depending where the communication
     * is being initialized). 
     */
    public interface IConnectedDevice
    {
        //Connects to the device
        bool Connect(out Error error);

        //Sends only one packet to the divce
        byte[] SendPacket(byte[] packet, out Error error);

        /*
         * Sends a batch of packets to the device, until one packet fails to send, or no packets left
         * to send.
         */
        List<byte[]> SendPackets(List<byte[]> packets, out Error error,
                                 System.IProgress<Dictionary<string, object>> progress, int delay = 0);

        //Disconnets(released) from the device
        bool Disconnect(out Error error);

        //Cancel a command that was being sent, still in process
        void CancelCurrentCommand();

        //Device name
        string Name { get; }

        //Device address (Bluetooth - if bluetooth device)
        string Address { get; }

        //Device status
        string Status { get; }

        //The number of times to retry sending a packet to the device
        int RetryCount { get; set; }

        //The numm of mill-second for the timeout of waiting for a confirmation or response from the device.
        int TimeoutMilliSeconds { get; set; }
    }
    
}
