using System;
using System.Collections.Generic;
using Zenrerio.Hydra.ExceptionHandling;

namespace DeviceCommunicator.Communicator
{
    /*
     * The communications between the different device is driven by another base class
     * for each of them, this provides a base class for the implementors.
     * Ex: when we namely have a serial communication and a serial-over-blutooth communication
     * that are also sending same commands to the device.
     */
    public abstract class DeviceCommunicatorBase : IDeviceCommunicator
    {
        /// <summary>
        /// Maps an action name to an implementor type; a new instance is created for each lookup,
        /// so implementors hold no state between commands.
        /// </summary>
        private Dictionary<string, Type> commandImplementors;

        //Sends a command to the device
        public abstract void command<T>(CommunicationCommand<T> command);

        //Cancels an already sent command based on its id
        public abstract void CancelCommand(int commandId);   

        public DeviceCommunicatorBase()
        {
            commandImplementors = new Dictionary<string, Type>();
        }

        /*
         * The command implementors are event driven and the use events to communicate
         * with the device communicators.
         * A base class can register those implementors when the command is being sent
         * and passed to it.
         */
        public void RegisterCommandImplementor(string action, Type commandImplementorType)
        {
            // Registering an action again replaces the earlier type.
            if (commandImplementors.ContainsKey(action))
            {
                commandImplementors.Remove(action);
            }
            commandImplementors.Add(action, commandImplementorType);
        }

        public ICommandImplementor GetCommandImplementor(string action)
        {
            ICommandImplementor commandImplementor = null;
            Type commandImpType;
            bool isFound = commandImplementors.TryGetValue(action, out commandImpType);
            if (isFound)
            {
                // The type needs a public parameterless constructor; a type that does not
                // implement ICommandImplementor yields null through the as cast.
                commandImplementor = Activator.CreateInstance(commandImpType) as ICommandImplementor;
            }
            // Null when the action is unregistered or the type is not an implementor; callers must
            // check.
            return commandImplementor;
        }
    }

}
