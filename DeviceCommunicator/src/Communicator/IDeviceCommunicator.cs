namespace DeviceCommunicator.Communicator
{
    /*
     * The structure or better said contrect that a communicator(who is sending a command to the device)
     * has to respect in order to be able to send a command.
     * THe communicator can be a serial communicator, or a bluetooth communicaotr and in general any
     * implementor of this interface.
     */
    public interface IDeviceCommunicator
    {
        //Sends a command to the device
        void command<T>(CommunicationCommand<T> command);

        //Cancels an already sent command based on its id
        void CancelCommand(int commandId);
      
        /*
         * This creates an abstraction for the device itself in order to be able to use the communicator,
         * no matter what type of communication medium is being used.
         */
        void RegisterCommandImplementor(string action, System.Type commandImplementorType);
        /// <summary>
        /// Returns an implementor for the action, or null when none is registered.
        /// </summary>
        ICommandImplementor GetCommandImplementor(string action);
    }
}
