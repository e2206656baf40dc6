/*
 * Singleton registry of named IDeviceCommunicator instances that sends each command to the
 * communicator named by the caller, or to a default one. command stamps each CommunicationCommand
 * with a fresh request id before passing it on, so callers can match later callbacks and cancel by
 * that id. Communicators are added through RegisterCommunicator or Initialize, and the default
 * name can be changed with SetDefaultCammunicator or Initialize. Register the communicators before
 * sending commands, because a lookup miss fails the command.
 */
using System.Collections.Generic;
using DeviceCommunicator.Communicator;
using Zenrerio.Hydra.ExceptionHandling;

namespace DeviceCommunicator
{
    /*
     * Singleton class that is responsible for sending commands to any device.
     * The 'communicator' can vary based on what type of device we are communication with,
     * the command therefore can also receive the name of the communicator with which the command
     * needs to be executed.
     */
    public class DeviceCommunicator
    {
        /// <summary>
        /// In Initialize, an entry with this key and a string value replaces the default
        /// communicator name instead of registering a communicator.
        /// </summary>
        public static readonly string COMMUNICATOR_USED =
                "DeviceCommunication.DeviceCommunicator.CommunicatorName";

        private static readonly object synclock = new object();

        private static DeviceCommunicator _instance;

        private Dictionary<string, IDeviceCommunicator> communicators;

        /// <summary>
        /// Used whenever command or cancelCommand gets a null communicatorName.
        /// </summary>
        private string mCommunicatorName = "ZenrerioSerialCommunicator";

        public bool IsLogging { get; set; }

        /// <summary>
        /// Each command call increments this, so ids run 1, 2, 3 and so on and are never reset. The
        /// increment is not under the lock.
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
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating an
                // instance.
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
            // Dictionary.Add throws ArgumentException for a name that is already registered,
            // whereas Initialize replaces the existing entry.
            communicators.Add(CommunicatorName, deviceCommunicator);
        }

        public void SetDefaultCammunicator(string communicatorName)
        {
            mCommunicatorName = communicatorName;
        }

        public void Initialize(Dictionary<string, object> properties)
        {
            foreach (KeyValuePair<string, object> entry in properties)
            {
                // Entries that match neither branch are ignored. If COMMUNICATOR_USED holds a
                // value that is not a string, the entry is still tested as a communicator.
                if (entry.Key.Equals(COMMUNICATOR_USED) && entry.Value is string)
                {
                    mCommunicatorName = entry.Value as string;
                }
                else if (entry.Value is IDeviceCommunicator)
                {
                    // Removing first lets the Add overwrite an existing name instead of throwing.
                    // Remove on an absent key just returns false.
                    communicators.Remove(entry.Key);
                    communicators.Add(entry.Key, entry.Value as IDeviceCommunicator);
                }
            }
        }

        /*
         * Sends a command to the device
         */
        public int command<T>(CommunicationCommand<T> command, string communicatorName = null)
        {
            // The id is taken before the lookup, so a failed lookup still uses up an id and that
            // id goes to onFailure.
            int cmdId = mRequestId++;
            command.requestId = cmdId;
            IDeviceCommunicator deviceCom = null;
            if (communicatorName == null)
            {
                communicatorName = mCommunicatorName;
            }

            bool isFound = communicators.TryGetValue(communicatorName, out deviceCom);
            if (isFound)
            {
                deviceCom.command<T>(command);
            }
            else
            {
                Error error = new Error();
                error.Data = new System.Exception("Communicator " + communicatorName + " not found!");
                // A missing communicator is reported to the requestor right away on the calling
                // thread rather than thrown, and the id is still returned.
                command.requestor.onFailure(cmdId, error);
            }

            return cmdId;
        }

        /*
         * Cancels a sent command based on its id
         */
        public void cancelCommand(int commandId, string communicatorName = null)
        {
            if (communicatorName == null)
            {
                communicatorName = mCommunicatorName;
            }
            IDeviceCommunicator deviceCom = null;
            bool isFound = communicators.TryGetValue(communicatorName, out deviceCom);
            if (isFound)
            {
                deviceCom.CancelCommand(commandId);
            }
            else
            {
                // Unlike command, cancelCommand throws on an unknown communicator instead of
                // calling back.
                throw new System.Exception("Communicator " + communicatorName + " not found!");
            } 
        }
    }
}
