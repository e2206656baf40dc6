/*
 * A process-wide dispatcher that routes each CommunicationCommand to a named IDeviceCommunicator.
 * Communicators are registered directly or through Initialize, which can also set the default
 * name. The command method stamps a fresh request id, passes the command to the chosen or default
 * communicator, and reports an unknown name through the command's requestor instead of throwing.
 * cancelCommand resolves the communicator the same way but throws when the name is missing. The
 * map, the default name and the id counter are shared state of the single instance, and none of
 * them are locked.
 */
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator {
    public class DeviceCommunicator
    {
        public static readonly string COMMUNICATOR_USED = "DeviceCommunication.DeviceCommunicator.CommunicatorName";

        private static DeviceCommunicator _instance;
        private static readonly object synclock = new object();

        private Dictionary<string, IDeviceCommunicator> communicators;

        public bool IsLogging { get; set; }
        /// <summary>
        /// Used whenever a call passes no communicator name. Until SetDefaultCammunicator or
        /// Initialize changes it, commands go to the communicator registered under this string.
        /// </summary>
        private string mCommunicatorName = "ZenrerioSerialCommunicator";
        /// <summary>
        /// Starts at 1, so the first request id is 1. It grows by one on every command call,
        /// including calls whose communicator isn't found.
        /// </summary>
        private int mRequestId = 1;

        private DeviceCommunicator()
        {
            communicators = new Dictionary<string, IDeviceCommunicator>();
        }

        public static DeviceCommunicator DeviceCommInstance
        {
            get
            {
                if (_instance == null)
                {
                    lock (synclock)
                    {
                        if (_instance == null)
                        {
                            _instance = new DeviceCommunicator();
                        }
                    }
                }
                return _instance;
            }
        }

        public void RegisterCommunicator(string CommunicatorName, IDeviceCommunicator deviceCommunicator)
        {
            // Uses Add, so registering the same name twice throws ArgumentException. Initialize
            // replaces existing entries instead.
            communicators.Add(CommunicatorName, deviceCommunicator);
        }

        public void SetDefaultCammunicator(string communicatorName)
        {
            mCommunicatorName = communicatorName;
        }

        public void Initialize(Dictionary<string, object> properties)
        {
            foreach(KeyValuePair<string, object> kvp in properties)
            {
                // The COMMUNICATOR_USED key sets the default only when its value is a string. Any
                // other entry whose value is an IDeviceCommunicator registers or replaces that
                // communicator under its key. All other entries are ignored.
                if (kvp.Key.Equals(COMMUNICATOR_USED) && kvp.Value is string)
                {
                    mCommunicatorName = kvp.Value as string;
                }
                else if (kvp.Value is IDeviceCommunicator)
                {
                    communicators.Remove(kvp.Key);
                    communicators.Add(kvp.Key, (IDeviceCommunicator)kvp.Value);
                }
            }
        }

        public int command<T>(CommunicationCommand<T> command, string communicatorName = null)
        {
            // Post-increment: the command gets the current value and the counter moves on. For
            // example, a counter at 5 gives id 5 and leaves 6.
            int currentRequestId = mRequestId++;
            command.requestId = currentRequestId;
            IDeviceCommunicator deviceCommunicator = null;
            if(communicatorName == null)
            {
                communicatorName = mCommunicatorName;
            }
            if (communicators.TryGetValue(communicatorName, out deviceCommunicator))
            {

                deviceCommunicator.command(command);
            }
            else
            {
                // The failure goes out synchronously through requestor.onFailure with the same id
                // that is returned. So the callback runs before command returns.
                Error error = new Error();
                error.Data =  new Exception("Communicator " + communicatorName + " not found!");
                command.requestor.onFailure(currentRequestId, error);
            }

            return currentRequestId;
        }

        public void cancelCommand(int commandId, string communicatorName = null)
        {
            if(communicatorName == null)
            {
                communicatorName = mCommunicatorName;
            }
            IDeviceCommunicator deviceCommunicator = null;
            if (communicators.TryGetValue(communicatorName, out deviceCommunicator))
            {
                deviceCommunicator.CancelCommand(commandId);
                return;
            }

            // Unlike command, a missing communicator here raises an exception rather than a
            // failure callback.
            throw new ArgumentNullException("Communicator " + communicatorName + " not found!");
        }


    }
}
