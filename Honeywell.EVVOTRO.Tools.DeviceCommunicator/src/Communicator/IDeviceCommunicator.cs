using System;
namespace  Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator {
	/// <summary>
	/// Dispatches commands to the implementor types registered by action name.
	/// </summary>
	public interface IDeviceCommunicator
	{
		/**
         * executes the command
         *
         * @param command command to be excuted
         */
		void command<T>(CommunicationCommand<T> command);
        /**
         * This should be used to cancel the command
         *
         * @param commandId - command id
         */
        void CancelCommand(int commandId);
        /**
         * This should be used to register the command subscribers
         *
         * @param action              The command name
         * @param commandImplementorType The command implementor class
         */
        void RegisterCommandImplementor(string action, Type commandImplementorType);
        /**
         * gets the command implementor
         *
         * @param action the command name
         * @return the command implementor
         */
        ICommandImplementor GetCommandImplementor(string action);
	}
}
