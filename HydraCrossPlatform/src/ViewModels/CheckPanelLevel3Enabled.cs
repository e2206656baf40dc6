/*
 * Takes the result of a panel capabilities request and passes it back to the page view model that
 * made the request. The constructor stores that caller according to its runtime type. Then
 * onSuccess and onFailure branch on whichever field was set. On success, the reply's request id is
 * compared with the view model's check id or receive id. The reply then leads to a warning, a
 * confirmation prompt about language or loop count, PreConfigCheck, or fetching or receiving
 * configuration. On failure, the caller's progress indicator is cleared and a Bluetooth retry
 * error is shown.
 */
using System;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Linq;
using Acr.UserDialogs;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using HydraCrossPlatform.Helpers;

using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Routes a panel capabilities reply back to whichever of four page view models started the
    /// check. Only one of the four fields is set; if the constructor gets any other type, all stay
    /// null and both callbacks do nothing.
    /// </summary>
    class CheckPanelLevel3Enabled<T> : IRequestor<PanelCapabilities>, IProgress<object>
    {
        PanelDetailsPageViewModel panelDetailsPageViewModel;
        ListOfPanelsPageViewModel listOfPanelsPageViewModel;
        NewConnectionPanelFound2ViewModel newconnectionPageViewModel;
        HomeProjectPanelViewModel homeProjectPanelViewModel;
        public CheckPanelLevel3Enabled(object PageViewModel)
        {
            // The type checks run in order and stop at the first match, so passing a
            // ListOfPanelsPageViewModel sets only listOfPanelsPageViewModel.
            if (PageViewModel is PanelDetailsPageViewModel)
            {
                this.panelDetailsPageViewModel = (PanelDetailsPageViewModel)PageViewModel;
            }
            else if (PageViewModel is ListOfPanelsPageViewModel)
            {
                this.listOfPanelsPageViewModel = (ListOfPanelsPageViewModel)PageViewModel;
            }
            else if (PageViewModel is NewConnectionPanelFound2ViewModel)
            {
                this.newconnectionPageViewModel = (NewConnectionPanelFound2ViewModel)PageViewModel;
            }
            else if (PageViewModel is HomeProjectPanelViewModel)
            {
                this.homeProjectPanelViewModel = (HomeProjectPanelViewModel)PageViewModel;
            }
        }

        /// <summary>
        /// Neither requestId nor error is read, so any failure reported to this requestor clears
        /// the caller's progress state and shows the same message.
        /// </summary>
        public void onFailure(int requestId, Error error)
        {
            if (panelDetailsPageViewModel != null)
            {
                panelDetailsPageViewModel.IsBusy = false;
                panelDetailsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
            }
            else if (listOfPanelsPageViewModel != null)
            {
                listOfPanelsPageViewModel.IsBusy = false;
                listOfPanelsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
            }
            else if (newconnectionPageViewModel != null)
            {
                // For the new connection page, the indicator cleared is ActivityLabelVisible
                // rather than IsBusy.
                newconnectionPageViewModel.ActivityLabelVisible = false;
                newconnectionPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
            }
            else if (homeProjectPanelViewModel != null)
            {
                homeProjectPanelViewModel.IsBusy = false;
                homeProjectPanelViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
            }
        }

        /// <summary>
        /// Each branch first compares requestId with the ids held by its view model, and a reply to
        /// any other request is dropped. A null response is also dropped without a message.
        /// </summary>
        public void onSuccess(int requestId, PanelCapabilities response)
        {
            if (panelDetailsPageViewModel != null)
            {
                if (requestId == panelDetailsPageViewModel.mCheckLevel3Request)
                {
                    if (response != null)
                    {
                        // A reply with IsLevel3 false only produces the commission menu warning
                        // and goes no further.
                        if (response.IsLevel3)
                        {
                            // The panel details page compares NoOfLoopsFitted with its stored
                            // NumberOfLoops. For example, 4 fitted loops against 2 stored raises a
                            // confirmation carrying the reply, while 2 against 2 goes straight to
                            // PreConfigCheck.
                            if (response.NoOfLoopsFitted != panelDetailsPageViewModel.PanelDetails.NumberOfLoops)
                            {
                                panelDetailsPageViewModel.PopulateConfirmationdMessageToUI(response);
                            }
                            else
                            {
                                panelDetailsPageViewModel.PreConfigCheck(response);
                            }
                        }
                        else
                            panelDetailsPageViewModel.PopulateMessageToUI("Panel is not in Commission menu ! please goto commission menu and retry", "Warning");

                    }
                }
            }
            else if (listOfPanelsPageViewModel != null)
            {
                if (requestId == listOfPanelsPageViewModel.mCheckLevel3Request)
                {
                    if (response != null)
                    {
                        if (response.IsLevel3)
                        {
                            // If listLangSupported is empty, none of the inner branches runs, so
                            // the check ends with no prompt or message.
                            if (response.listLangSupported.Count > 0)
                            {
                                // The language check runs before the loop check. An unsupported
                                // panel language prompts first, and only a supported language
                                // reaches the loop comparison.
                                if (!response.listLangSupported.Contains(listOfPanelsPageViewModel.EditedPanel.PanelGeneralSettings.enuPanelLanguage))
                                {
                                    listOfPanelsPageViewModel.PopulateConfirmationdMessageToUI(response);
                                }
                                else
                                {
                                    // This branch compares NoOfLoopsUsed, not NoOfLoopsFitted as
                                    // the panel details page does. A mismatch shows the loop
                                    // confirmation, and a match continues to PreConfigCheck.
                                    if(response.NoOfLoopsUsed != listOfPanelsPageViewModel.EditedPanel.NumberOfLoops)
                                        listOfPanelsPageViewModel.PopulateLoopConfirmationdMessageToUI(response);
                                    else
                                        listOfPanelsPageViewModel.PreConfigCheck(response);
                                }
                            }
                                
                        }
                        else
                            listOfPanelsPageViewModel.PopulateMessageToUI("Panel is not in Commission menu ! please goto commission menu and retry", "Warning");

                    }
                }
                else if (requestId == listOfPanelsPageViewModel.mReceiveCheckLevel3Request)
                {
                    // The receive path needs only a non-null reply and does not look at IsLevel3,
                    // language or loops before calling GetConfigurationCommandAsync.
                    if (response != null)
                    {
                        listOfPanelsPageViewModel.GetConfigurationCommandAsync();
                    }
                }
            }
            else if (homeProjectPanelViewModel != null)
            {
                // The home checks its selected panel as the list of panels checks its edited one.
                if (requestId == homeProjectPanelViewModel.mCheckLevel3Request)
                {
                    if (response != null)
                    {
                        if (response.IsLevel3)
                        {
                            if (response.listLangSupported.Count > 0)
                            {
                                // The edited language comes from MoreInfoPanel here, where the
                                // list page reads EditedPanel.
                                if (!response.listLangSupported.Contains(homeProjectPanelViewModel.MoreInfoPanel.PanelGeneralSettings.enuPanelLanguage))
                                {
                                    homeProjectPanelViewModel.PopulateConfirmationdMessageToUI(response);
                                }
                                else
                                {
                                    if (response.NoOfLoopsUsed != homeProjectPanelViewModel.MoreInfoPanel.NumberOfLoops)
                                        homeProjectPanelViewModel.PopulateLoopConfirmationdMessageToUI(response);
                                    else
                                        homeProjectPanelViewModel.PreConfigCheck(response);
                                }
                            }
                        }
                        else
                            homeProjectPanelViewModel.PopulateMessageToUI("Panel is not in Commission menu ! please goto commission menu and retry", "Warning");
                    }
                }
                else if (requestId == homeProjectPanelViewModel.mReceiveCheckLevel3Request)
                {
                    if (response != null)
                    {
                        homeProjectPanelViewModel.GetConfigurationCommandAsync();
                    }
                }
            }
            else if (newconnectionPageViewModel != null)
            {
                // The new connection page handles only its receive request id and moves on to
                // NavigateToReceiveConfig for any non-null reply.
                if (requestId == newconnectionPageViewModel.mReceiveCheckLevel3Request)
                {
                    if (response != null)
                    {
                        newconnectionPageViewModel.NavigateToReceiveConfig();
                    }
                }
            }
        }

        /// <summary>
        /// Progress reports are accepted to satisfy IProgress&lt;object&gt; but have no effect.
        /// </summary>
        public void Report(object value)
        {
        }
    }
}
