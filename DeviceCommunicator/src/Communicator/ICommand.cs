/*
 * Contract for a named command that can supply its own bytes.
 */
namespace DeviceCommunicator.Communicator
{
    public interface ICommand
    {
        byte[] GetBytes();
        string GetName();
    } 
}
