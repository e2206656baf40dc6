/*
 * Command that supplies the bytes to send and its name.
 */
namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator {
    public interface ICommand {
        byte[] GetBytes();
        string GetName();
    }
}
