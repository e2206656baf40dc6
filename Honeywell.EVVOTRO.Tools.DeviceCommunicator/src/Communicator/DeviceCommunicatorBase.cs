/*
 * Keeps a per-instance map from action name to implementor type and builds a new instance of that
 * type on each lookup. The actual sending and cancelling of commands is left to subclasses.
 */
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator
{
    public abstract class DeviceCommunicatorBase : IDeviceCommunicator
    {
        private Dictionary<string, Type> commandImplementors;

        public DeviceCommunicatorBase()
        {
            commandImplementors = new Dictionary<string, Type>();
        }

        /// <summary>
        /// Replaces any existing entry, so the last registration for an action wins.
        /// </summary>
        public void RegisterCommandImplementor(string action, Type commandImplementorType)
        {
            if (commandImplementors.ContainsKey(action))
            {
                commandImplementors.Remove(action);
            }
            commandImplementors.Add(action, commandImplementorType);
        }

        public ICommandImplementor GetCommandImplementor(string action)
        {
            ICommandImplementor commandImplementor = null;
            Type implementorType;
            if (commandImplementors.TryGetValue(action, out implementorType))
            {
                // Activator needs a public parameterless constructor on the type. A type that
                // isn't an ICommandImplementor gives null through the as cast, and an unregistered
                // action also returns null.
                commandImplementor = Activator.CreateInstance(implementorType) as ICommandImplementor;
            }
            return commandImplementor;
        }

        public abstract void command<T>(CommunicationCommand<T> command);

        public abstract void CancelCommand(int commandId);
       
    }

}
