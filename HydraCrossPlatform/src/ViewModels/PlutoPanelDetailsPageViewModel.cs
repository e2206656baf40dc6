/*
 * Keeps the state of a panel details page and updates it in response to lifecycle calls and
 * MessagingCenter messages. The constructor subscribes handlers for filter, device, zone, logic
 * zone and fan control messages, and UnSubscribeAllEvents removes those registrations again.
 * OnSleep cancels an event fetch that is still outstanding and records that it was interrupted,
 * and OnResume then queues a transfer-interrupted message with a retry option. UpdateLoopDetails
 * fills the device list of each empty loop from the database. OnZoneChanged saves reassigned zones
 * and hands the devices to the same path that DeviceEdited messages use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using System.Diagnostics;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using HydraCrossPlatform.ViewModels.UIModels;
using Microsoft.AppCenter.Crashes;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        #region Pageproperties
        /// <summary>
        /// OnSleep sets this flag when it cancels a pending events request, and OnResume reads and
        /// clears it, so the interruption is reported once per sleep that cancelled a request.
        /// </summary>
        bool mbIsCommunicationInterrupted = false;
       
        private ObservableCollection<string> deviceZoneList;
        private ObservableCollection<string> inputActionList;
       
        /// <summary>
        /// This value is one more than MAX_ZONE_NUMBER_LIMIT below, which is 160.
        /// </summary>
        private readonly int maxZonePlus = 161;
        private readonly int MAX_ZONE_NUMBER_LIMIT = 160;
        private object lockobj = new object();
        private bool noEventsAvailable = true;
        private bool isIOModulesPageNotVisible = true;
        private string panelName = string.Empty;
        private DateTime createdTimeStamp = DateTime.Now;
        private DateTime modifiedTimeStamp = DateTime.Now;
        private int segmentcontrolSelectedItem;
        private int segmentIOcontrolSelectedItem;
        private bool isDevicePageVisible = true;
        private bool isZonesListPageVisible = true;
        private bool eventsAvailable;
        private string fetchingEventsString = "Loading...";
        private string receivingEventsString = string.Empty;
        private string noProgZoneListText = string.Empty;
        private bool isFilterVisible;
        private string numberofEventsText = "0 Events";
        bool isDevFilterVisible;
        private DeviceDetailsViewModel seleteDeviceDetailsViewModel;
        private PanelSiteViewModel panelDetails;
        private string loop1Name;
        private string loop2Name;
        private string loop3Name;
        private string loop4Name;
        private bool loop1Visibility;
        private bool loop2Visibility;
        private bool loop3Visibility;
        private bool loop4Visibility;
        private bool bar1Visibility;
        private bool bar2Visibility;
        private bool bar3Visibility;
        private bool bar4Visibility;
        private GridLength loop1Width;
        private GridLength loop2Width;
        private GridLength loop3Width;
        private GridLength loop4Width;
        private bool isContinueVisible;
        private bool isSkipVisible;
        private bool isDeviceLableVisible;
        private bool isDeviceGridVisible;
        private bool isMigrated;
        private int projectID;
        private int appVersion;
        private bool inputModulesdetailsPageVisible;
        private bool outputModulesdetailsPageVisible;
        private bool isZonesPageVisible;
        private bool isProgZonePageVisible;
        private bool isEventsPageVisible;
        private bool isLogZonePageVisible;
        private bool isSendingProgressVisible;
        private bool noProgZoneListTextVisible;
        private EventFilters selectedeventfilter;
        private ObservableCollection<EventDetailsViewModel> listOfEventLogsDB;
        private bool isRelayMode;
        private bool isAreMode;
        private ObservableCollection<EventDetailsViewModel> listOfEventLogs;
        private int tabBarSlectedIndex;
        private bool isMoreButtonEnabled;
        private GridLength zoneHeaderHight;
        private bool zoneBarVisibility;
        private Font zoneListFont;
        private bool isProgzoneCopied;
        private bool isSilenceChecked;
        private bool isFireTripLatchingChecked;
        private int logicZoneNumber;
        private bool isULPanel;
        private bool isSupervisoryChecked;
        private bool isEvacuationChecked;
        private bool isPulseChecked;
        private int selectedDeviceCount;
        private bool isSelectedDevicesLayoutVisible;
        private bool canEditDeviceCmdExec;
        private bool isRefreshImageVisible;
        private bool checkbasedeviceslistChanged;
        private ObservableCollection<string> relayModeList;
        private int assignedRelayModeIndex;
        private string assignedRelayMode;
        private PlutoViewModel.UIModels.OnBoardInputModulesViewModel selectedOnboardInputModules;
        private PlutoViewModel.UIModels.OnBoardOutputModulesViewModel selectedOnboardOutputModules;
        private bool onBoardOutputVisibility;
        private Font onBoardInputFont;
        private Font onBoardOutputFont;
        private bool isOnBoardOutputPageVisible;
        private bool isIOModulesPageVisible;
        private ObservableCollection<LogicZoneViewModel> logicZonesList;
        private List<EventFilters> eventfilterList = new List<EventFilters>();
        ObservableCollection<EventDetailsViewModel> AllEvents = new ObservableCollection<EventDetailsViewModel>();
        private string deviceInfoName = string.Empty;
        private string assignedZone = string.Empty;
        private string assignedInputAction = string.Empty;
        private bool inputActionPickerEnabled = true;
        private bool isRestOfZonesVisible = true;
        private string selectedZoneName = string.Empty;
        private string selectedZoneNumber = string.Empty;
        private string moreIconImage = "MoreIcon.png";
        private string refreshImage = "refresh.png";
        private string zoneListcount = "0 zones";
        ObservableCollection<ZoneDetailsViewModel> listOfViewZones = new ObservableCollection<ZoneDetailsViewModel>();
        DeviceDetailsViewModel ProgZoneModule = new DeviceDetailsViewModel(new Honeywell.EVVOTRO.Tools.PlutoModels.Model.ModulesModel());
        private string CopiedProgZoneModule = string.Empty;
        private ObservableCollection<ProgZoneMapModel> CopiedProgZoneMapModel = new ObservableCollection<ProgZoneMapModel>();
        private int CopiedProgZoneModuleHeight = 75;
        private bool isAddImageVisible = true;
        private ObservableCollection<DeviceDetailsViewModel> listOfProgZonesDevices = new ObservableCollection<DeviceDetailsViewModel>();
        
        ObservableCollection<MoreDevicesUIViewModel> listOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>();
        /// <summary>
        /// Only this class can replace the list, and it starts empty, so readers do not get null
        /// before it is first assigned.
        /// </summary>
        public List<MoreDevicesUIViewModel> BasedeviceList { get; private set; } = new List<MoreDevicesUIViewModel>();
        
        private bool isHeaderLayoutVisible = true;
        ObservableCollection<PlutoViewModel.UIModels.OnBoardInputModulesViewModel> listOfOnBoardInputDevices = new ObservableCollection<PlutoViewModel.UIModels.OnBoardInputModulesViewModel>();
        ObservableCollection<PlutoViewModel.UIModels.OnBoardOutputModulesViewModel> listOfOnBoardOutputDevices = new ObservableCollection<PlutoViewModel.UIModels.OnBoardOutputModulesViewModel>();
        private List<IDeviceFilter> filters;
        private List<IDeviceFilter> progZonefilters;
        private string progZonefilterText = String.Empty;

        /// <summary>
        /// These values come from the app resources. OnZoneChanged uses CHANGE_ZONE_CONST to reset
        /// ChangeZoneText after a zone assignment.
        /// </summary>
        string CHANGE_ZONE_CONST = StringResources.AppResources.cahngezonedelete;
        string CLEAR_ZONE_CONST = StringResources.AppResources.clear;

        #endregion Pageproperties

        #region constructor
        /// <summary>
        /// Each instance registers its message handlers as soon as it is created. They remain
        /// active until UnSubscribeAllEvents is called for this instance.
        /// </summary>
        public PlutoPanelDetailsPageViewModel()
        {
            SubscribeEvents();
        }
        #endregion constructor

        #region Public setters and getters
        List<Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel> listOfLoops = new List<Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel>();
        ObservableCollection<DeviceDetailsViewModel> ListOfProgZonesDevicesdummy = new ObservableCollection<DeviceDetailsViewModel>();

        /// <summary>
        /// The getter creates an empty collection on first read so bindings never see null. That
        /// lazy creation raises no change notification; only the setter does.
        /// </summary>
        public ObservableCollection<string> DeviceZoneList
        {
            get
            {
                if (deviceZoneList == null)
                {
                    deviceZoneList = new ObservableCollection<string>();
                }
                return deviceZoneList;
            }
            set
            {
                deviceZoneList = value;
                RaisePropertyChanged(() => DeviceZoneList);
            }
        }

        /// <summary>
        /// The getter creates the collection lazily in the same way as DeviceZoneList, and only
        /// assigning through the setter notifies bindings.
        /// </summary>
        public ObservableCollection<string> InputActionList
        {
            get
            {
                if (inputActionList == null)
                {
                    inputActionList = new ObservableCollection<string>();
                }
                return inputActionList;
            }
            set
            {
                inputActionList = value;
                RaisePropertyChanged(() => InputActionList);
            }
        }
        #endregion Public setters and getters

        #region private variables
        /// <summary>
        /// This starts as true, and OnPageAppeared sets AddButtonDisable back to true each time the
        /// page appears.
        /// </summary>
        bool addButtonDisable = true;
        private bool isHeaderInfoLayoutVisible;
        private string filterText;

        List<Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel> ListOfZonesForPanel = new List<Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel>();
        string currentLoopName;
        private bool isSearchImageVisible;
        bool isAddButtonEnabled;

        private bool isSearchLayoutVisible;
        bool isMoreDeviceHeaderTapped = false;
        bool isChangeZone = false;
        string changeZoneText;
        bool CanDeleteDevice;
        private string progZonesText = String.Empty;
        private string progZonesButtonText = StringResources.AppResources.addprogzone;
        private int progZoneDeviceGridHeight = 50;
        bool onBoardInputeBarVisibility = true;
        bool isPanelConnected = false;
        /// <summary>
        /// Zero means no events request is outstanding. A nonzero value is the request id that
        /// OnSleep passes to cancelCommand.
        /// </summary>
        private int mGetEventsRequest = 0;
        private bool isOnBoardInputPageVisible = true;
        #endregion private variables

        #region public methods
        /// <summary>
        /// The base handler runs first, and then any outstanding events request is cancelled.
        /// </summary>
        public override void OnSleep()
        {
            base.OnSleep();
            if (mGetEventsRequest != 0)
            {
                DeviceCommunicator.DeviceCommInstance.cancelCommand(mGetEventsRequest, null);
                // The id is reset so that a second OnSleep does not cancel the same request again.
                // The interruption flag that follows is what OnResume acts on.
                mGetEventsRequest = 0;
                mbIsCommunicationInterrupted = true;
            }
        }
        public override void OnResume()
        {
            base.OnResume();
            // This does nothing unless OnSleep actually cancelled a request.
            if (mbIsCommunicationInterrupted)
            {
                // The message is marshalled to the main thread because it updates the UI.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    PopulateMessageToUI(StringResources.AppResources.transferInterrupted, StringResources.AppResources.retry);
                });
                // The flag is cleared as soon as the message is queued, not after it is shown, so
                // a repeated OnResume does not queue it a second time.
                mbIsCommunicationInterrupted = false;
            }
        }
        public override async Task OnPageAppeared()
        {
            AddButtonDisable = true;
            // Awaiting the one-millisecond delay makes the method yield before it completes, after
            // AddButtonDisable has already been set.
            await Task.Delay(1);
           
        }
        #endregion

        #region Private Methods

        internal void SubscribeEvents()
        {
            // MessagingCenter takes a plain Action, so this async lambda runs as async void. The
            // sender returns as soon as ApplyFilters first awaits, and it does not wait for the
            // filtering to finish.
            MessagingCenter.Subscribe<List<IDeviceFilter>>(this, "ApplyFilters", async (obj) =>
            {
                await ApplyFilters(obj);
            });
            MessagingCenter.Subscribe<List<IDeviceFilter>>(this, "ProgZoneApplyFilters", async (obj) =>
            {
                await ApplyProgZoneFilters(obj);
            });
            // A method group is passed here, so CheckFilterCommand runs synchronously on the
            // thread that sends the message.
            MessagingCenter.Subscribe<string>(this, "CheckFilter", CheckFilterCommand);
            MessagingCenter.Subscribe<string>(this, "DevCheckFilter", async (obj) =>
            {
                await CheckDeviceFilterCommand(obj);
            });
            // Device add, edit and zone assignment messages each carry a list of
            // DeviceDetailsViewModel. Because MessagingCenter also matches on the message name,
            // each one reaches only its own handler.
            MessagingCenter.Subscribe<List<DeviceDetailsViewModel>>(this, "DeviceAdded", async (obj) =>
            {
                await OnDeviceAdded(obj);
            });

            // Both module-edit handlers are passed as method groups and run synchronously when the
            // message is sent.
            MessagingCenter.Subscribe<DeviceDetailsViewModel>(this, "OutPutModuleEdited", OnOutPutModuleEdited);

            MessagingCenter.Subscribe<List<ProgZoneMapModel>>(this, "OnBoardOutPutModuleEdited", OnBoardOutPutModuleEdited);
            MessagingCenter.Subscribe<List<DeviceDetailsViewModel>>(this, "DeviceEdited", async (obj) =>
            {
                await OnDeviceEdited(obj);
            });
             MessagingCenter.Subscribe<List<DeviceDetailsViewModel>>(this, "ZoneAssigned", async (obj) =>
            {
                await OnZoneChanged(obj);
            });

            // The string payload is ignored, and any ZoneScreenClosed message closes the
            // selection.
            MessagingCenter.Subscribe<string>(this, "ZoneScreenClosed", (s) =>
            {
                CloseSelectCommandAsync();
            });

            // Only the exact payload "TurnedOff" changes state. Any other value leaves
            // IsPanelConnected unchanged, and nothing in this handler sets it back to true.
            MessagingCenter.Subscribe<string>(this, "BLEAdapterStatus", (sender) =>
            {
                if (sender.Equals("TurnedOff"))
                {
                    IsPanelConnected = false;
                }
            });
           
            // This overload matches only messages sent by a LogicZoneDetailsPageViewModel, and the
            // int argument is the id of the edited logic zone.
            MessagingCenter.Subscribe<LogicZoneDetailsPageViewModel, int>(this, "LogicZoneEdited", async (sender, logicZoneId) =>
            {
                await LogicZoneUpdated(logicZoneId);
            });
            // Fan control edits are matched by their ProgrammableGroupsPageViewModel sender and
            // carry no payload. PopupDevices is awaited on every such message.
            MessagingCenter.Subscribe<ProgrammableGroupsPageViewModel>(this, "FanControlEdited", async (sender) =>
            {
                await PopupDevices();
            });
        }


        /// <summary>
        /// Each Unsubscribe must use the same type arguments and message name as its Subscribe,
        /// because MessagingCenter finds a registration by those together with the subscriber.
        /// </summary>
        internal void UnSubscribeAllEvents()
        {
            MessagingCenter.Unsubscribe<List<IDeviceFilter>>(this, "ApplyFilters");
            MessagingCenter.Unsubscribe<List<IDeviceFilter>>(this, "ProgZoneApplyFilters");
            MessagingCenter.Unsubscribe<List<DeviceDetailsViewModel>>(this, "DeviceAdded");
            MessagingCenter.Unsubscribe<List<DeviceDetailsViewModel>>(this, "DeviceEdited");
            MessagingCenter.Unsubscribe<List<DeviceDetailsViewModel>>(this, "ZoneAssigned");
            MessagingCenter.Unsubscribe<string>(this, "ZoneScreenClosed");
            MessagingCenter.Unsubscribe<DeviceDetailsViewModel>(this, "OutPutModuleEdited");
            MessagingCenter.Unsubscribe<string>(this, "CheckFilter");
            MessagingCenter.Unsubscribe<string>(this, "DevCheckFilter");
            MessagingCenter.Unsubscribe<LogicZoneDetailsPageViewModel, int>(this, "LogicZoneEdited");
            MessagingCenter.Unsubscribe<ProgrammableGroupsPageViewModel>(this, "FanControlEdited");
        }

        /// <summary>
        /// Only loops whose ListofDevices is empty are loaded, so calling this again does not add
        /// duplicates. A loop that already has devices keeps them, even if the database has changed
        /// since.
        /// </summary>
        private void UpdateLoopDetails()
        {
            foreach (LoopDetailsViewModel loop in PanelDetails.ListofLoops)
            {
                if (loop.ListofDevices.Count <= 0)
                {
                    // Only DetectorsModel and ModulesModel entries are wrapped; any other type of
                    // model returned for the loop is skipped.
                    foreach (BaseDataModel dev in DatabaseUtility.GetListOfDevices(loop.LoopPlutoModel))
                    {
                        if (dev is DetectorsModel)
                    {
                        DeviceDetailsViewModel detectorViewDevice = new DeviceDetailsViewModel(dev);
                        // A ZoneDetails with Id 0 is replaced by a stub that holds only ZoneId.
                        // For example, ZoneDetails.Id 0 with ZoneId 7 gives a stub with Id 7. If
                        // ZoneDetails.Id is 5, it is kept, and the next line sets ZoneId to 5
                        // whatever value was stored before.
                        detectorViewDevice.DetectorDeviceModel.ZoneDetails = (dev as DetectorsModel).ZoneDetails.Id != 0 ? (dev as DetectorsModel).ZoneDetails : new Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel() { Id = (dev as DetectorsModel).ZoneId };
                        detectorViewDevice.DetectorDeviceModel.ZoneId = detectorViewDevice.DetectorDeviceModel.ZoneDetails.Id;
                        // The loop id and the loop model are both set from this loop, so the
                        // device points back to the loop that lists it.
                        detectorViewDevice.DetectorDeviceModel.LoopId = loop.LoopPlutoModel.Id;
                        detectorViewDevice.DetectorDeviceModel.LoopDetails = loop.LoopPlutoModel;
                        // The formatted zone label is updated using the panel id and variant,
                        // after the zone and loop fields above have been assigned.
                        DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(detectorViewDevice, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant);
                        loop.ListofDevices.Add(detectorViewDevice);
                    }
                    else if (dev is ModulesModel)
                    {
                        // Modules follow the same steps as detectors: resolve the zone, copy its
                        // id, link the loop, update the label and add the device to the loop.
                        DeviceDetailsViewModel modulesViewDevice = new DeviceDetailsViewModel(dev);
                        modulesViewDevice.ModulesDeviceModel.ZoneDetails = (dev as ModulesModel).ZoneDetails.Id != 0 ? (dev as ModulesModel).ZoneDetails : new Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel() { Id = (dev as ModulesModel).ZoneId };
                        modulesViewDevice.ModulesDeviceModel.ZoneId = modulesViewDevice.ModulesDeviceModel.ZoneDetails.Id;
                        modulesViewDevice.ModulesDeviceModel.LoopId = loop.LoopPlutoModel.Id;
                        modulesViewDevice.ModulesDeviceModel.LoopDetails = loop.LoopPlutoModel;
                        DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(modulesViewDevice, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant);
                        loop.ListofDevices.Add(modulesViewDevice);
                    }
                }
                }
            }
            
        }
        #endregion

        /// <summary>
        /// Change-zone mode is switched off and the button text reset before the list is checked,
        /// so a null or empty list still ends the mode.
        /// </summary>
        async Task OnZoneChanged(List<DeviceDetailsViewModel> selectedDeviceList)
        {
            IsChangeZone = false;
            ChangeZoneText = CHANGE_ZONE_CONST;
            if (selectedDeviceList != null && selectedDeviceList.Count() > 0)
            {
                // ToList creates a new list, so any change the by-ref call makes to the list, or a
                // reassignment of it, does not reach the list held by the message sender.
                List<DeviceDetailsViewModel> SelectedDeviceList = selectedDeviceList.ToList();
                // The reassigned devices are written to the database as an update for this panel
                // variant before the edit handler runs.
                DatabaseUtility.PerformDeviceCUDOperation(ref SelectedDeviceList, DatabaseUtility.DatabaseOperation.Update, PanelDetails.PanelTypeVariant);
                // This passes the list that came back from the update call into OnDeviceEdited,
                // the same handler that DeviceEdited messages reach.
                await OnDeviceEdited(SelectedDeviceList);
            }
        }
    }
}
