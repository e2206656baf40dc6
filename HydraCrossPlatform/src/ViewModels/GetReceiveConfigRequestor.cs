/*
 * Handles the result of a panel-configuration receive request by updating the
 * HomeProjectPanelViewModel given at construction. On failure it clears the read, send, busy and
 * loading flags, and for the receive-commission request it shows a toast, restarting the receive
 * in FCT test mode. On success for that request it shows a toast, then restarts the receive in FCT
 * test mode or loads the received panel, renaming it first if its label is taken. Report only
 * clears the activity label.
 */
using System;
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Linq;

namespace HydraCrossPlatform.ViewModels
{
    class GetReceiveConfigRequestor<T1> : IRequestor<PanelModel>, IProgress<object>
    {
        private HomeProjectPanelViewModel connectionViewModel;

        public GetReceiveConfigRequestor(HomeProjectPanelViewModel connectionViewModel)
        {
            this.connectionViewModel = connectionViewModel;
        }

        public void onFailure(int requestId, Error error)
        {
            connectionViewModel.ReadVisible = false;
            connectionViewModel.SendVisible = false;
            connectionViewModel.IsBusy = false;
            connectionViewModel.IsLoadingText = false;
            // Any other request id only has its flags cleared, with no message shown.
            if (requestId == connectionViewModel.mReceiveCommissionRequest) //Receive Commissioning from config file - StartReceive
            {
                if (connectionViewModel.IsForFctTest)
                {
                    UserDialogs.Instance.Toast("Not able to Receive profile");
                    connectionViewModel.ReceiveConfigurationCommandAsync();
                }
                else
                {
                    UserDialogs.Instance.Toast("Not able to Receive profile");
                }
            }
        }
        public void onSuccess(int requestId, PanelModel response)
        {
            if (requestId == connectionViewModel.mReceiveCommissionRequest) //Receive Commissioning from config file - StartReceive
            {
                // If the toast cannot be shown, the error is only written to the console, so the
                // receive or panel load below still runs.
                try
                {
                    UserDialogs.Instance.Toast("Receiving Commissioning Profile was successful");
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error while showing Popup message -Receving Comm. file successful -" + e.Message);
                }




                if (connectionViewModel.IsForFctTest)
                {

                    connectionViewModel.ReceiveConfigurationCommandAsync();
                }
                else
                {
                    // The null-conditionals make a missing grouped list compare as false, so the
                    // label is then kept as it is.
                    if (connectionViewModel?.ListofPanelsGroupedJobsite?.Any(i => i.Any(j => j.PanelName.Equals(response.Label))) == true)
                    {
                        // The current time is appended to keep the name unique, so "Lobby"
                        // received at 14:05:09 becomes "Lobby14:05:09".
                        response.Label = string.Format("{0}{1:HH:mm:ss}", response.Label, DateTime.Now);
                    }
                    connectionViewModel.LoadPanelDatafromConfigfile(response, false);
                }
            }
        }
        

        public void Report(object value)
        {
            // The reported value is not read; any report blanks the label.
            connectionViewModel.ReceivingActivityLabel = string.Empty;
        }

    }

}
