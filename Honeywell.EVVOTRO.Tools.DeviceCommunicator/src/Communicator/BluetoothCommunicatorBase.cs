/*
 * Asks the platform's native implementor, fetched through the Xamarin.Forms DependencyService, for
 * Bluetooth versions of four native commands: discover, connect, disconnect and pair. It registers
 * each one's runtime type under its command constant in the base class map. Only the type is kept,
 * and the base class builds a fresh instance on every lookup. A command whose lookup reports an
 * error is left unregistered.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator
{
    public abstract class BluetoothCommunicatorBase : DeviceCommunicatorBase
    {
        /// <summary>
        /// Protected, so a derived communicator must call it before GetCommandImplementor can
        /// resolve any of these four actions.
        /// </summary>
        protected void registerNativeCommandImplementors()
        {
            // Reused as the out parameter for all four lookups. Each call overwrites it, so each
            // check sees only its own lookup's result.
            Error error;
            ICommandImplementor discoverBluetoothDevicesCommandImplementor =
                DependencyService.Get<INativeCommandImplementor>().
                GetCommandImplementor(NativeCommandConstants.DISCOVER_DEVICES, out error,
                CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                RegisterCommandImplementor(NativeCommandConstants.DISCOVER_DEVICES,
                    discoverBluetoothDevicesCommandImplementor.GetType());
            }

            ICommandImplementor connectToBluetoothDeviceCommandImplementor =
                DependencyService.Get<INativeCommandImplementor>().
                GetCommandImplementor(NativeCommandConstants.CONNECT_TO_DEVICE, out error,
                CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                RegisterCommandImplementor(NativeCommandConstants.CONNECT_TO_DEVICE,
                    connectToBluetoothDeviceCommandImplementor.GetType());
            }

            ICommandImplementor disconnectToBluetoothDeviceCommandImplementor =
                DependencyService.Get<INativeCommandImplementor>().
                GetCommandImplementor(NativeCommandConstants.DISCONNECT_FROM_DEVICE, out error,
                CommunicationMedium.BLUETOOTH);
            if (error == null)
            {
                RegisterCommandImplementor(NativeCommandConstants.DISCONNECT_FROM_DEVICE,
                    disconnectToBluetoothDeviceCommandImplementor.GetType());
            }

            ICommandImplementor pairToBluetoothDeviceCommandImplementor =
                    DependencyService.Get<INativeCommandImplementor>().
                    GetCommandImplementor(NativeCommandConstants.PAIR_DEVICE, out error,
                    CommunicationMedium.BLUETOOTH);
			// Unlike the three earlier lookups, this one also skips registration when the
			// implementor comes back null with no error. In that case PAIR_DEVICE stays
			// unregistered and GetType is never reached.
			if (error == null && pairToBluetoothDeviceCommandImplementor != null)
            {
                RegisterCommandImplementor(NativeCommandConstants.PAIR_DEVICE,
                    pairToBluetoothDeviceCommandImplementor.GetType());
            }
        }
    }

}
