/*
 * Routes the outcome of each device command back onto the home panel view model. Every callback
 * compares the incoming request id with the request-id fields held by that view model, then resets
 * its busy, loading and read/send visibility flags and shows a toast for the matching command.
 * onFailure covers errors, with one message per known request. onSuccess also branches on the
 * boolean response, so each command has an accepted and a rejected path. Some accepted paths leave
 * the flags alone and hand control back to a view model method. Report clears the receiving
 * activity label whenever progress arrives.
 */
using System;
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using BraneRen.Communicator.Common_Classes;

namespace HydraCrossPlatform.ViewModels
{    
    /// <summary>
    /// Class GetAccessCodeRequestor.
    /// Implements the <see cref="Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor{System.Boolean}" />
    /// Implements the <see cref="System.IProgress{System.Object}" />
    /// </summary>
    /// <seealso cref="Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request.IRequestor{System.Boolean}" />
    /// <seealso cref="System.IProgress{System.Object}" />
    internal class GetAccessCodeRequestor<T1> : IRequestor<bool>, System.IProgress<object>
    {
        /// <summary>
        /// The connection view model
        /// </summary>
        private HomeProjectPanelViewModel connectionViewModel;

        /// <summary>
        /// The view model is the only shared state: it holds the request ids compared below and the
        /// flags changed in the callbacks. Every callback dereferences it, so it must be non-null.
        /// </summary>
        public GetAccessCodeRequestor(HomeProjectPanelViewModel connectionViewModel)
        {
            this.connectionViewModel = connectionViewModel;

        }

        public void onFailure(int requestId, Error error)
        {
            // The four flags are reset before any id check. A failure whose id matches none of the
            // five branches still leaves the UI idle, with read and send hidden, but shows no
            // toast.
            connectionViewModel.ReadVisible = false;
            connectionViewModel.SendVisible = false;
            connectionViewModel.IsBusy = false;
            connectionViewModel.IsLoadingText = false;

            // The ids are compared with plain integer equality in a fixed order. If two request
            // fields ever hold the same value, only the first matching branch's message is shown.
            if (requestId == connectionViewModel.mGetLevel3AccessRequest)
            {
                UserDialogs.Instance.Toast(CommonLiterals.INVALIDACCESSCODE);
            }
            else if (requestId == connectionViewModel.mSetDataTimeRequest)
            {
                UserDialogs.Instance.Toast(CommonLiterals.INVALIDSETDATETIME);
            }
            else if (requestId == connectionViewModel.mSendCommissionRequest)
            {
                UserDialogs.Instance.Toast(CommonLiterals.INVALIDSENDCOMMISSION);
            }
            else if (requestId == connectionViewModel.mSendInitiateTransferRequest)
            {
                UserDialogs.Instance.Toast(CommonLiterals.INVALIDINITIATETRANSFER);
            }
            else if (requestId == connectionViewModel.mReceiveCommissionRequest)
            {
                UserDialogs.Instance.Toast(CommonLiterals.INVALIDRECEIVECOMMISSION);
            }

        }

        /// <summary>
        /// Reaching this method means the command completed. The boolean carries the panel's
        /// answer, so every request below splits into an accepted and a rejected path.
        /// </summary>
        public void onSuccess(int requestId, bool response)
        {
            if (requestId == connectionViewModel.mGetLevel3AccessRequest)
            {
                if (response)
                {
                    // Busy and loading are not cleared on this path; the rest of the connection
                    // work goes to OnSuccessfullconnection.
                    connectionViewModel.OnSuccessfullconnection();
                }
                else
                {
                    connectionViewModel.IsBusy = false;
                    connectionViewModel.IsLoadingText = false;
                    UserDialogs.Instance.Toast(CommonLiterals.SETTING_LEVEL3_ACC_UNSUCCESS);

                }
            }
            else if (requestId == connectionViewModel.mSetDataTimeRequest)
            {
                // Both date/time outcomes clear busy and loading in the same way and differ only
                // in the toast text.
                if (response)
                {
                    connectionViewModel.IsBusy = false;
                    connectionViewModel.IsLoadingText = false;
                    UserDialogs.Instance.Toast(CommonLiterals.DATE_TIME_SUCCESSFULLY_SET);
                }
                else
                {
                    connectionViewModel.IsBusy = false;
                    connectionViewModel.IsLoadingText = false;
                    UserDialogs.Instance.Toast(CommonLiterals.SETTING_DATE_TIME_UNSUCCESS);
                }
            }
            else if (requestId == connectionViewModel.mSendCommissionRequest)
            {
                if (response)
                {
                    // For the send commission request, both outcomes also hide the read and send
                    // actions, just as onFailure does.
                    connectionViewModel.ReadVisible = false;
                    connectionViewModel.SendVisible = false;
                    connectionViewModel.IsBusy = false;
                    connectionViewModel.IsLoadingText = false;
                    UserDialogs.Instance.Toast(CommonLiterals.SEND_COMMISSION_PROFILE_SUCCESSFUL);
                }
                else
                {
                    connectionViewModel.ReadVisible = false;
                    connectionViewModel.SendVisible = false;
                    connectionViewModel.IsBusy = false;
                    connectionViewModel.IsLoadingText = false;
                    UserDialogs.Instance.Toast("Sending Commissioning Profile time was unsuccessful");

                }
            }
            else if (requestId == connectionViewModel.mSendInitiateTransferRequest)
            {
                if (response)
                {
                    // An accepted initiate-transfer leaves every flag as it is and passes control
                    // to OnSuccessfullInitiateRequest.
                    connectionViewModel.OnSuccessfullInitiateRequest();

                }
                else
                {
                    if (!response)
                    {
                        connectionViewModel.ReadVisible = false;
                        connectionViewModel.SendVisible = false;
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.IsLoadingText = false;
                        UserDialogs.Instance.Toast("Sending Commissioning Profile time was unsuccessful");

                    }
                }

            }
            else if (requestId == connectionViewModel.mReceiveCommissionRequest)
            {
                if (response)
                {
                    // The success toast is shown before the FCT check, so it appears in both
                    // flows.
                    UserDialogs.Instance.Toast(CommonLiterals.RECEIVING_COMMISSION_PROFILE_IS_SUCCESSFUL);
                    // In the FCT test flow a configuration receive follows whatever the result,
                    // and the busy state is left set for it.
                    if (connectionViewModel.IsForFctTest)
                    {
                        connectionViewModel.ReceiveConfigurationCommandAsync();
                    }
                    else
                    {
                        connectionViewModel.ReadVisible = false;
                        connectionViewModel.SendVisible = false;
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.IsLoadingText = false;
                    }
                }
                else
                {
                    // A rejected receive follows the same split as an accepted one: in the FCT
                    // flow the configuration receive still starts; otherwise all four flags are
                    // cleared.
                    UserDialogs.Instance.Toast(CommonLiterals.RECEIVING_COMMISSION_PROFILE_WAS_UNSUCCESSFUL);
                    if (connectionViewModel.IsForFctTest)
                    {
                        connectionViewModel.ReceiveConfigurationCommandAsync();
                    }
                    else
                    {
                        connectionViewModel.ReadVisible = false;
                        connectionViewModel.SendVisible = false;
                        connectionViewModel.IsBusy = false;
                        connectionViewModel.IsLoadingText = false;
                    }
                }
            }
        }

        /// <summary>
        /// The progress value is ignored. Any report, whatever it carries, blanks
        /// ReceivingActivityLabel.
        /// </summary>
        public void Report(object value)
        {
            connectionViewModel.ReceivingActivityLabel = string.Empty;
        }
    }
    
}
