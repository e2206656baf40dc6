/*
 * Partial view model for a panel details page. It switches between the Events and Devices tabs,
 * exports the event log, and adds zones, patterns and devices. It also runs panel exchanges over
 * the Bluetooth communicator: reading events, checking panel capabilities, sending the stored
 * commissioning profile and receiving configuration. Each request resolves `ConnectedDeviceobj`,
 * falling back to the device parked as "ConnectedPanel", and stores the returned request id in a
 * field. `IsBusy` and the `FetchingEventsString`/`ReceivingEventsString` labels are shared state:
 * `BackCommandAsync` reads them to decide whether to warn the user and cancel pending requests
 * before leaving the page.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using HydraCrossPlatform;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.PopupControl;
using HydraCrossPlatform.Services.Interfaces;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.UIModels;
using BraneRen.Communicator;
using BraneRen.Communicator.CommandImplementors;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.CommissioningProfileAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model.GeneralOptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Zones = System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, HydraCrossPlatform.ViewModels.UIModels.DeviceDetailsViewModel>>;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PanelDetailsPageViewModel :ViewModelBase
    {
        #region properties
        /// <summary>
        /// Each property below writes its backing field and then raises PropertyChanged with its
        /// own name as a literal string. Renaming a property therefore also means editing that
        /// string, or bound views stop refreshing.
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
                OnPropertyChanged("IsRestOfZonesVisible");
            }
        }

        public bool IsLoadingText
        {
            get
            {
                return isLoadingText;
            }

            set
            {
                isLoadingText = value;
                OnPropertyChanged("IsLoadingText");
            }
        }

        public bool IsDelayPatternVisible
        {
            get
            {
                return isDelayPatternVisible;
            }

            set
            {
                isDelayPatternVisible = value;
                OnPropertyChanged("IsDelayPatternVisible");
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
                OnPropertyChanged("SelectedZoneName");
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
                OnPropertyChanged("SelectedZoneNumber");
            }
        }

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

        public string SelectedPatternNumber
        {
            get
            {
                return selectedPatternnumber;
            }

            set
            {
                selectedPatternnumber = value;
                OnPropertyChanged("SelectedPatternNumber");
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Does nothing unless `PanelDetails.IsPanelConnected` is true. The method only queues the
        /// event-log request and returns. The requestor is built with this view model, so the
        /// response is handled through it rather than here.
        /// </summary>
        private void RetieveEventsCommandAsync()
        {
            if (PanelDetails.IsPanelConnected)
            {
                FetchingEventsString = string.Empty;
                // `BackCommandAsync` treats any `ReceivingEventsString` starting with "Receiving"
                // as an exchange in progress, so this label makes leaving the page ask for
                // confirmation.
                ReceivingEventsString = "Receiving Events...";
                IsBusy = true;
                string cmd = ZenrerioAndroid.Communicator.CommandImplementor.GetEventsProfile.GET_EVENTS;
                IPayloadBuilder payload;
                IRequestor<Dictionary<int, EventDetails>> requestor;
                IResponseParser<Dictionary<int, EventDetails>> parser;
                CommunicationCommand<Dictionary<int, EventDetails>> consumerCommand;

                // Reuses the cached device when there is one. Otherwise it takes the parked
                // "ConnectedPanel" device. If both are null, a null device still goes into the
                // payload.
                if (ConnectedDeviceobj == null)
                {
                    var doobj = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                    if (doobj != null)
                    {
                        ConnectedDeviceobj = doobj;
                    }
                }
                payload = new GenericPayloadBuilder(new Dictionary<string, Object>() { { PayloadBuilder.DEVICE, ConnectedDeviceobj }, { PayloadBuilder.REQUEST_DATA, 2 }, { SendCommissioningProfile.LEVEL3ACCESS_CODE, PanelDetails.Level3AccessCode} });
                requestor = new DeviceEventRequestor<Dictionary<int, EventDetails>>(this);
                parser = new GetEventLogEntriesResParser();
                consumerCommand = new CommunicationCommand<Dictionary<int, EventDetails>>(cmd, payload, parser, requestor);
                // The request id is kept so `BackCommandAsync` can cancel this request and reset
                // the field to 0.
                mGetEventsRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(consumerCommand, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
            }

        }


        /// <summary>
        /// Shows only the events page and highlights the Events tab. The More and refresh icons use
        /// the view model's own `IsPanelConnected`, not `PanelDetails.IsPanelConnected` as the
        /// request methods do.
        /// </summary>
        public void EventsTabCommandAsync()
        {
            IsHeaderLayoutVisible = true;
            IsSelectedDevicesLayoutVisible = false;
            IsLogicPageVisible = false;
            IsSearchImageVisible = true;
            IsDevicePageVisible = false;
            IsZonesPageVisible = false;
            IsPatternPageVisible = false;
            IsEventsPageVisible = true;
            DevicesImage = "Devices.png";
            DevicesTextColor = "#606060";
            ZonesImage = "Zones.png";
            ZonesTextColor = "#606060";
            LogicImage = "Logic.png";
            LogicTextColor = "#606060";
            EventsImage = "EventLogactive.png";
            EventsTextColor = "#1792E5";

            IsDeviceGridVisible = false;
            Bar1Visibility = Bar2Visibility = false;
            // The zone header row is collapsed to a height of 1 absolute unit, not removed.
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
            // Events come from the list cached on `PanelDetails`; for example, 12 entries give "12
            // Events". When that list is empty, only the two availability flags change, and
            // `ListOfEventLogs` and `NumberofEventsText` keep their previous values.
            if (PanelDetails.ListOfEventLogs.Count > 0)
            {
                ListOfEventLogs = PanelDetails.ListOfEventLogs;
                NumberofEventsText = ListOfEventLogs.Count + " Events";
                NoEventsAvailable = false;
                EventsAvailable = true;
            }
            else
            {
                NoEventsAvailable = true;
                EventsAvailable = false;
            }
        }
        /// <summary>
        /// Shows only the devices page, highlights the Devices tab and disables the More button.
        /// `IsLoadingText` is raised and cleared within this same synchronous call.
        /// </summary>
        public void DevicesTabCommandAsync()
        {
            IsHeaderLayoutVisible = true;
            IsSelectedDevicesLayoutVisible = false;
            IsMoreButtonEnabled = false;
            MoreIconImage = "Moreverticaldisabled.png";
            IsLoadingText = true;
            IsSearchImageVisible = true;
            // Clearing first and then assigning `ViewsList[0]` reselects the first view. This
            // assumes `ViewsList` has at least one entry.
            SelectedView = null;
            SelectedView = ViewsList[0];
            IsLogicPageVisible = false;
            IsDevicePageVisible = true;
            IsZonesPageVisible = false;
            IsPatternPageVisible = false;
            IsEventsPageVisible = false;
            DevicesImage = "Devicesactive.png";
            DevicesTextColor = "#1792E5";
            ZonesImage = "Zones.png";
            ZonesTextColor = "#606060";
            LogicImage = "Logic.png";
            LogicTextColor = "#606060";
            EventsImage = "EventLog.png";
            EventsTextColor = "#606060";
            IsDeviceGridVisible = true;
            IsAddImageVisible = true;
            IsRefreshImageVisible = false;
            Bar1Visibility = Bar2Visibility = false;
            ZoneHeaderHight = new GridLength(1, GridUnitType.Absolute);
            IsLoadingText = false;
        }

        /// <summary>
        /// Everything runs inside a main-thread dispatch because it updates bound properties. It
        /// reloads loops from the database, then re-reads the panel from persistence and marks it
        /// connected now. Devices are then repopulated and the first device group is expanded and
        /// refreshed.
        /// </summary>
        internal void ReloadDataAfterReceive()
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                if (PanelDetails != null)
                {
                    var loops = DatabaseUtility.GetListOfLoops(PanelDetails.Id);
                    if (loops != null && loops.Count > 0)
                    {
                        var devices = DatabaseUtility.GetListOfDevices(loops[0].Id);
                        if (devices != null)
                        {
                            // Only devices of the first loop (`loops[0]`) are counted here.
                            PanelDetails.NoOfDevices = devices.Count;
                        }
                        var panelObj = (PanelDetailsModel)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelDetailsModel>(typeof(Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess.PanelAccess), "Get", new Object[] { PanelDetails.Id });
                        // `PanelDetails` is replaced by the rebuilt object, so the assignments
                        // below go onto the new instance, not the one read above.
                        PanelDetails = DatabaseUtility.GetUpdatedPanelDetails(panelObj);
                        PanelDetails.IsPanelConnected = true;
                        PanelDetails.LastConnected = DateTime.Now;
                        // `LastConnectedString` stores just the date part of the connection time,
                        // formatted as month/day/year.
                        PanelDetails.LastConnectedString = PanelDetails.LastConnected.ToString("MM/dd/yyyy");
                        PanelDetails.PanelSerialNumber = panelObj.SerialNumber;
                        PanelDetails.NumberOfLoops = loops.Count;
                    }
                }
                // Runs even when `PanelDetails` is null or has no loops, so the device list is
                // rebuilt either way.
                await PopupDevices();
                if (ListOfViewDevices != null && ListOfViewDevices.Count > 0)
                {
                    ListOfViewDevices[0].Expanded = true;
                    await RefreshDeviceView(ListOfViewDevices[0]);
                }
            });
        }


        private void SearchDevicesAsync()
        {

        }

        /// <summary>
        /// Shown only while the panel is connected. "Export Events" is the only possible entry,
        /// added when the events page is visible and has events; otherwise an empty menu is passed
        /// to the popup. `value` must be a `View`, or the cast throws.
        /// </summary>
        private void MoreInfoCommandAsync(Object value)
        {
            if (PanelDetails.IsPanelConnected)
            {
                Dictionary<string, Action> dict = new Dictionary<string, Action>();
                if (IsEventsPageVisible && ListOfEventLogs.Count > 0)
                {
                    dict.Add("Export Events", ExportEvents);
                }
                DependencyService.Get<INativePopup>().DisplayNativePopup((View)value, dict);

            }
        }
        private string CreateFileName()
        {
            // `hh` is the 12-hour clock with no AM/PM marker, and a colon separates hours and
            // minutes in the name.
            return $"EventsLogs{DateTime.Now:MM-dd-yyyy-hh:mm}.txt";
        }

        /// <summary>
        /// Writes a header line and then one line per event, with fields separated by two spaces.
        /// The file is written through the platform export service, then the user is offered to
        /// share the returned path.
        /// </summary>
        private async void ExportEvents()
        {
            DialogService.ShowLoading();
            string resultFilePath = string.Empty;
            StringBuilder exportContent = new StringBuilder();
            int id = 1;
            exportContent.AppendLine(string.Format("{0}  {1}  {2}  {3}  {4}", "EventId", "Event Name", "Event Date", "Event Time", "Event Details"));
            foreach (var item in ListOfEventLogs)
            {
                // `id` is a running number starting at 1 in list order, unrelated to any
                // identifier in the event itself.
                exportContent.AppendLine(string.Format("{0}  {1}  {2}  {3}  {4}", id, item.EventName, item.EventDate, item.EventTime, item.EventFromDeviceZone));
                id++;
            }
            resultFilePath = await DependencyService.Get<IExportService>().WriteToFile(exportContent.ToString(), CreateFileName());
            DialogService.HideLoading();
            var confirm = await DialogService.ConfirmAlertAsync("Events has been exported\n" + resultFilePath + "\nDo you want to share the file?", "Share Event Logs", "SHARE", "CANCEL");
            if (confirm)
            {
                DependencyService.Get<IShareDialog>().Show(resultFilePath, "Share Panel Configuration File");
            }
        }
        #endregion
        /// <summary>
        /// Loads the stored `CommissioningProfile` for `PanelDetails.Id` and sends it, with the
        /// SEND_CONFIG action and the level-3 access code. `BackCommandAsync` matches the status
        /// text set here exactly, so leaving mid-send asks for confirmation.
        /// </summary>
        public void SendCommissioningProfileToPanel()
        {
            IsBusy = true;
            ReceivingEventsString = string.Empty;
            FetchingEventsString = "Sending Commissioning Profile...";

            string cmd = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;

            if (ConnectedDeviceobj == null)
            {
                var doobj = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                if (doobj != null)
                {
                    ConnectedDeviceobj = doobj;
                }
            }
            Dictionary<string, Object> dict = new Dictionary<string, Object>();
            dict.Add(PayloadBuilder.DEVICE, ConnectedDeviceobj);
            dict.Add(SendCommissioningProfile.PROFILE_ACTION, ProfileAction.SEND_CONFIG);
            dict.Add(SendCommissioningProfile.LEVEL3ACCESS_CODE, PanelDetails.Level3AccessCode);
            // The profile is read from persistence at send time, so whatever was last saved for
            // this panel is what goes to the panel.
            var temp = (CommissioningProfile)DataPersistence.HydraPersistenceInstance.PerformOperation<CommissioningProfile>(typeof(CommissioningProfileAccess), BaseDataAccess.GET, new object[] { PanelDetails.Id });
            dict.Add(PayloadBuilder.REQUEST_DATA, temp);

            IPayloadBuilder payload;
            IRequestor<CommissioningProfile> requestor;
            IResponseParser<CommissioningProfile> parser;
            CommunicationCommand<CommissioningProfile> consumerCommand;

            payload = new GenericPayloadBuilder(dict);
            requestor = new CommissionProfileRequestor<CommissioningProfile>(this);
            parser = new GetGeneralOptionResParser();
            consumerCommand = new CommunicationCommand<CommissioningProfile>(cmd, payload, parser, requestor);
            // Kept so `BackCommandAsync` can cancel the send.
            mSendCommissionRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(consumerCommand, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }

        /// <summary>
        /// Runs on the main thread and shows the panel's fitted loop count beside the app's
        /// `NumberOfLoops`. CONTINUE passes the same capabilities on to `PreConfigCheck`, and
        /// CANCEL just clears `IsBusy`.
        /// </summary>
        public void PopulateConfirmationdMessageToUI(PanelCapabilities pc)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var confirmSend = await DialogService.ConfirmAlertAsync($"No. of Loops in panel is {pc.NoOfLoopsFitted} , and No. of Loops in App is {PanelDetails.NumberOfLoops}.\r\nDo you want to continue sending the configuration?", "Loops Mismatch", "CONTINUE", "CANCEL");
                if (confirmSend)
                {
                    PreConfigCheck(pc);
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Clears `IsBusy` on the main thread before showing the toast. Any exception from the
        /// snackbar service is swallowed, so a failed toast never propagates from this callback.
        /// </summary>
        public void PopulateToastMessageToUI(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
                try
                {
                    DependencyService.Get<INativeSnackBarPopup>().ShowToast(message);
                }
                catch (Exception)
                {
                }
            });
        }
        /// <summary>
        /// The address check applies only when the panel reports exactly 49 and 149 as its limits;
        /// any other pair sends at once. In that case loop 0's device addresses are parsed with
        /// `Convert.ToInt32`, so a non-numeric address throws. Devices at 50–99 or 150–198 make the
        /// user confirm first. For example, an address of 60 triggers the prompt, while 120 does
        /// not.
        /// </summary>
        public void PreConfigCheck(PanelCapabilities pc) {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (pc.PreConfigMaxSensor == 49 && pc.PreConfigMaxModule == 149)
                {
                    // Assumes `ListofLoops` has at least one loop. Only the first loop's devices
                    // are examined.
                    var dev1 = PanelDetails.ListofLoops[0].ListofDevices.Where(dev => (Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 49 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 100)).ToList();
                    var dev2 = PanelDetails.ListofLoops[0].ListofDevices.Where(dev => (Convert.ToInt32(dev.DeviceModel.DeviceAddress) > 149 && Convert.ToInt32(dev.DeviceModel.DeviceAddress) < 199)).ToList();
                    if (dev1.Count > 0 || dev2.Count > 0)
                    {
                        var confirmSend = await DialogService.ConfirmAlertAsync($"Connected panel supports only 1 Loop with sensor address from 1-49, module address from 101-149. Remaining device data will not be transferred.\r\nDo you want to continue?", "PreConfig Mismatch", "CONTINUE", "CANCEL");
                        if (confirmSend)
                        {
                            IsBusy = true;
                            SendCommissioningProfileToPanel();
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        // `IsBusy` is raised here and again inside
                        // `SendCommissioningProfileToPanel`.
                        IsBusy = true;
                        SendCommissioningProfileToPanel();
                    }
                }
                else
                {
                    IsBusy = true;
                    SendCommissioningProfileToPanel();
                }
            });
        }
        /// <summary>
        /// Clears `IsBusy` immediately but shows the alert only while the page is visible. The
        /// alert task is not awaited.
        /// </summary>
        public void PopulateMessageToUI(string messagetitle, string message)
        {
            IsBusy = false;
            if (IsVisible)
            {
                DialogService.ShowAlertAsync(messagetitle, message, "OK");
            }
        }
        /// <summary>
        /// Uses the same command name as the send, but with the PANEL_LEVEL3_CHECK action and
        /// neither access code nor request data. It expects a `PanelCapabilities` result. Its
        /// status text "Checking for commission mode..." is not one of the labels
        /// `BackCommandAsync` matches.
        /// </summary>
        private void CheckPanelLevel3Enabled()
        {
            IsBusy = true;
            ReceivingEventsString = string.Empty;
            FetchingEventsString = "Checking for commission mode...";
            string cmd = SendCommissioningProfile.SEND_COMMISSIONING_PROFILE;

            if (ConnectedDeviceobj == null)
            {
                var doobj = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                if (doobj != null)
                {
                    ConnectedDeviceobj = doobj;
                }
            }

            IPayloadBuilder payload;
            IRequestor<PanelCapabilities> requestor;
            IResponseParser<PanelCapabilities> parser;
            CommunicationCommand<PanelCapabilities> consumerCommand;

            payload = new GenericPayloadBuilder(new Dictionary<string, Object>() { { PayloadBuilder.DEVICE, ConnectedDeviceobj }, { SendCommissioningProfile.PROFILE_ACTION, ProfileAction.PANEL_LEVEL3_CHECK } });
            requestor = new CheckPanelLevel3Enabled<PanelCapabilities>(this);
            parser = new GetPanelCapabilitiesResParser();
            consumerCommand = new CommunicationCommand<PanelCapabilities>(cmd, payload, parser, requestor);
            mCheckLevel3Request = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(consumerCommand, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }
        /// <summary>
        /// When the panel already holds devices offline, the user must confirm that the read will
        /// replace them; CANCEL only clears `IsBusy`. With zero devices the read starts without
        /// asking.
        /// </summary>
        private void ReceiveConfigurationToPanel()
        {
            if (PanelDetails.NoOfDevices > 0)
            {

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var confirmReceive = await DialogService.ConfirmAlertAsync("Read configuration will replace the offline data with the panel data.", "Warning", "REPLACE", "CANCEL");
                    if (confirmReceive)
                    {
                        ReceiveConfigFromPanel();
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
            }
            else
            {
                ReceiveConfigFromPanel();
            }
        }

        /// <summary>
        /// Requests the commissioning profile with the RECEIVE_CONFIG action, the level-3 access
        /// code and the panel's Id as request data. The command is typed to a bool result. The
        /// status text matches one `BackCommandAsync` checks.
        /// </summary>
        private void ReceiveConfigFromPanel()
        {
            IsBusy = true;
            ReceivingEventsString = string.Empty;
            FetchingEventsString = "Receiving Commissioning Profile...";
            string cmd = ReceiveCommissioningProfile.RECEIVE_COMMISSIONING_PROFILE;
            IPayloadBuilder payload;
            IRequestor<bool> requestor;
            IResponseParser<bool> parser;
            CommunicationCommand<bool> consumerCommand;

            if (ConnectedDeviceobj == null)
            {
                var doobj = DeviceParking.DeviceParkingInstance.getParkedDevice("ConnectedPanel");
                if (doobj != null)
                {
                    ConnectedDeviceobj = doobj;
                }
            }
            payload = new GenericPayloadBuilder(new Dictionary<string, Object>() { { PayloadBuilder.DEVICE, ConnectedDeviceobj },
                { ReceiveCommissioningProfile.PROFILE_ACTION, ProfileAction.RECEIVE_CONFIG },
                { ReceiveCommissioningProfile.LEVEL3ACCESS_CODE, PanelDetails.Level3AccessCode},
                { PayloadBuilder.REQUEST_DATA, PanelDetails.Id}});
            requestor = new ReceiveCommissioningProfileRequestor<bool>(this);
            parser = new GetAccessCodeResParser();
            consumerCommand = new CommunicationCommand<bool>(cmd, payload, parser, requestor);
            mReceiveCommissionRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(consumerCommand, ZenrerioBluetoothCommunicator.COMMUNICATOR_NAME);
        }

        /// <summary>
        /// `AddButtonDisable` works as an entry guard: it must be true to proceed and is set false
        /// at once. In the code shown here, it is set back to true only on the max-devices path.
        /// The pattern branch sits inside the zones check, so it needs both `IsZonesPageVisible`
        /// and `IsPatternPageVisible` to be true.
        /// </summary>
        private async void AddCommandAsync()
        {
            if (AddButtonDisable)
            {
                IsLoadingText = true;
                AddButtonDisable = false;
                if (IsZonesPageVisible)
                {
                    if (IsPatternPageVisible)
                    {
                        // The subscription is made before the add screen opens, so the
                        // "PatternsDetails" message sent back is delivered to `PatternsUpdate`.
                        MessagingCenter.Subscribe<PatternsDetailsViewModel>(this, "PatternsDetails", PatternsUpdate);
                        // The new pattern takes the next free number and the panel's devices.
                        Device.BeginInvokeOnMainThread(OnAddPattern);
                    }
                    else
                    {
                        // Subscribes `UpdateZone` to "ZoneDetails" before opening the add-zone
                        // flow. `UnSubscribeAllEvents` in `BackCommandAsync` runs when leaving the
                        // page.
                        MessagingCenter.Subscribe<ZoneDetailsViewModel>(this, "ZoneDetails", UpdateZone);
                        // The new zone takes the next free number and the panel's devices.
                        Device.BeginInvokeOnMainThread(OnAddZone);
                    }
                }
                else if (IsDevicePageVisible)
                {
                    // Totals the devices across every inner collection of `ListOfDevices`.
                    var deviceCount = ListOfDevices.Sum(json => json.Count);
                    // Blocks adding at a total of 792, or when the total equals 198 per loop. For
                    // example, with 2 loops, 396 devices are blocked and 395 are allowed.
                    if (deviceCount == 792 || panelDetails.ListofLoops.Count * 198 == deviceCount)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DialogService.ShowAlertAsync("Max Devices Reached", "You cannot add more devices", "OK");
                        });
                        AddButtonDisable = true;
                        return;
                    }
                    // The new device defaults to a loop named "Loop 1" linked to the current
                    // panel, and is passed to the create/edit page for completion.
                    DeviceDetailsViewModel deviceDetail = new DeviceDetailsViewModel(new DeviceDetailModel());
                    deviceDetail.DeviceModel.LoopDetails = new LoopDetailsModel()
                    {
                        LoopName = "Loop 1"
                    };
                    deviceDetail.DeviceModel.LoopDetails.panelDetails = (PanelDetailsModel)PanelDetails;
                    await NavigationService.NavigateToAsync(typeof(CreateOrEditDevicePageViewModel), PanelDetails, deviceDetail, null);
                }
                // Cleared only after the navigation call completes; the max-devices path returns
                // before reaching this line.
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// While busy with a matching exchange label, asks before leaving. ABORT cancels the three
        /// stored requests and zeroes their ids, CANCEL leaves them running, and both return
        /// without navigating. Otherwise it recomputes the device count, unsubscribes from messages
        /// and navigates back.
        /// </summary>
        public async void BackCommandAsync()
        {
            if (IsBusy)
            {
                // Both label strings must be non-null whenever `IsBusy` is true, because `Equals`
                // and `StartsWith` are called on them directly.
                if (FetchingEventsString.Equals("Sending Commissioning Profile...") || FetchingEventsString.Equals("Receiving Commissioning Profile...") || FetchingEventsString.Equals("Receiving Events...") || ReceivingEventsString.StartsWith("Receiving") || ReceivingEventsString.Contains("Fetching events"))
                {
                    var confirmAbort = await DialogService.ConfirmAlertAsync("Communication with panel is in progress. Please complete the communication to avoid data loss.", "Warning", "ABORT", "CANCEL");
                    if (confirmAbort)
                    {
                        IsBusy = false;
                        Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                        Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                        Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mGetEventsRequest);
                        // Zeroed after cancelling so later cancels are not sent for requests that
                        // have already been cancelled.
                        mReceiveCommissionRequest = mSendCommissionRequest = mGetEventsRequest = 0;
                    }
                    return;
                }
            }
            // Loops that are null or have a null device list are skipped. For example, loops with
            // 10 and 5 devices plus one null loop give 15.
            var filterLoops = from l in PanelDetails.ListofLoops where l != null && l.ListofDevices != null select l.ListofDevices.Count;
            // The query is never null. When no loop qualifies, `Count()` is 0 and `NoOfDevices` is
            // set to 0.
            if (filterLoops != null && filterLoops.Count() > 0)
            {
                PanelDetails.NoOfDevices = filterLoops.Sum();
            }
            else
            {
                PanelDetails.NoOfDevices = 0;
            }
            // Message subscriptions are removed before navigating back.
            UnSubscribeAllEvents();
            await NavigationService.NavigateBackAsync();
        }
    }
}
