/*
 * Drives the tabbed panel detail page: switching between the Events, Devices and Zones tabs and
 * the onboard I/O module sub-pages, adding zones or devices, fetching, filtering and exporting the
 * panel's event log, and back navigation. Each view is shown by setting a group of visibility
 * flags together, and BackCommandAsync undoes these views one level at a time. An event fetch
 * stores its request handle in mGetEventsRequest so that BackCommandAsync can cancel it.
 * EventsTabCommandAsync points AllEvents at the loaded events, EventFilterChanged derives
 * ListOfEventLogs from AllEvents, and ExportEvents writes whatever ListOfEventLogs currently
 * holds.
 */
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.Communicator.CommandImplementors;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.PopupControl;
using HydraCrossPlatform.Services.Interfaces;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        #region ICommand

        /// <summary>
        /// Each read of these command properties builds a new command object, so a binding gets a
        /// fresh instance every time it re-reads the property.
        /// </summary>
        public ICommand SearchDevicesCommand => new Command(SearchDevicesAsync);

        /// <summary>
        /// The command can execute only while IsAddButtonEnabled is true; when it runs,
        /// AddCommandAsync still applies its own AddButtonDisable guard.
        /// </summary>
        public ICommand AddDevicesCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await AddCommandAsync();
                }, () => IsAddButtonEnabled, this);
            }
        }

        public ICommand MoreInfoPanelCommand => new Command<object>(MoreInfoCommandAsync);

        public ICommand BackCommand => new Command(async () =>
        {
            await BackCommandAsync();
        });

        public ICommand EventsTabCommand => new Command(async () =>
        {
            await EventsTabCommandAsync();
        });

        public ICommand DevicesTabCommand => new Command(async () =>
        {
            await DevicesTabCommandAsync();
        });

        public ICommand ZonesTabCommand => new Command(async () =>
        {
            await ZonesTabCommandAsync();
        });

        public ICommand RetieveEventsCommand => new Command(RetieveEventsCommandAsync);

        public ICommand IOModulesExpandCollapseCommand => new Command(IOModulesExpandCollapseCommandAsync);

        public ICommand ConfigureRelayCommand => new Command(ConfigureRelayCommandAsync);

        public ICommand ConfigureFanModuleCommand => new Command(ConfigureFanModuleCommandAsync);
        /// <summary>
        /// Sets the loading flag, navigates to the relay configuration page with the panel model Id
        /// as the parameter, and clears the flag only after the navigation task completes.
        /// </summary>
        async void ConfigureRelayCommandAsync()
        {
            IsLoadingText = true;
            await NavigationService.NavigateToAsync<ConfigurableRelayPageViewModel>(this.PanelDetails.PanelPlutoModel.Id);
            IsLoadingText = false;
        }

        /// <summary>
        /// Same pattern as ConfigureRelayCommandAsync, but the target is the programmable groups
        /// page.
        /// </summary>
        async void ConfigureFanModuleCommandAsync()
        {
            IsLoadingText = true;
            await NavigationService.NavigateToAsync<ProgrammableGroupsPageViewModel>(this.PanelDetails.PanelPlutoModel.Id);
            IsLoadingText = false;
        }

        /// <summary>
        /// Switches to the onboard module settings view: the I/O modules page and the info header
        /// are shown, every other content page and the standard header are hidden, the segment
        /// selection goes back to its first item, and CloseSelectCommandAsync runs last. The first
        /// branch of BackCommandAsync reverses this.
        /// </summary>
        void IOModulesExpandCollapseCommandAsync()
        {
            DeviceInfoName = "Onboard Module Settings";
            IsIOModulesPageVisible = true;
            IsDeviceGridVisible = false;
            IsProgZonePageVisible = false;
            IsDevicePageVisible = false;
            IsZonesPageVisible = false;
            IsEventsPageVisible = false;
            IsHeaderInfoLayoutVisible = true;
            IsHeaderLayoutVisible = false;
            SegmentIOcontrolSelectedItem = 0;
            CloseSelectCommandAsync();            
        }        

        /// <summary>
        /// Starts an asynchronous event-log fetch only when the panel is connected; otherwise the
        /// command does nothing. IsBusy is set here, but IsLoadingText is not.
        /// </summary>
        void RetieveEventsCommandAsync()
        {
            if (PanelDetails.IsPanelConnected)
            {
                FetchingEventsString = string.Empty;
                ReceivingEventsString = "Receiving Events...";
                IsBusy = true;
                // The command id is the commissioning-profile get command; the PROFILE_ACTION
                // entry in the payload narrows it to event details.
                string commandIdentifier = PlutoCommissioningProfile.SEND_GET_COMMISSIONING_PROFILE;
                // If no connected device is held, the device parked under "ConnectedPanel" is used
                // instead. If neither exists, ConnectedDeviceobj stays null and goes into the
                // payload as it is.
                if (ConnectedDeviceobj == null)
                {
                    IConnectedDevice parkedDevice = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                    if (parkedDevice != null)
                    {
                        ConnectedDeviceobj = parkedDevice;
                    }
                }
                IPayloadBuilder builder = new GenericPayloadBuilder(new Dictionary<string, object>()
                {
                    { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                    { PayloadBuilder.REQUEST_DATA, PanelDetails.PanelPlutoModel.Id },
                    { PlutoCommissioningProfile.PROFILE_ACTION, ProfileAction.GET_EVENT_DETAILS }
                });
 
                // The requestor is given this view model, and the parser turns the device response
                // into a list of PlutoEventDetails.
                IRequestor<List<PlutoEventDetails>> requestor = new DevicePlutoEventRequestor<List<PlutoEventDetails>>(this);
                IResponseParser<List<PlutoEventDetails>> parser = new GetPlutoEventLogEntriesResParser();
                CommunicationCommand<List<PlutoEventDetails>> command = new CommunicationCommand<List<PlutoEventDetails>>(commandIdentifier,
                                                                                                                   builder, parser,
                                                                                                                   requestor);
                // The handle returned by the communicator is kept so that BackCommandAsync can
                // pass it to cancelCommand and then reset it to 0.
                mGetEventsRequest = DeviceCommunicator.DeviceCommInstance.command(command, null);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Like the other properties in this region, the setter raises change notification on every
        /// assignment, even when the value has not changed.
        /// </summary>
        public bool IsRestOfZonesVisible
        {
            get
            {
                return isRestOfZonesVisible;
            }
            set
            {
                isRestOfZonesVisible = value;
                OnPropertyChanged(nameof(IsRestOfZonesVisible));
            }
        }
        public string SelectedZoneName
        {
            get
            {
                return selectedZoneName;
            }
            set
            {
                selectedZoneName = value;
                OnPropertyChanged(nameof(SelectedZoneName));
            }
        }
        public string SelectedZoneNumber
        {
            get
            {
                return selectedZoneNumber;
            }
            set
            {
                selectedZoneNumber = value;
                OnPropertyChanged(nameof(SelectedZoneNumber));
            }
        }

        /// <summary>
        /// Holds the More button's image file name; EventsTabCommandAsync and
        /// DevicesTabCommandAsync switch it between the enabled and disabled icons.
        /// </summary>
        public string MoreIconImage
        {
            get
            {
                return moreIconImage;
            }
            set
            {
                moreIconImage = value;
                OnPropertyChanged("MoreIconImage");
            }
        }


        /// <summary>
        /// Set together with MoreIconImage in EventsTabCommandAsync to match the panel's connection
        /// state.
        /// </summary>
        public string RefreshImage
        {
            get
            {
                return refreshImage;
            }
            set
            {
                refreshImage = value;
                OnPropertyChanged("RefreshImage");
            }
        }


        public bool IsMoreButtonEnabled
        {
            get
            {
                return isMoreButtonEnabled;
            }
            set
            {
                isMoreButtonEnabled = value;
                OnPropertyChanged("IsMoreButtonEnabled");
            }
        }
        /// <summary>
        /// The zone count is kept as a string for display rather than as a number.
        /// </summary>
        public string ZoneListcount
        {
            get
            {
                return zoneListcount;
            }
            set
            {
                zoneListcount = value;
                this.RaisePropertyChanged(() => ZoneListcount);
            }
        }
        /// <summary>
        /// Assigning a new collection raises notification for ListOfZones; adds and removes inside
        /// the collection rely on ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<ZoneDetailsViewModel> ListOfZones
        {
            get
            {
                return listOfViewZones;
            }
            set
            {
                listOfViewZones = value;
                this.RaisePropertyChanged(() => ListOfZones);
            }

        }

        /// <summary>
        /// Runs GetZones each time the command executes.
        /// </summary>
        public ICommand ZoneCommand => new Command(async () => { await GetZones(); });
        #endregion
        #region private Methods

        /// <summary>
        /// Rebuilds ListOfEventLogs from AllEvents on the main thread. Each named filter keeps only
        /// the events whose category, cast to PlutoEventCategory, matches it; any other filter
        /// value, including All, keeps every event. For example, 10 events of which 3 are fire
        /// alarms give 3 events under Fire, and NumberofEventsText becomes "3 Events". Both busy
        /// flags are cleared at the end.
        /// </summary>
        private void EventFilterChanged()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoadingText = true;
                FetchingEventsString = "Applying Filter";
                // Building a new collection, instead of clearing the existing one, leaves
                // AllEvents intact even when it refers to the same collection that ListOfEventLogs
                // held before.
                ObservableCollection<EventDetailsViewModel> events = new ObservableCollection<EventDetailsViewModel>();
                foreach (EventDetailsViewModel obj in AllEvents)
                {
                    switch (Selectedeventfilter)
                    {
                        case EventFilters.Fire:
                            if ((PlutoEventCategory)obj.EventCategory == PlutoEventCategory.ev_cat_FIRE_ALARM)
                            {
                                events.Add(obj);
                            }
                            break;
                        case EventFilters.Fault:
                            if ((PlutoEventCategory)obj.EventCategory == PlutoEventCategory.ev_cat_FAULT)
                            {
                                events.Add(obj);
                            }
                            break;
                        case EventFilters.Disablement:
                            if ((PlutoEventCategory)obj.EventCategory == PlutoEventCategory.ev_cat_DISABLEMENT)
                            {
                                events.Add(obj);
                            }
                            break;
                        case EventFilters.Supervisory:
                            if ((PlutoEventCategory)obj.EventCategory == PlutoEventCategory.ev_cat_SUPERVISORY)
                            {
                                events.Add(obj);
                            }
                            break;
                        case EventFilters.Test:
                            if ((PlutoEventCategory)obj.EventCategory == PlutoEventCategory.ev_cat_WALK_TEST)
                            {
                                events.Add(obj);
                            }
                            break;
                        default:
                            events.Add(obj);
                            break;
                    }     

                }

                ListOfEventLogs = events;
                NumberofEventsText = ListOfEventLogs.Count.ToString() + " Events";
                IsBusy = false;
                IsLoadingText = false;
            });
        }

        /// <summary>
        /// Recomputes Continue/Skip visibility, then hides the label editor on the currently
        /// selected device view model.
        /// </summary>
        private void CloseCommandAsync(object obj)
        {
            EnableContinue();
            seleteDeviceDetailsViewModel.IsEditLabelVisible = false;
        }

        /// <summary>
        /// ListOfViewDevices is a collection of device groups. Continue is shown and Skip hidden as
        /// soon as any device in any group has LabelColor "#3B3B3B"; otherwise Skip is shown.
        /// </summary>
        private void EnableContinue()
        {
            if (ListOfViewDevices.Any(a => a.Any(device => device.LabelColor == "#3B3B3B")))
            {
                IsContinueVisible = true;
                IsSkipVisible = false;
            }
            else
            {
                IsContinueVisible = false;
                IsSkipVisible = true;
            }
        }


        /// <summary>
        /// Passes the whole PanelDetails object to the zone-assignment page.
        /// </summary>
        private async Task ContinueCommandAsync()
        {
            await NavigationService.NavigateToAsync(typeof(AssignZonesToDevicesPageViewModel), PanelDetails);
        }

        /// <summary>
        /// Refreshes the page on the main thread after data arrives from the panel. The device
        /// count is read from the first loop only. The panel record is then re-read from
        /// persistence, PanelDetails is replaced with the updated details, and the new object is
        /// marked connected, stamped with the current time (shown as MM/dd/yyyy), given the stored
        /// serial number and given the loop count.
        /// </summary>
        internal void ReloadDataAfterReceive()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (this.PanelDetails != null)
                {
                    // When PanelDetails is null or has no loops, the panel refresh is skipped, but
                    // the device list is still repopulated below.
                    var loops = DatabaseUtility.GetListOfLoops(this.PanelDetails.PanelPlutoModel);
                    if (loops != null && loops.Count > 0)
                    {
                        List<BaseDataModel> deviceModelList = DatabaseUtility.GetListOfDevices(loops[0]);
                        if (deviceModelList != null)
                        {
                            this.PanelDetails.NoOfDevices = deviceModelList.Count;
                        }
                        // Reads the panel by Id through the generic persistence "Get" operation;
                        // the result is cast directly to PanelModel.
                        PanelModel panelDBModel = (PanelModel)DataPersistence.PersistenceInstance.PerformOperation<PanelModel>(typeof(PanelDataAccess), "Get", this.PanelDetails.PanelPlutoModel.Id);
                        this.PanelDetails = DatabaseUtility.GetUpdatedPanelDetails(panelDBModel);
                        this.PanelDetails.IsPanelConnected = true;
                        this.PanelDetails.PanelPlutoModel.LastConnected = DateTime.Now;
                        this.PanelDetails.LastConnectedString = this.PanelDetails.PanelPlutoModel.LastConnected.ToString("MM/dd/yyyy");
                        this.PanelDetails.PanelSerialNumber = panelDBModel.SerialNumber;
                        this.PanelDetails.PanelPlutoModel.NoOfLoops = loops.Count;
                    }
                }
                // After the devices are repopulated, the first group is expanded and refreshed, if
                // any group exists.
                await PopupDevices();
                if (this.ListOfViewDevices != null && this.ListOfViewDevices.Count > 0)
                {
                    this.ListOfViewDevices[0].Expanded = true;
                    await RefreshDeviceView(this.ListOfViewDevices[0]);
                }
            });
        }
        private void SearchDevicesAsync()
        {
            //Kept empty
        }

        /// <summary>
        /// Acts only when the panel is connected. On platforms other than iOS, the native popup is
        /// anchored to the view passed as the parameter, and its options include "Export Events"
        /// only while the events page is visible and has at least one event. On iOS, an action
        /// sheet with Export Events and Cancel is shown no matter which tab is open or how many
        /// events exist.
        /// </summary>
        private void MoreInfoCommandAsync(object value)
        {
            if (PanelDetails.IsPanelConnected)
            {
                if (Device.RuntimePlatform != Device.iOS)
                {
                    Dictionary<string, Action> moreInfoOptions = new Dictionary<string, Action>();
                    if (IsEventsPageVisible && ListOfEventLogs.Count > 0)
                    {
                        moreInfoOptions.Add("Export Events", async () => { await ExportEvents(); });
                    }
                    DependencyService.Get<INativePopup>().DisplayNativePopup((View)value, moreInfoOptions);
                }
                else
                {
                    UserDialogs.Instance.ActionSheet(
                        new ActionSheetConfig()
                        .Add("Export Events", async () => { await ExportEvents(); })
                        .SetCancel());
                }
            }
        }

        /// <summary>
        /// Builds the name from the local time as month-day-year-hour-minute, using the 12-hour hh
        /// format with no AM/PM marker.
        /// </summary>
        private string CreateFileName()
        {
            return string.Format("EventsLogs{0:MM-dd-yyyy-hh:mm}.txt", DateTime.Now);
        }

        /// <summary>
        /// Exports the events currently listed, so an active filter limits what is written. The
        /// text has a header line, then one line per event with fields separated by two spaces.
        /// Each line starts with a running number from 1 rather than the event's own id, so the
        /// third line begins "3  ". The export service returns the file path, which is shown to the
        /// user and, if they choose SHARE, passed to the share dialog.
        /// </summary>
        private async Task ExportEvents()
        {

            DialogService.ShowLoading();
            string resultFilePath = string.Empty;

            System.Text.StringBuilder eventStrBuilder = new System.Text.StringBuilder();

            int sno = 1;
            string header = "EventId  Event Name  Event Date  Event Time  Event Details";
            eventStrBuilder.AppendLine(header);
            foreach (EventDetailsViewModel obj in ListOfEventLogs)
            {
                string devicesView = string.Format("{0}  {1}  {2}  {3}  {4}", sno, obj.EventName, obj.EventDate, obj.EventTime, obj.EventFromDeviceZone);
                eventStrBuilder.AppendLine(devicesView);
                sno++;
            }

            resultFilePath = await DependencyService.Get<IExportService>().WriteToFile(eventStrBuilder.ToString(), CreateFileName());
            DialogService.HideLoading();
            string panelEventExportMessages = "Events has been exported\n" + resultFilePath +
                "\nDo you want to share the file?";
            if (await DialogService.ConfirmAlertAsync(panelEventExportMessages,
                "Share Event Logs", "SHARE", "CANCEL"))
            {
                DependencyService.Get<IShareDialog>().Show(resultFilePath, "Share Panel Configuration File");
            }
        }


        /// <summary>
        /// Can be called from any thread: clears the busy flags and shows the toast on the main
        /// thread. An exception thrown while showing the toast is written to debug output and not
        /// rethrown.
        /// </summary>
        public void PopulateToastMessageToUI(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.IsLoadingText = false;
                this.IsBusy = false;
                try
                {
                    DialogService.ShowToast(message);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message, ex.StackTrace);
                }
            });
        }

        /// <summary>
        /// Clears the busy flags on the calling thread and shows an alert only while the page is
        /// visible. The alert task is not awaited, so the method returns at once.
        /// </summary>
        public void PopulateMessageToUI(string messagetitle, string message)
        {
            IsLoadingText = false;
            IsBusy = false;
            if (IsVisible)
            {
                DialogService.ShowAlertAsync(messagetitle, message, "OK");
            }
        }


        /// <summary>
        /// Proceeds only while AddButtonDisable is true and sets it to false straight away, which
        /// blocks a second run. Only the two limit-reached paths shown here set it back to true.
        /// </summary>
        async Task AddCommandAsync()
        {
            if (!AddButtonDisable)
            {
                return;
            }
            IsLoadingText = true;
            AddButtonDisable = false;
            if (IsZonesPageVisible)
            {
                // Each run on the zones tab subscribes this view model to "ZoneDetails" messages
                // again, so UpdateZone runs with every ZoneDetailsViewModel sent under that key.
                MessagingCenter.Subscribe<ZoneDetailsViewModel>(this, "ZoneDetails", async (zoneobj) =>
                {
                    await UpdateZone(zoneobj);
                });
                Device.BeginInvokeOnMainThread(async () =>
                {
                    int total = 0;

                    // Takes the highest zone number, or 0 when there are no zones. This value is
                    // used only for the limit check; a maximum equal to maxZonePlus is replaced by
                    // the number from another entry of the ordered list.
                    total = this.ListOfZones.Count > 0 ? this.ListOfZones.Max(a => a.ZoneDetailsPlutoModel.ZoneNumber) : 0;
                    if (total == maxZonePlus)
                    {
                        total = this.ListOfZones.OrderByDescending(x => x).Distinct().Skip(1).First().ZoneDetailsPlutoModel.ZoneNumber;
                    }
                    if (total < MAX_ZONE_NUMBER_LIMIT)
                    {
                        ZoneDetailsViewModel zoneDetails = new ZoneDetailsViewModel(new ZoneModel());
                        // The new zone's number comes from the store's GetNextAvailableZoneNumber
                        // for this panel, not from the maximum computed above. For example, zones
                        // 1, 2 and 5 pass the check with 5, but the new zone gets whatever number
                        // the store returns.
                        total = (int)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetNextAvailableZoneNumber", this.PanelDetails.PanelPlutoModel.Id);
                        zoneDetails.ZoneDetailsPlutoModel.ZoneNumber = total;
                        zoneDetails.ListOfAllDevicesViewModel = GetAllDevices();
                        await NavigationService.NavigateToAsync(typeof(AddZonePageViewModel), zoneDetails, this.PanelDetails, false);
                        IsLoadingText = false;
                    }
                    else
                    {
                        IsLoadingText = false;
                        // At the limit, the user is alerted and AddButtonDisable is restored so
                        // the add button can work again.
                        await DialogService.ShowAlertAsync("Zone creation has reached the maximum limit " + this.MAX_ZONE_NUMBER_LIMIT.ToString() + ".", "Zone Limit", "OK");
                        AddButtonDisable = true;
                    }
                });
            }
            else if (IsDevicePageVisible)
            {
                if (!IsDevFilterVisible)
                {
                    if (ListOfDevices != null && ListOfDevices.Count > 0)
                    {
                        // Sums the number after "Devices :" in each group's SubTitle; int.Parse
                        // throws if what remains is not an integer. For example, "Devices : 150"
                        // and "Devices : 48" give 198, which already equals the limit for a panel
                        // with one loop (1 × 198).
                        int totalDevices = ListOfDevices.Sum(item => int.Parse(item.SubTitle.Replace("Devices :", "").Trim()));
                        //792 is devices count for 4 loops(198 per loop)
                        if (totalDevices == 792 || (this.panelDetails.ListofLoops.Count * 198) == totalDevices)
                        {
                            // The alert is queued to the main thread, so AddButtonDisable is
                            // restored and the method returns before the alert appears.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Run(() => IsLoadingText = false);
                                await DialogService.ShowAlertAsync("The Panel has reached the maximum device configuration.\r\nPlease Edit or Delete devices to add more devices.", "Warning", "OK");
                            });
                            AddButtonDisable = true;
                            return;
                        }
                    }
                    // A new device starts on Loop 1 for both its detector and module models, and
                    // each model is linked to this panel's model.
                    DeviceDetailsViewModel deviceDetails = new DeviceDetailsViewModel(new DeviceDetailModel());        
                    deviceDetails.DetectorDeviceModel.LoopDetails = new LoopModel() { LoopDescription = "Loop 1", LoopNumber = 1 };
                    deviceDetails.DetectorDeviceModel.LoopDetails.PanelDetails = this.PanelDetails.PanelPlutoModel;
                    deviceDetails.ModulesDeviceModel.LoopDetails = new LoopModel() { LoopDescription = "Loop 1", LoopNumber = 1 };
                    deviceDetails.ModulesDeviceModel.LoopDetails.PanelDetails = this.PanelDetails.PanelPlutoModel;
                    await NavigationService.NavigateToAsync(typeof(CreateOrEditDevicePageViewModel), this.PanelDetails, deviceDetails);

                }
                else
                {
                    await DialogService.ShowAlertAsync("Please clear the filter and try adding the devices.", "Warning", "OK");
                }
            }
            // Clears the loading flag on every path that passes the guard. On the zones path this
            // runs before the queued main-thread work, which later clears the flag itself.
            IsLoadingText = false;
        }

        /// <summary>
        /// Goes back one level: from the I/O modules page to the device grid, from an input or
        /// output module detail page to the I/O modules page, and otherwise off this page, unless a
        /// panel communication appears to be running.
        /// </summary>
        public async Task BackCommandAsync()
        {
            
            if (IsIOModulesPageVisible)
            {
                IsIOModulesPageVisible = false;
                IsDevicePageVisible = true;
                IsDeviceGridVisible = true;
                IsProgZonePageVisible = false;
                IsZonesPageVisible = false;
                IsEventsPageVisible = false;
                IsHeaderInfoLayoutVisible = false;
                IsHeaderLayoutVisible = true;

                IsIOModulesPageNotVisibleForFooter = true;
            }
            else if (OutputModulesdetailsPageVisible || InputModulesdetailsPageVisible)
            {
                DeviceInfoName = "Onboard Module Settings";
                IsDevicePageVisible = false;
                IsDeviceGridVisible = false;
                IsProgZonePageVisible = false;
                IsZonesPageVisible = false;
                IsEventsPageVisible = false;
                InputModulesdetailsPageVisible = false;
                OutputModulesdetailsPageVisible = false;
                IsIOModulesPageVisible = true;
                IsHeaderInfoLayoutVisible = true;
                IsHeaderLayoutVisible = false;
                IsIOModulesPageNotVisibleForFooter = true;
            }
            else
            {
                //Ask for confirmation in case of fetching events 
                if (IsBusy && IsLoadingText)
                {
                    //Fetching Events/ Receiving commissioning profile
                    if (FetchingEventsString.Equals("Sending Commissioning Profile...") ||
                        FetchingEventsString.Equals("Receiving Commissioning Profile...") ||
                        FetchingEventsString.Equals("Receiving Events...")||
                        ReceivingEventsString.Contains("Fetching events"))
                    {
                        //Cancel the operation
                        if (await DialogService.ConfirmAlertAsync("Communication with panel is in progress. Please complete the communication to avoid data loss.",
                        "Warning", "ABORT", "CANCEL"))
                        {
                            //Proceed with cancelling the ongoing operation
                            IsLoadingText = false;
                            // On ABORT, the stored request is cancelled and its handle reset to 0.
                            IsBusy = false;
                            DeviceCommunicator.DeviceCommInstance.cancelCommand(mGetEventsRequest);
                            mGetEventsRequest = 0;
                        }
                        // Returns whether or not the user aborted, so leaving the page takes
                        // another back press.
                        return;
                    }
                }
                
                // Recomputes the device count from loops whose device lists are not null. For
                // example, loops holding 10 devices, no list, and 5 devices give 15; if no loop
                // qualifies, the count is 0.
                var total = this.PanelDetails.ListofLoops
                       .Where(l => l != null && l.ListofDevices != null)
                       .Select(l => l.ListofDevices.Count);
                if (total != null && total.Count() > 0)
                {
                    this.PanelDetails.NoOfDevices = total.Sum();
                }
                else
                {
                    this.PanelDetails.NoOfDevices = 0;
                }
                // Unsubscribes from events before navigating away.
                UnSubscribeAllEvents();

                await NavigationService.NavigateBackAsync();
            }
        }
        /// <summary>
        /// Opens the events tab. The More and refresh icons are enabled or disabled to match
        /// IsPanelConnected. Events come from the PanelDetails cache when it is non-empty,
        /// otherwise from persistence by panel Id; if neither has any, the no-events state is
        /// shown.
        /// </summary>
        public async Task EventsTabCommandAsync()
        {
            await Task.Run(() => IsLoadingText = true);
            IsHeaderLayoutVisible = true;
            IsSelectedDevicesLayoutVisible = false;
            IsProgZonePageVisible = false;
            IsSearchImageVisible = true;
            IsDevicePageVisible = false;
            IsZonesPageVisible = false;
            IsEventsPageVisible = true;
            IsDeviceGridVisible = false;
            IsLogZonePageVisible = false;
            Bar1Visibility = Bar2Visibility = false;
            ZoneHeaderHight = new GridLength(1, GridUnitType.Absolute);
            IsAddImageVisible = false;
            IsRefreshImageVisible = true;
            if (IsPanelConnected)
            {
                IsMoreButtonEnabled = true;
                MoreIconImage = "MoreIcon.png";
                RefreshImage = "refresh.png";
            }
            else
            {
                IsMoreButtonEnabled = false;
                MoreIconImage = "Moreverticaldisabled.png";
                RefreshImage = "refreshdisabled.png";
            }


            if (PanelDetails.ListOfEventLogs.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // ListOfEventLogs and AllEvents end up referring to the same collection, and
                    // the filter goes back to All. These assignments are queued, so they run after
                    // the method clears the loading flag.
                    this.ListOfEventLogs = this.PanelDetails.ListOfEventLogs;
                    this.AllEvents = ListOfEventLogs;
                    this.Selectedeventfilter = EventFilters.All;
                    NumberofEventsText = ListOfEventLogs.Count.ToString() + " Events";
                    this.NoEventsAvailable = false;
                    this.EventsAvailable = true;

                });

            }
            else
            {
                // The persistence result is cast to a list of PlutoEventDetails. A null or empty
                // result leads to the no-events state; a non-empty one is handed to
                // ParseEventsDetails.
                List<PlutoEventDetails> listOfEventLogs = (List<PlutoEventDetails>)DataPersistence.PersistenceInstance.PerformOperation<PlutoEventDetailsDataAccess>(typeof(PlutoEventDetailsDataAccess), "GetEventsByPanelId", this.PanelDetails.PanelPlutoModel.Id);
                if (null != listOfEventLogs && listOfEventLogs.Count > 0)
                {
                    this.ReceivingEventsString = "Loading Events...";
                    ParseEventsDetails(listOfEventLogs);
                }
                else
                {
                    this.NoEventsAvailable = true;
                    this.EventsAvailable = false;
                }
            }

            InputModulesdetailsPageVisible = false;
            OutputModulesdetailsPageVisible = false;
            IsIOModulesPageVisible = false;
            IsHeaderInfoLayoutVisible = false;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            await Task.Run(() => IsLoadingText = false);

        }

        /// <summary>
        /// Opens the devices tab: clears the filters and filter text, disables the More button, and
        /// awaits PopupDevices and then PopupOnBoardModules before the device page and grid are
        /// made visible, so both lists are filled first.
        /// </summary>
        public async Task DevicesTabCommandAsync()
        {
            IsLoadingText = true;
            Filters.Clear();
            IsDevFilterVisible = false;
            IsHeaderLayoutVisible = true;
            IsSelectedDevicesLayoutVisible = false;
            IsMoreButtonEnabled = false;
            MoreIconImage = "Moreverticaldisabled.png";
            IsSearchImageVisible = true;
            await PopupDevices();
            await PopupOnBoardModules();
            IsProgZonePageVisible = false;
            IsDevicePageVisible = true;
            IsZonesPageVisible = false;
            IsEventsPageVisible = false;
            IsDeviceGridVisible = true;
            IsLogZonePageVisible = false;
            IsAddImageVisible = true;
            IsRefreshImageVisible = false;
            Bar1Visibility = Bar2Visibility = false;
            ZoneHeaderHight = new GridLength(1, GridUnitType.Absolute);
            InputModulesdetailsPageVisible = false;
            OutputModulesdetailsPageVisible = false;
            IsIOModulesPageVisible = false;
            IsHeaderInfoLayoutVisible = false;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            FilterText = string.Empty;
            IsLoadingText = false;
        }
        #endregion
    }

}
