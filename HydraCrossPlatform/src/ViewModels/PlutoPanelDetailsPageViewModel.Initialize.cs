/*
 * Rebuilds the view model of one logic zone from stored data after it changes, and sets up the
 * panel details page when it is opened. LogicZoneUpdated loads the zone on a worker thread and
 * resolves each of its inputs and outputs to its own stored record. Back on the calling context,
 * it replaces the zone in LogicZonesList in place, reloads the list, or appends the zone, and then
 * shows a toast. InitializeAsync takes the panel from the first navigation argument and loads
 * devices. It picks the programming-zones tab or the device grid from the second argument, keeps
 * the connected device from the third, and loads onboard modules last. A nested requestor receives
 * panel event logs, replaces the stored logs for the panel and passes them to the view model to
 * parse.
 */
using Acr.UserDialogs;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoComlayer;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Views;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        #region Methods
        /// <summary>
        /// Takes the id of a logic zone that was created, edited or deleted. Which of these
        /// happened is decided after loading, from whether the id is already in LogicZonesList and
        /// whether the zone still exists in storage.
        /// </summary>
        private async Task LogicZoneUpdated(int logicZoneId)
        {
            // The loading state covers the whole rebuild and is cleared on the last line of the
            // method.
            IsLoadingText = true;

            // Stays null when storage has no zone with this id, and the code after the worker task
            // reads that as a deletion.
            LogicZoneViewModel newVm = null;
            // All storage lookups run inside this task. newVm is assigned in the lambda and read
            // only after the await.
            await Task.Run(() =>
            {
                // The panel record is fetched only for the relay case below, which checks
                // IsRelayCardFitted.
                var _panelModel = DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, PanelDetails.PanelPlutoModel.Id) as PanelModel;
                var logicZone = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZoneById", logicZoneId) as LogicZoneModel;

                if (logicZone != null)
                {
                    newVm = new LogicZoneViewModel(logicZone);

                    // Each input is resolved by type to a plain zone or to another logic zone.
                    // Inputs whose record is no longer stored are skipped, and input types other
                    // than these two add nothing.
                    foreach (var input in logicZone.Inputs)
                    {
                        switch (input.InputType)
                        {
                            case InputCategoryType.Zone:
                                var zone = (ZoneModel)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), ZoneDataAccess.GET, input.SelectedInput);
                                if (zone != null)
                                {
                                    newVm.InputZones.Add(new LogicZoneInputZoneViewModel(zone));
                                }

                                break;

                            case InputCategoryType.LogicZone:
                                var logic = (LogicZoneModel)DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), LogicZoneDataAccess.GET, input.SelectedInput);
                                if (logic != null)
                                {
                                    newVm.InputLogicZones.Add(new LogicZoneInputLogicZoneViewModel(logic));
                                }

                                break;
                        }
                    }

                    // Outputs are resolved the same way, by category. Missing records are skipped,
                    // and categories without a case here add nothing.
                    foreach (var output in logicZone.Outputs)
                    {
                        switch (output.OutputType)
                        {
                            case OutputCategoryType.LoopDevice:
                                var module = (ModulesModel)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), ModulesDataAccess.GET, output.SelectedOutput);

                                if (module != null)
                                {
                                    // The module's loop record is attached to LoopDetails before
                                    // the output view model is built from the module.
                                    var loop = (LoopModel)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), LoopDataAccess.GET, module.LoopId);
                                    module.LoopDetails = loop;
                                    newVm.OutputDevices.Add(new LogicZoneOutputDeviceViewModel(module));
                                }

                                break;

                            case OutputCategoryType.OnboardOutput:
                                var onboard = (OnboardOutputModel)DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetOutputModule", output.SelectedOutput);
                                if (onboard != null)
                                {
                                    newVm.OutputOnboardModules.Add(new LogicZoneOutputOnboardModuleListViewModel(onboard));
                                }

                                break;

                            case OutputCategoryType.FanControl:
                                // Loops come from PanelDetails rather than storage and are sorted
                                // by number. The fan-control record holds loop ids, but the view
                                // model shows loop numbers. For example, if FanONLoopId matches
                                // the loop whose LoopNumber is 2, StartLoopNumber becomes 2. An id
                                // with no matching loop leaves that property at its default.
                                var loops = PanelDetails.ListofLoops.Select(l => l.LoopPlutoModel).OrderBy(l => l.LoopNumber).ToList();

                                var fanControl = (FanControlModel)DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), FanControlDataAccess.GET, output.SelectedOutput);

                                if (fanControl != null)
                                {
                                    var fanControlVm = new LogicZoneOutputFanControlViewModel(fanControl);

                                    var fanLoopOn = loops.FirstOrDefault(l => l.Id == fanControl.FanONLoopId);
                                    if (fanLoopOn != null)
                                    {
                                        fanControlVm.StartLoopNumber = fanLoopOn.LoopNumber;
                                    }

                                    var fanLoopOff = loops.FirstOrDefault(l => l.Id == fanControl.FanOFFLoopId);
                                    if (fanLoopOff != null)
                                    {
                                        fanControlVm.StopLoopNumber = fanLoopOff.LoopNumber;
                                    }

                                    var fanLoopStatur = loops.FirstOrDefault(l => l.Id == fanControl.FanFBLoopId);
                                    if (fanLoopStatur != null)
                                    {
                                        fanControlVm.StatusLoopNumber = fanLoopStatur.LoopNumber;
                                    }

                                    var fanLoopFault = loops.FirstOrDefault(l => l.Id == fanControl.FanFaultLoopId);
                                    if (fanLoopFault != null)
                                    {
                                        fanControlVm.FaultLoopNumber = fanLoopFault.LoopNumber;
                                    }

                                    newVm.OutputFanControls.Add(fanControlVm);
                                }

                                break;

                            case OutputCategoryType.RelayIOCardOutput:
                                // Relay outputs are added only when the panel record reports a
                                // fitted relay card. If the panel lookup returned null, the
                                // null-conditional makes the test false and relays are skipped.
                                if (_panelModel?.IsRelayCardFitted == true)
                                {
                                    var relay = (RelayModel)DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), RelayDataAccess.GET, output.SelectedOutput);
                                    if (relay != null)
                                    {
                                        newVm.OutputRelays.Add(new LogicZoneOutputRelayViewModel(relay));
                                    }
                                }

                                break;
                        }
                    }
                }
            });

            // The list is changed here, after the await, and never inside the worker task.
            var existingVm = LogicZonesList.FirstOrDefault(z => z.Id == logicZoneId);
            if (existingVm != null && newVm != null)
            {
                var index = LogicZonesList.IndexOf(existingVm);

                // Inserting at the old index shifts the old view model up by one, and that slot is
                // then removed. For example, with the old view model at 3, the insert pushes it to
                // 4 and RemoveAt(4) drops it, so the zone keeps its position.
                LogicZonesList.Insert(index, newVm);
                LogicZonesList.RemoveAt(++index);

                // The 000 format pads the zone number to three digits, so 7 shows as 007.
                UserDialogs.Instance.Toast($"Logic Zone {newVm.Number:000} is successfully updated");
            }
            else if (existingVm != null && newVm == null)
            {
                // The zone is in the list but no longer in storage, so the list is repopulated.
                // The toast uses the number from the old view model, because there is no new one.
                await PopupLogicZoneViewModel();

                UserDialogs.Instance.Toast($"Logic Zone {existingVm.Number:000} is deleted");
            }
            else if (newVm != null)
            {
                // A zone not yet in the list is appended at the end. Visibility is raised because
                // the list may have gone from empty to non-empty.
                LogicZonesList.Add(newVm);
                RaisePropertyChanged(() => IsLogZonesListVisible);

                UserDialogs.Instance.Toast($"Logic Zone {newVm.Number:000} is successfully created");
            }

            IsLoadingText = false;
        }

        /// <summary>
        /// async void, so callers cannot await the alert or observe its errors.
        /// </summary>
        private async void ShowSelectDeviceAlert()
        {
            await DialogService.ShowAlertAsync("Please select at least one device to assign zone.", "Select Device", "OK");
        }
        #endregion

        #region Nested classes
        /// <summary>
        /// Callback target for a device request whose response is expected to be a list of
        /// PlutoEventDetails. Progress reports are accepted and discarded.
        /// </summary>
        internal class DevicePlutoEventRequestor<T> : IRequestor<T>, IProgress<object>
        {
            private List<Honeywell.EVVOTRO.Tools.PlutoModels.Model.PlutoEventDetails> eventDetails = new List<PlutoEventDetails>();
            private PlutoPanelDetailsPageViewModel plutoPanelDetailsPageViewModel;
            /// <summary>
            /// The page reference is kept only when the argument is a
            /// PlutoPanelDetailsPageViewModel, and both callbacks use it.
            /// </summary>
            public DevicePlutoEventRequestor(Object PageViewModel)
            {
                if (PageViewModel is PlutoPanelDetailsPageViewModel)
                {
                    this.plutoPanelDetailsPageViewModel = (PlutoPanelDetailsPageViewModel)PageViewModel;
                }
            }

            /// <summary>
            /// On a failed request, the busy flag is cleared and the user is asked to toggle
            /// Bluetooth and retry.
            /// </summary>
            public void onFailure(int requestId, Error error)
            {
                plutoPanelDetailsPageViewModel.IsBusy = false;
                plutoPanelDetailsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Warning");
            }

            public void onSuccess(int requestId, T response)
            {
                try
                {
                    // The as cast gives null if the response is not that list type. Count then
                    // throws, and the outer catch shows the generic warning.
                    eventDetails = response as List<PlutoEventDetails>;
                    if (eventDetails.Count > 0)
                    {
                        try
                        {
                            // Stored events for this panel are deleted only when the page already
                            // holds event logs. A failed delete is sent to crash tracking, and the
                            // save below still runs.
                            if (plutoPanelDetailsPageViewModel.ListOfEventLogs.Count > 0)
                            {
                                DataPersistence.PersistenceInstance.PerformOperation<PlutoEventDetails>(typeof(PlutoEventDetailsDataAccess), "Delete", plutoPanelDetailsPageViewModel.PanelDetails.PanelPlutoModel.Id);
                            }
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                        // The new events are saved first and then parsed on this callback's
                        // thread.
                        DataPersistence.PersistenceInstance.PerformOperation<PlutoEventDetails>(typeof(PlutoEventDetailsDataAccess), "SaveAll", eventDetails);
                        plutoPanelDetailsPageViewModel.ParseEventsDetails(eventDetails);
                    }
                    else
                    {
                        // An empty event list is treated as a failure, and the warning is posted
                        // to the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            plutoPanelDetailsPageViewModel.PopulateMessageToUI("Something went wrong !!! please try again.", "Warning");
                        });
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "onSuccess exception: " + ex.StackTrace);
                    Crashes.TrackError(ex);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        plutoPanelDetailsPageViewModel.PopulateMessageToUI("Something went wrong !!! please try again.", "Warning");
                    });
                }
            }
            /// <summary>
            /// Progress reports are ignored.
            /// </summary>
            public void Report(object report)
            {
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// navigationData1 must be a PanelSiteViewModel. Otherwise PanelDetails is null, the next
        /// line throws, and the catch logs the error and clears the loading flag. Only a boolean
        /// true in navigationData2 opens the programming-zones tab. navigationData3 is an optional
        /// IConnectedDevice.
        /// </summary>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            try
            {
                IsLoadingText = true;

                // The add button, the more menu and refresh start out disabled, with their
                // disabled icons.
                AddButtonDisable = true;
                PanelDetails = navigationData1 as PanelSiteViewModel;
                PanelName = PanelDetails.PanelPlutoModel.Label;
                IsPanelConnected = PanelDetails.IsPanelConnected;
                IsMoreButtonEnabled = false;
                MoreIconImage = "Moreverticaldisabled.png";
                RefreshImage = "refreshdisabled.png";


                // Devices are loaded before the filters are cleared and the tab is chosen.
                await PopupDevices();

                Filters.Clear();
                ChangeZoneText = CHANGE_ZONE_CONST;


                if (navigationData2 != null)
                {
                    // Any value other than boolean true, including a non-bool, falls through to
                    // the device grid. The tab index is set only after the tab command has
                    // finished.
                    if (navigationData2 is bool && (bool)navigationData2 == true)
                    {
                        await ProgZoneTabCommandAsync();
                        TabBarSlectedIndex = 2;
                    }
                    else
                    {
                        IsDevicePageVisible = true;
                        IsSearchImageVisible = true;
                        IsDeviceGridVisible = true;
                        IsDeviceLableVisible = false;
                    }
                }
                else
                {
                    IsDevicePageVisible = true;
                    IsSearchImageVisible = true;
                    IsDeviceGridVisible = true;
                    IsDeviceLableVisible = false;
                }

                if (navigationData3 != null)
                {
                    // The as cast leaves ConnectedDeviceobj null if the argument is some other
                    // type. With no argument, the current value is kept.
                    ConnectedDeviceobj = navigationData3 as IConnectedDevice;
                }

                // Onboard modules load last, after the tab has been chosen.
                await PopupOnBoardModules();

                IsLoadingText = false;
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged. The user sees no message, but the loading state
                // is still cleared.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "InitializeAsync exception: " + ex.StackTrace);
                Crashes.TrackError(ex);

                IsLoadingText = false;
            }
        }
        #endregion
    }
}
