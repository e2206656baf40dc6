/*
 * Backs the logic zone tab, device list taps, event log display and onboard input/output tab
 * switching for the Pluto panel details page. LogZoneTabCommandAsync resets filters and visibility
 * flags so that only the logic zone page shows, then PopupLogicZoneViewModel reads every logic
 * zone of the panel on a background task and resolves each input and output reference into a child
 * view model before publishing a sorted LogicZonesList. ParseEventsDetails turns raw panel events
 * into display rows and publishes them on the main thread. OnSelectItem either toggles device
 * selection in change-zone mode or opens the device editor, and it expands or collapses
 * More-devices groups through RefreshDeviceView. IsLoadingText is raised around each slow step and
 * PanelDetails supplies the panel context passed to every navigation.
 */
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// PlutoPanelDetailsPageViewModel to manage all the Pluto panel data
    /// </summary>
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Raises a change notification on every assignment, even when the value does not change;
        /// the logic zone tab sets it to false so the I/O modules page is hidden.
        /// </summary>
        public bool IsIOModulesPageVisible
        {
            get => isIOModulesPageVisible;
            set
            {
                isIOModulesPageVisible = value;
                RaisePropertyChanged(() => IsIOModulesPageVisible);
            }
        }

        /// <summary>
        /// Switches the onboard tab to inputs by hiding the output page and its bar, making the
        /// input label bold at 14 points and the output label plain at 13 points, then showing the
        /// input bar and page; OnBoardOutputCommandasync is the exact mirror.
        /// </summary>
        private void OnBoardInputCommandasync()
        {
            OnBoardOutputVisibility = false;
            IsOnBoardOutputPageVisible = false;
            OnBoardInputFont = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            OnBoardOutputFont = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            OnBoardInputeBarVisibility = true;
            IsOnBoardInputPageVisible = true;
        }

        private void OnBoardOutputCommandasync()
        {
            IsOnBoardInputPageVisible = false;
            OnBoardInputeBarVisibility = false;
            OnBoardOutputFont = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            OnBoardInputFont = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            OnBoardOutputVisibility = true;
            IsOnBoardOutputPageVisible = true;
        }

        /// <summary>
        /// On Select items
        /// </summary>
        private async Task OnSelectItem(object obj)
        {
            try
            {
                // Dispatches on the runtime type of the tapped item: device rows are selected or
                // opened and More-devices headers are toggled; items of any other type are
                // ignored.
                switch (obj)
                {
                    case DeviceDetailsViewModel deviceDetailsModel:
                        // In change-zone mode a tap toggles selection and keeps
                        // SelectedDeviceCount in step, so tapping one row twice leaves the count
                        // where it started.
                        if (IsChangeZone)
                        {
                            // Select/Deselect
                            deviceDetailsModel.IsDeviceSelected = !deviceDetailsModel.IsDeviceSelected;

                            if (deviceDetailsModel.IsDeviceSelected)
                            {
                                SelectedDeviceCount++;
                            }
                            else
                            {
                                SelectedDeviceCount--;
                            }
                        }
                        else
                        {
                            // Outside change-zone mode the row opens the edit page for whichever
                            // underlying model has a positive Id, checking the detector first;
                            // when neither Id is positive the tap does nothing.
                            if (deviceDetailsModel.DetectorDeviceModel.Id > 0)
                            {
                                // AddButtonDisable acts as a gate against repeated taps: while it
                                // is false the method returns before navigating again, and this
                                // method only ever sets it to false.
                                if (!AddButtonDisable)
                                    return;
                                AddButtonDisable = false;
                                IsLoadingText = true;

                                // Links the device's loop to the current panel's Pluto model
                                // before the device is handed to the edit page together with
                                // PanelDetails.
                                deviceDetailsModel.DetectorDeviceModel.LoopDetails.PanelDetails = PanelDetails.PanelPlutoModel;

                                await NavigationService.NavigateToAsync(typeof(CreateOrEditDevicePageViewModel),
                                    PanelDetails, deviceDetailsModel, null);
                                // IsLoadingText is cleared only after the awaited navigation has
                                // completed.
                                IsLoadingText = false;
                            }
                            else if (deviceDetailsModel.ModulesDeviceModel.Id > 0)
                            {
                                if (!AddButtonDisable)
                                    return;
                                AddButtonDisable = false;
                                IsLoadingText = true;
                                deviceDetailsModel.ModulesDeviceModel.LoopDetails.PanelDetails =
                                    PanelDetails.PanelPlutoModel;
                                await NavigationService.NavigateToAsync(typeof(CreateOrEditDevicePageViewModel),
                                    PanelDetails, deviceDetailsModel, null);
                                IsLoadingText = false;
                            }
                        }

                        break;
                    case MoreDevicesUIViewModel moreDevicesUIModel:
                        await RefreshDeviceView(moreDevicesUIModel);
                        break;

                }
            }
            catch (Exception exception)
            {
                // Only the stack trace is logged, not the message, and the exception is then
                // thrown again so the caller still sees it.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "OnSelectItem exception: " + exception.StackTrace);
                throw exception;

            }
        }

        /// <summary>
        /// Toggles the tapped group, rebuilds the device list through
        /// UpdateDeviceListContent(false) and then sets the selection count back to zero.
        /// </summary>
        private async Task RefreshDeviceView(MoreDevicesUIViewModel moreDevicesUIVM)
        {
            try
            {
                IsLoadingText = true;

                // This flag flips on every header tap, whichever header was tapped, so it records
                // only whether an odd or even number of taps has happened.
                isMoreDeviceHeaderTapped = !isMoreDeviceHeaderTapped;
                // The foreach casts each element to MoreDevicesUIViewModel, so every item in
                // ListOfDevices must be of that type or the loop throws; every group whose Title
                // matches is flipped, not just the first.
                foreach (MoreDevicesUIViewModel item in ListOfDevices)
                {
                    if (item.Title == moreDevicesUIVM.Title)
                        item.Expanded = !item.Expanded;
                }

                await UpdateDeviceListContent(false);

                SelectedDeviceCount = 0;
                IsLoadingText = false;
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "RefreshDeviceView exception: " + exception.StackTrace);
                throw exception;
            }
        }

        /// <summary>
        /// Parse EventDetails from panel
        /// </summary>
        /// <param name="eventDetails"></param>
        public void ParseEventsDetails(List<PlutoEventDetails> eventDetails)
        {
            // Rows are built into a local list and published in one step at the end; an empty
            // input changes nothing, so the previous log, counters and busy flag stay as they
            // were, and a null input throws on Count.
            List<EventDetailsViewModel> detailsModel = new List<EventDetailsViewModel>();

            if (eventDetails.Count > 0)
            {
                // The old collection is cleared on the calling thread, although it is replaced by
                // a new instance on the main thread below.
                ListOfEventLogs.Clear();

                foreach (var events in eventDetails)
                {
                    EventDetailsViewModel details = new EventDetailsViewModel();

                    details.EventName = events.EventString;

                    // Fire, fault, disablement and signal events each get a fixed image; system
                    // events choose by event code, with Fault_Aux_Switch and
                    // Soundersetdevicesetzone sharing Sound.png; any other category or code gets
                    // no image.
                    switch (events.EventCategroy)
                    {
                        case PlutoEventCategory.ev_cat_FIRE_ALARM:
                            details.EventImage = "Fire.png";
                            break;
                        case PlutoEventCategory.ev_cat_FAULT:
                            details.EventImage = "Fault.png";
                            break;
                        case PlutoEventCategory.System:
                            switch (events.code)
                            {
                                case PlutoHistoryLogEventCode.Fault_Aux_Switch:
                                case PlutoHistoryLogEventCode.Soundersetdevicesetzone:
                                    details.EventImage = "Sound.png";
                                    break;
                                case PlutoHistoryLogEventCode.Soundersetdeviceresetzone:
                                    details.EventImage = "NoSound.png";
                                    break;
                                default:
                                    details.EventImage = null;
                                    break;
                            }
                            break;
                        case PlutoEventCategory.ev_cat_DISABLEMENT:
                            details.EventImage = "Disabled.png";
                            break;
                        case PlutoEventCategory.Signals:
                            details.EventImage = "Signal.png";
                            break;
                        default:
                            details.EventImage = null;
                            break;
                    }

                    // The cast keeps the underlying numeric value, so EventCategory and
                    // PlutoEventCategory must use the same numbers for each category.
                    details.EventCategory = (EventCategory)events.EventCategroy;

                    // HH gives a 24-hour clock with leading zeros; the date uses the full month
                    // name of the current culture.
                    details.EventTime = events.time_date.ToString("HH:mm");
                    details.EventDate = events.time_date.ToString("dd MMMM yyyy");

                    // For removing " System Circuit" from circuitstr, as service layer is sending this .

                    if (events.circuitstr != null && events.circuitstr != string.Empty
                        && events.circuitstr.Contains("System Circuit"))
                    {
                        // Replace removes every occurrence but leaves the surrounding spaces, so
                        // "L1 System Circuit" becomes "L1 ".
                        events.circuitstr = events.circuitstr.Replace("System Circuit", string.Empty);
                    }

                    StringBuilder sb = new StringBuilder();

                    // When the zone or the address is zero, the row shows only the circuit text.
                    if (events.Zone == 0 || events.address == 0)
                    {
                        sb.AppendLine(events.circuitstr);
                    }
                    else
                    if (events.Zone == 0 && events.address == 0)
                    {
                        sb.AppendLine("Zone " + events.Zone.ToString() +
                           " L" + events.circuitstr + " ");
                    }

                    else
                    {
                        // Addresses below 100 get the prefix D and 100 or above get M, so address
                        // 5 shows as D5 and address 120 as M120.
                        var symbol = (events.address < 100 ? "D" : "M");

                        // A logic zone event with a positive address reads, for zone 3 and address
                        // 5, "Zone 3 <circuit> D5".
                        if (events.code == PlutoHistoryLogEventCode.Panel_Current_Logic_Zone_Event && events.address > 0)
                        {
                            sb.AppendLine("Zone " + events.Zone.ToString() +
                                " " + events.circuitstr + " " + symbol + events.address.ToString());
                        }
                        else if (!string.IsNullOrWhiteSpace(events.Device_Type.GetDescription()))
                        {
                            sb.AppendLine(events.Device_Type.GetDescription() + " in Zone " + events.Zone.ToString() +
                                " " + events.circuitstr + " " + symbol + events.address.ToString());
                        }
                        else
                        {
                            sb.AppendLine("Zone " + events.Zone.ToString() + " " + events.circuitstr);
                        }
                    }


                    // AppendLine adds a line break, so every EventFromDeviceZone value ends with a
                    // newline.
                    details.EventFromDeviceZone = sb.ToString();

                    detailsModel.Add(details);
                }

                // BeginInvokeOnMainThread only queues the update, so this method returns before
                // the bound properties change.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ListOfEventLogs = new ObservableCollection<EventDetailsViewModel>(detailsModel);
                    // AllEvents and PanelDetails.ListOfEventLogs receive the same collection
                    // instance as ListOfEventLogs, not copies; the count text reads, for example,
                    // "12 Events".
                    AllEvents = ListOfEventLogs;
                    NumberofEventsText = ListOfEventLogs.Count.ToString() + " Events";
                    IsBusy = false;
                    NoEventsAvailable = false;
                    EventsAvailable = true;
                    PanelDetails.ListOfEventLogs = ListOfEventLogs;
                });
            }
        }

        /// <summary>
        /// Each read of this property creates a new Command; failures are caught inside
        /// LogZoneTabCommandAsync, so none escape to the command.
        /// </summary>
        public ICommand LogZoneTabCommand => new Command(async () => await LogZoneTabCommandAsync());

        /// <summary>
        /// Unlike OnSelectItem, a failure here is logged, reported through App Center Crashes and
        /// ends with the loading indicator cleared instead of being thrown again.
        /// </summary>
        public async Task LogZoneTabCommandAsync()
        {
            try
            {
                IsLoadingText = true;

                Filters.Clear();
                ProgZoneFilters.Clear();
                IsFilterVisible = false;
                IsSelectedDevicesLayoutVisible = false;

                // More button will be available when Selected devices are available.
                IsMoreButtonEnabled = false;
                MoreIconImage = "Moreverticaldisabled.png";
                IsSearchImageVisible = false;
                IsAddButtonEnabled = true;

                IsProgZonePageVisible = false;
                IsDevicePageVisible = false;
                IsZonesPageVisible = false;
                IsEventsPageVisible = false;
                IsLogZonePageVisible = true;
                IsDeviceGridVisible = false;
                IsAddImageVisible = false;
                IsRefreshImageVisible = false;
                Bar1Visibility = Bar2Visibility = false;
                // The zone header row is reduced to a height of one absolute unit, which keeps it
                // in the grid but makes it practically invisible.
                ZoneHeaderHight = new GridLength(1, GridUnitType.Absolute);

                NoProgZoneListTextVisible = false;
                InputModulesdetailsPageVisible = false;
                OutputModulesdetailsPageVisible = false;
                IsIOModulesPageVisible = false;
                IsHeaderInfoLayoutVisible = false;
                IsHeaderLayoutVisible = true;
                IsSearchLayoutVisible = false;
                FilterText = string.Empty;
                // The zones are loaded before the loading indicator is cleared, so it stays up for
                // the whole read.
                await PopupLogicZoneViewModel();

                IsLoadingText = false;
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "LogicsTabCommandAsync exception: " + exception.StackTrace);
                Crashes.TrackError(exception);
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// The getter creates an empty collection on first read, so bindings never see null, even
        /// after null is assigned; the setter also notifies IsLogZonesListVisible because that
        /// value is derived from this list.
        /// </summary>
        public ObservableCollection<LogicZoneViewModel> LogicZonesList
        {
            get
            {
                if (logicZonesList == null)
                {
                    logicZonesList = new ObservableCollection<LogicZoneViewModel>();
                }

                return logicZonesList;
            }
            set
            {
                logicZonesList = value;
                RaisePropertyChanged(() => LogicZonesList);
                RaisePropertyChanged(() => IsLogZonesListVisible);
            }
        }

        /// <summary>
        /// True only when at least one zone is loaded; adding items to the existing collection does
        /// not raise a notification for this property, but PopupLogicZoneViewModel always replaces
        /// the whole collection through the setter.
        /// </summary>
        public bool IsLogZonesListVisible => LogicZonesList?.Count > 0;

        public ICommand LogicZoneSelectedCommand =>
            new Command<LogicZoneViewModel>(async obj => await OnLogicZoneItemSelected(obj));

        /// <summary>
        /// Opens the details page for the tapped zone only while the logic zone page is visible,
        /// passing the zone first and the panel second.
        /// </summary>
        private async Task OnLogicZoneItemSelected(LogicZoneViewModel obj)
        {
            if (IsLogZonePageVisible)
            {
                IsLoadingText = true;
                await NavigationService.NavigateToAsync(typeof(LogicZoneDetailsPageViewModel), obj, PanelDetails, null);
                IsLoadingText = false;
            }
        }

        public ICommand CreateLogicZoneCommand =>
            new Command(async () => await CreateLogicZoneAsync());

        /// <summary>
        /// Creating a zone uses the same details page as editing, but passes null where the
        /// selected zone would go.
        /// </summary>
        private async Task CreateLogicZoneAsync()
        {
            if (IsLogZonePageVisible)
            {
                IsLoadingText = true;
                await NavigationService.NavigateToAsync(typeof(LogicZoneDetailsPageViewModel), null, PanelDetails, null);
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// All persistence reads run inside Task.Run so the calling thread is not blocked; the
        /// finished list is assigned after the await. Any input or output whose lookup returns null
        /// is dropped without notice.
        /// </summary>
        private async Task PopupLogicZoneViewModel()
        {
            var logicZoneViewModels = new List<LogicZoneViewModel>();

            await Task.Run(() =>
            {

                // The panel is read once and used only for the relay card check; because of the as
                // cast, a result that is not a PanelModel becomes null and all relay outputs are
                // skipped.
                var panelModel = DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, PanelDetails.PanelPlutoModel.Id) as PanelModel;
                // This cast is a direct cast, so the operation must return a List of
                // BaseDataModel; entries that are not LogicZoneModel are skipped below.
                var logicZones = (List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", PanelDetails.PanelPlutoModel.Id);
                foreach (BaseDataModel logicZone in logicZones)
                {

                    if (logicZone is LogicZoneModel model)
                    {
                        var logicZoneViewModel = new LogicZoneViewModel(model);
                        //Inputs
                        foreach (LogicZoneInputModel input in model.Inputs)
                        {
                            // SelectedInput holds the id of the referenced zone or logic zone;
                            // input types other than these two add nothing.
                            switch (input.InputType)
                            {
                                case InputCategoryType.Zone:
                                    var zoneDetail = (ZoneModel)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.GET, input.SelectedInput);
                                    if (zoneDetail != null)
                                    {
                                        logicZoneViewModel.InputZones.Add(new LogicZoneInputZoneViewModel(zoneDetail));
                                    }
                                    break;
                                case InputCategoryType.LogicZone:
                                    var zoneDetailContent = (LogicZoneModel)DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), BaseDataAccess.GET, input.SelectedInput);
                                    if (zoneDetailContent != null)
                                    {
                                        logicZoneViewModel.InputLogicZones.Add(new LogicZoneInputLogicZoneViewModel(zoneDetailContent));
                                    }
                                    break;
                            }
                        }

                        //Outputs
                        foreach (LogicZoneOutputModel output in model.Outputs)
                        {
                            switch (output.OutputType)
                            {
                                case OutputCategoryType.LoopDevice:
                                    // A loop device output is read as a ModulesModel and given its
                                    // loop record, so the output view model carries the loop
                                    // context along with the device.
                                    var deviceDetail = (ModulesModel)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.GET, output.SelectedOutput);
                                    if (deviceDetail != null)
                                    {
                                        Honeywell.EVVOTRO.Tools.PlutoModels.Model.LoopModel loopDetails = (Honeywell.EVVOTRO.Tools.PlutoModels.Model.LoopModel)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), BaseDataAccess.GET,
                                            deviceDetail.LoopId);
                                        deviceDetail.LoopDetails = loopDetails;
                                        logicZoneViewModel.OutputDevices.Add(new LogicZoneOutputDeviceViewModel(deviceDetail));
                                    }
                                    break;
                                case OutputCategoryType.OnboardOutput:
                                    var moduleDetail = (OnboardOutputModel)DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetOutputModule", output.SelectedOutput);
                                    if (moduleDetail != null)
                                    {
                                        logicZoneViewModel.OutputOnboardModules.Add(new LogicZoneOutputOnboardModuleListViewModel(moduleDetail));
                                    }
                                    break;
                                case OutputCategoryType.FanControl:
                                    // Loops come from the panel's cached ListofLoops, not from
                                    // persistence, and the list is rebuilt for each fan control
                                    // output.
                                    var loopList = PanelDetails.ListofLoops.Select(l => l.LoopPlutoModel)
                                        .OrderBy(l => l.LoopNumber)
                                        .ToList();
                                    var fanDetail = (FanControlModel)DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), BaseDataAccess.GET, output.SelectedOutput);

                                    if (fanDetail != null)
                                    {
                                        var outputFanControl = new LogicZoneOutputFanControlViewModel(fanDetail);

                                        //Fan On Loop
                                        var startLoopNumber = loopList.FirstOrDefault(l => l.Id == fanDetail.FanONLoopId);
                                        if (startLoopNumber != null)
                                        {
                                            outputFanControl.StartLoopNumber = startLoopNumber.LoopNumber;
                                        }

                                        //Fan Off Loop
                                        var stopLoopNumber = loopList.FirstOrDefault(l => l.Id == fanDetail.FanOFFLoopId);
                                        if (stopLoopNumber != null)
                                        {
                                            outputFanControl.StopLoopNumber = stopLoopNumber.LoopNumber;
                                        }

                                        //Fan Status Loop
                                        var statusLoopNumber = loopList.FirstOrDefault(l => l.Id == fanDetail.FanFBLoopId);
                                        if (statusLoopNumber != null)
                                        {
                                            outputFanControl.StatusLoopNumber = statusLoopNumber.LoopNumber;
                                        }

                                        //Fan Fault Loop
                                        var faultLoopNumber = loopList.FirstOrDefault(l => l.Id == fanDetail.FanFaultLoopId);
                                        if (faultLoopNumber != null)
                                        {
                                            outputFanControl.FaultLoopNumber = faultLoopNumber.LoopNumber;
                                        }

                                        logicZoneViewModel.OutputFanControls.Add(outputFanControl);
                                    }
                                    break;
                                case OutputCategoryType.RelayIOCardOutput:
                                    // Relay outputs are added only when the panel reports a relay
                                    // card; with no card or no panel record they are left out,
                                    // even if stored.
                                    if (panelModel?.IsRelayCardFitted == true)
                                    {
                                        var relayDetail = (RelayModel)DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), BaseDataAccess.GET, output.SelectedOutput);
                                        if (relayDetail != null)
                                        {
                                            logicZoneViewModel.OutputRelays.Add(new LogicZoneOutputRelayViewModel(relayDetail));
                                        }
                                    }
                                    break;
                            }
                        }
                        // Every logic zone is added, even one whose inputs and outputs all failed
                        // to resolve.
                        logicZoneViewModels.Add(logicZoneViewModel);
                    }

                }
            });



            // Zones are sorted in ascending order by Number, and because OrderBy is stable, equal
            // numbers keep the order in which persistence returned them; assigning through the
            // setter notifies both the list and its visibility.
            LogicZonesList = new ObservableCollection<LogicZoneViewModel>(logicZoneViewModels.OrderBy(d => d.Number));
        }
    }
}
