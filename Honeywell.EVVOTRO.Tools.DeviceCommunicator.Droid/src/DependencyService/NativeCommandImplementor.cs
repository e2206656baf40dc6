/*
 * Maps a command string plus a communication medium to a new command handler object. The outer
 * switch picks the command by comparing it with four NativeCommandConstants values. Each matched
 * command then reads the medium from the first extra parameter. Only the Bluetooth medium yields a
 * handler. Every other medium, a missing medium and an unknown command give a null result with an
 * Error set through the out parameter, so callers must check the returned handler or the error
 * rather than expect an exception.
 */
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.Communicator.Bluetooth.CommandImplementor;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator.Droid.DependencyService
{
    public class NativeCommandImplementor : INativeCommandImplementor
    {
        /// <summary>
        /// Returns a fresh handler instance on each successful call and leaves error null; on any
        /// failure it returns null and error holds a non-null Error. Only additionalParameters[0]
        /// is examined, and any further extra parameters are ignored here.
        /// </summary>
        public ICommandImplementor GetCommandImplementor(string command, out Error error, params object[] additionalParameters)
        {
            // Cleared first so the success paths, which return straight out of a case, hand back a
            // null error.
            error = null;
            // A null command matches none of the string type patterns below, since type patterns
            // never match null, so it falls to the default branch.
            switch (command)
            {
                #region DISCOVERY
                // The bound variable n is unused; the match rests entirely on the guard comparing
                // the constant with command, and the first case whose guard holds is taken.
                case string n when (NativeCommandConstants.DISCOVER_DEVICES.Equals(command)):
                    {
                        // The length check comes first so an empty parameter list stops before
                        // indexing; the type test accepts only a value whose runtime type is
                        // CommunicationMedium, so anything else, including null, takes the
                        // INVALID_VALUE branch.
                        if ((additionalParameters.Length > 0) && (additionalParameters[0] is CommunicationMedium))
                        {
                            // The cast cannot fail here because the type was tested on the line
                            // above.
                            CommunicationMedium communicationMedium = (CommunicationMedium)additionalParameters[0];
                            switch (communicationMedium)
                            {
                                case CommunicationMedium.BLUETOOTH:
                                    // Returning here skips the break and the final return null, so
                                    // error keeps the null set at the top.
                                    return new Communicator.Bluetooth.CommandImplementor.DiscoverBluetoothDevices();
                                case CommunicationMedium.WiFi:
                                    // Each non-Bluetooth medium builds the same NOT_SUPPORTED
                                    // error whose message embeds the medium's enum name from
                                    // ToString, then breaks out to the final return null.
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.USB_OTG:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.CELLULAR:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.FILE:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                default:
                                    // The default branch also catches values cast to
                                    // CommunicationMedium that have no named member, whose
                                    // ToString gives the number instead of a name.
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;

                            }
                        }
                        else
                        {
                            // INVALID_VALUE, unlike NOT_SUPPORTED, tells the caller the medium was
                            // absent or of the wrong type rather than unsupported.
                            error = new Error { ErrorCode = ErrorCode.INVALID_VALUE, Data = new Exception("CommunicationMedium is a required field!") };
                        }

                    }
                    // Leaves the outer switch so control reaches the final return null with error
                    // already set.
                    break;
                #endregion
                #region CONNECT
                // Connection follows the same medium checks and error shapes as discovery; only
                // the Bluetooth handler type differs.
                case string n when (NativeCommandConstants.CONNECT_TO_DEVICE.Equals(command)):
                    {
                        if ((additionalParameters.Length > 0) && (additionalParameters[0] is CommunicationMedium))
                        {
                            CommunicationMedium communicationMedium = (CommunicationMedium)additionalParameters[0];
                            switch (communicationMedium)
                            {
                                case CommunicationMedium.BLUETOOTH:
                                    // Fully qualified to the shared
                                    // Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth.CommandImplementor
                                    // namespace, not the Droid project's Communicator namespace
                                    // used by discovery and pairing.
                                    return new Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth.CommandImplementor.ConnectDevice();
                                case CommunicationMedium.WiFi:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.USB_OTG:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.CELLULAR:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.FILE:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                default:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;

                            }
                        }
                        else
                        {
                            error = new Error { ErrorCode = ErrorCode.INVALID_VALUE, Data = new Exception("CommunicationMedium is a required field!") };
                        }
                    }
                    break;

                #endregion
                #region DISCONNECT
                // Disconnection repeats the same medium validation, returning a handler only for
                // Bluetooth.
                case string n when (NativeCommandConstants.DISCONNECT_FROM_DEVICE.Equals(command)):
                    {
                        if ((additionalParameters.Length > 0) && (additionalParameters[0] is CommunicationMedium))
                        {
                            CommunicationMedium communicationMedium = (CommunicationMedium)additionalParameters[0];
                            switch (communicationMedium)
                            {
                                case CommunicationMedium.BLUETOOTH:
                                    // Like ConnectDevice, this handler comes from the shared
                                    // Bluetooth.CommandImplementor namespace rather than the Droid
                                    // one.
                                    return new Honeywell.EVVOTRO.Tools.DeviceCommunicator.Bluetooth.CommandImplementor.DisconnectDevice();
                                case CommunicationMedium.WiFi:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.USB_OTG:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.CELLULAR:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.FILE:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                default:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;

                            }
                        }
                        else
                        {
                            error = new Error { ErrorCode = ErrorCode.INVALID_VALUE, Data = new Exception("CommunicationMedium is a required field!") };
                        }
                    }
                    break;

                #endregion
                #region PAIR
                // Pairing repeats the same medium validation and error outcomes as the other three
                // commands.
                case string n when (NativeCommandConstants.PAIR_DEVICE.Equals(command)):
                    {
                        if ((additionalParameters.Length > 0) && (additionalParameters[0] is CommunicationMedium))
                        {
                            CommunicationMedium communicationMedium = (CommunicationMedium)additionalParameters[0];
                            switch (communicationMedium)
                            {
                                case CommunicationMedium.BLUETOOTH:
                                    // The relative name resolves through the enclosing namespaces
                                    // to the Droid project's
                                    // Communicator.Bluetooth.CommandImplementor, as for discovery.
                                    return new Communicator.Bluetooth.CommandImplementor.PairBluetoothDevice();
                                case CommunicationMedium.WiFi:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.USB_OTG:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.CELLULAR:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                case CommunicationMedium.FILE:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;
                                default:
                                    error = new Error { ErrorCode = ErrorCode.NOT_SUPPORTED, Data = new Exception("CommunicationMedium " + communicationMedium.ToString() + "is not yet supported!") };
                                    break;

                            }
                        }
                        else
                        {
                            error = new Error { ErrorCode = ErrorCode.INVALID_VALUE, Data = new Exception("CommunicationMedium is a required field!") };
                        }
                    }
                    break;
                #endregion
                #region DEFAULT
                // Reached by any command matching none of the four constants, including null.
                default:
                    // Unlike the other failures, this Error sets only Data and no ErrorCode; a
                    // null command leaves an empty gap in the message because null concatenates as
                    // an empty string.
                    error = new Error() { Data = new Exception("Command Implementor for " + command + " not found") };
                    break;
                    #endregion
            }

            // Shared exit for every failure path; success paths have all returned earlier, so a
            // null result always comes with a non-null error.
            return null;
        }
    }
}
