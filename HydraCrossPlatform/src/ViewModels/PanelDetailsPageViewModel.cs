using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Utils;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Xamarin.Forms;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using ICSharpCode.SharpZipLib.Zip;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PanelDetailsPageViewModel : ViewModelBase
    {
        #region Public Fields
        /// <summary>
        /// Gets or sets the creation time stamp.
        /// </summary>
        /// <value>The creation time stamp.</value>
        public DateTime createdTimeStamp = DateTime.Now;

        /// <summary>
        /// Gets or sets the modified time stamp.
        /// </summary>
        /// <value>The modified time stamp.</value>
        public DateTime modifiedTimeStamp = DateTime.Now;

        /// <summary>
        /// The is migrated.
        /// </summary>
       public bool isMigrated;

        /// <summary>
        /// The project ID.
        /// </summary>
        public int projectID;

        /// <summary>
        /// Public and not set in this file.
        /// </summary>
        public int appVersion;

        #endregion

        #region Get and Set accessors
        /// <summary>
        /// Gets or sets a value indicating whether this instance is zones page visible.
        /// </summary>
        /// <value><c>true</c> if this instance is zones page visible; otherwise, <c>false</c>.</value>
        private bool isZonesPageVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is logic page visible.
        /// </summary>
        /// <value><c>true</c> if this instance is logic page visible; otherwise, <c>false</c>.</value>
        private bool isLogicPageVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is events page visible.
        /// </summary>
        /// <value><c>true</c> if this instance is events page visible; otherwise, <c>false</c>.</value>
        private bool isEventsPageVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is sending progress visible.
        /// </summary>
        /// <value><c>true</c> if this instance is sending progress visible; otherwise, <c>false</c>.</value>
        private bool isSendingProgressVisible;

        /// <summary>
        /// Gets or sets the fetching events string.
        /// </summary>
        /// <value>The fetching events string.</value>
        private string fetchingEventsString = AppResources.fetchingevents;

        /// <summary>
        /// Gets or sets the receiving events string.
        /// </summary>
        /// <value>The receiving events string.</value>
        private string receivingEventsString = string.Empty;

        /// <summary>
        /// The selectedeventfilter.
        /// </summary>
        private EventFilters selectedeventfilter;

        /// <summary>
        /// Gets or sets the devices image.
        /// </summary>
        /// <value>The devices image.</value>
        private string devicesImage = "Devicesactive.png";

        /// <summary>
        /// Gets or sets the color of the devices text.
        /// </summary>
        /// <value>The color of the devices text.</value>
        private string devicesTextColor = "#1792E5";

        /// <summary>
        /// Gets or sets the zones image.
        /// </summary>
        /// <value>The zones image.</value>
        private string zonesImage = "Zones.png";

        /// <summary>
        /// Gets or sets the color of the zones text.
        /// </summary>
        /// <value>The color of the zones text.</value>
        private string zonesTextColor = "#606060";

        /// <summary>
        /// Gets or sets the logic image.
        /// </summary>
        /// <value>The logic image.</value>
        private string logicImage = "Logic.png";

        /// <summary>
        /// Gets or sets the color of the logic text.
        /// </summary>
        /// <value>The color of the logic text.</value>
        private string logicTextColor = "#606060";

        /// <summary>
        /// Gets or sets the events image.
        /// </summary>
        /// <value>The events image.</value>
        private string eventsImage = "EventLog.png";

        /// <summary>
        /// Gets or sets the color of the events text.
        /// </summary>
        /// <value>The color of the events text.</value>
        private string eventsTextColor = "#606060";

        /// <summary>
        /// Gets or sets the numberof events text.
        /// </summary>
        /// <value>The numberof events text.</value>
        private string numberofEventsText = "0 Events";

        /// <summary>
        /// Gets or sets the eventfilter list.
        /// </summary>
        /// <value>The eventfilter list.</value>
        private List<EventFilters> eventfilterList = new List<EventFilters>();

        /// <summary>
        /// Gets or sets all events.
        /// </summary>
        /// <value>All events.</value>
        public ObservableCollection<EventDetailsViewModel> AllEvents = new ObservableCollection<EventDetailsViewModel>();

        /// <summary>
        /// Gets or sets the list of event logs.
        /// </summary>
        /// <value>The list of event logs.</value>
        public ObservableCollection<EventDetailsViewModel> listOfEventLogs;

        /// <summary>
        /// The m send commission request.
        /// </summary>
        public int mSendCommissionRequest = 0;

        /// <summary>
        /// The m receive commission request.
        /// </summary>
        public int mReceiveCommissionRequest = 0;

        /// <summary>
        /// The m get events request.
        /// </summary>
        private int mGetEventsRequest = 0;

        /// <summary>
        /// The m check level 3 request.
        /// </summary>
        public int mCheckLevel3Request = 0;
        #endregion

        #region Private Fields
        /// <summary>
        /// Set by OnSleep when it cancels a running transfer, read and cleared by OnResume to show
        /// the retry message once.
        /// </summary>
        private bool mbIsCommunicationInterrupted = false;

        /// <summary>
        /// Together with noEventsAvailable this starts in the "no events" state.
        /// </summary>
        private bool eventsAvailable = false;

        /// <summary>
        /// The no events available.
        /// </summary>
        private bool noEventsAvailable = true;

        /// <summary>
        /// The lock object.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// The selete device details view model.
        /// </summary>
        private DeviceDetailsViewModel seleteDeviceDetailsViewModel;

        /// <summary>
        /// The panel details.
        /// </summary>
        private PanelSiteViewModel panelDetails;

        /// <summary>
        /// The name of the panel.
        /// </summary>
        private string panelName = string.Empty;

        /// <summary>
        /// The loop names.
        /// </summary>
        private string loop1Name;
        /// <summary>
        /// One name per loop, four in all; the same layout repeats for visibility, bar and width
        /// below.
        /// </summary>
        private string loop2Name;
        private string loop3Name;
        private string loop4Name;

        /// <summary>
        /// The loop visibilities.
        /// </summary>
        private bool loop1Visibility;
        /// <summary>
        /// Loop visibility, one flag for each of the four loops.
        /// </summary>
        private bool loop2Visibility;
        private bool loop3Visibility;
        private bool loop4Visibility;

        /// <summary>
        /// The bar visibilities.
        /// </summary>
        private bool bar1Visibility;
        /// <summary>
        /// Bar visibility, one flag for each of the four loops.
        /// </summary>
        private bool bar2Visibility;
        private bool bar3Visibility;
        private bool bar4Visibility;

        /// <summary>
        /// The loop widths.
        /// </summary>
        private GridLength loop1Width;
        /// <summary>
        /// Column width, one for each of the four loops.
        /// </summary>
        private GridLength loop2Width;
        private GridLength loop3Width;
        private GridLength loop4Width;

        /// <summary>
        /// The is continue visible.
        /// </summary>
        private bool isContinueVisible;

        /// <summary>
        /// The is skip visible.
        /// </summary>
        private bool isSkipVisible;

        /// <summary>
        /// Gets or sets the is device lable visible.
        /// </summary>
        /// <value>The is device lable visible.</value>
        private bool isDeviceLableVisible;

        /// <summary>
        /// Gets or sets the is device grid visible.
        /// </summary>
        /// <value>The is device grid visible.</value>
        private bool isDeviceGridVisible;

        /// <summary>
        /// The is device page visible.
        /// </summary>
        private bool isDevicePageVisible = true;

        /// <summary>
        /// The is zones list page visible.
        /// </summary>
        private bool isZonesListPageVisible = true;

        /// <summary>
        /// The is rest of zones visible.
        /// </summary>
        private bool isRestOfZonesVisible = true;

        /// <summary>
        /// The selected zone name.
        /// </summary>
        private string selectedZoneName = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading text.
        /// </summary>
        /// <value><c>true</c> if this instance is loading text; otherwise, <c>false</c>.</value>
        private bool isLoadingText = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pattern mode visible.
        /// </summary>
        /// <value><c>true</c> if this instance is pattern mode visible; otherwise, <c>false</c>.</value>
        private bool isPatternModeVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is delay pattern visible.
        /// </summary>
        /// <value><c>true</c> if this instance is delay pattern visible; otherwise, <c>false</c>.</value>
        private bool isDelayPatternVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is more button enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is more button enabled; otherwise, <c>false</c>.</value>
        private bool isMoreButtonEnabled = false;

        /// <summary>
        /// Gets or sets the selected pattern mode.
        /// </summary>
        /// <value>The selected pattern.</value>
        private PatternMode selectedPatternMode;

        /// <summary>
        /// Gets or sets the pattern delay time.
        /// </summary>
        /// <value>The pattern delay time.</value>
        private int patternDelayTime = 0;

        /// <summary>
        /// Gets or sets the Selectedpatterndelay.
        /// </summary>
        /// <value>The Selectedpatterndelay.</value>
        private int Selectedpatterndelay;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pattern page visible.
        /// </summary>
        /// <value><c>true</c> if this instance is pattern page visible; otherwise, <c>false</c>.</value>
        private bool isPatternPageVisible = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loaded patterns.
        /// </summary>
        /// <value><c>true</c> if this instance is loaded patterns; otherwise, <c>false</c>.</value>
        private bool isLoadedPatterns = false;

        /// <summary>
        /// Gets or sets the height of the zone header.
        /// </summary>
        /// <value>The height of the zone header.</value>
        private GridLength zoneHeaderHight;

        /// <summary>
        /// Gets or sets the zone bar visibility.
        /// </summary>
        /// <value>The zone bar visibility.</value>
        private bool zoneBarVisibility;

        /// <summary>
        /// Gets or sets the pattern bar visibility.
        /// </summary>
        /// <value>The pattern bar visibility.</value>
        private bool patternBarVisibility;

        /// <summary>
        /// The zone list font
        /// </summary>
        public Xamarin.Forms.Font zoneListFont;

        /// <summary>
        /// The pattens font
        /// </summary>
        public Xamarin.Forms.Font patternsFont;

        /// <summary>
        /// Local variable updated when all the selected items are fetched
        /// </summary>
        private int selectedDeviceCount = default(int);

        /// <summary>
        /// Gets or sets a value indicating whether the selected devices layout is visible.
        /// </summary>
        private bool isSelectedDevicesLayoutVisible;

        /// <summary>
        /// Property to restrict multiple clicks on 'Edit' Device
        /// </summary>
        private bool canEditDeviceCmdExec;

        /// <summary>
        /// Cleared on each InitializeAsync, so filters never carry over from one panel to the next.
        /// </summary>
        private List<IDeviceFilter> filters;

        /// <summary>
        /// Gets or sets the more device header tapped.
        /// </summary>
        /// <value>The more device header tapped.</value>
        private bool isMoreDeviceHeaderTapped;

        /// <summary>
    /// Gets or sets a value indicating whether this instance is refresh image visible.
    /// </summary>
    /// <value><c>true</c> if this instance is refresh image visible; otherwise, <c>false</c>.</value>
    private bool isRefreshImageVisible = false;

        /// <summary>
    /// Gets or sets a value indicating whether this instance is search image visible.
    /// </summary>
    /// <value><c>true</c> if this instance is search image visible; otherwise, <c>false</c>.</value>
    private bool isSearchImageVisible = false;

        /// <summary>
    /// Gets or sets a value indicating whether this instance is search layout visible.
    /// </summary>
    /// <value><c>true</c> if this instance is search layout visible; otherwise, <c>false</c>.</value>
    private bool isSearchLayoutVisible = false;

    /// <summary>
    /// Gets or sets the filter text.
    /// </summary>
    /// <value>The filter text.</value>
    private string filterText = string.Empty;

        /// <summary>
    /// Gets or sets the views list.
    /// </summary>
    /// <value>The new views.</value>
    private ObservableCollection<string> viewsList;

        /// <summary>
    /// Gets or sets the selected view.
    /// </summary>
    /// <value>The selected view.</value>
    private string selectedView;

        /// <summary>
    /// Name of the current loop.
    /// </summary>
    private string currentLoopName;

        /// <summary>
        /// The is add button enabled.
        /// </summary>
        private bool isAddButtonEnabled;

        /// <summary>
        /// The is change zone.
        /// </summary>
        private bool isChangeZone;

        /// <summary>
        /// The change zone text.
        /// </summary>
        private string changeZoneText;

        /// <summary>
        /// The is initialized.
        /// </summary>
        private bool isInitialized;

        #endregion

      
    #region Collections

        /// <summary>
    /// The list of loops111
    /// </summary>
    private List<BaseDataModel> listOfLoops = new List<BaseDataModel>();
        #endregion


        /// <summary>
        /// The selected zone number.
        /// </summary>
        private string selectedZoneNumber = string.Empty;

        /// <summary>
        /// Gets or sets the name of the more icon image.
        /// </summary>
        /// <value>The name of the more icon image.</value>
        private string moreIconImage = "MoreIcon.png";

        /// <summary>
        /// Gets or sets the name of the refresh image.
        /// </summary>
        /// <value>The name of the refresh image.</value>
        private string refreshImage = "refresh.png";

        /// <summary>
        /// The selected patternnumber
        /// </summary>
        private string selectedPatternnumber=string.Empty;

        /// <summary>
        /// The text color01
        /// </summary>
        private string textColor01 = "White";

        /// <summary>
        /// The back color01
        /// </summary>
        private string backColor01 = "#1792E5";

        /// <summary>
        /// The text color02
        /// </summary>
        private string textColor02 = "#606060";

        /// <summary>
        /// The back color02
        /// </summary>
        private string backColor02 = "White";

        /// <summary>
        /// The text color03
        /// </summary>
        private string textColor03 = "#606060";

        /// <summary>
        /// The back color03
        /// </summary>
        private string backColor03 = "White";

        /// <summary>
        /// The text color04
        /// </summary>
        private string textColor04 = "#606060";

        /// <summary>
        /// The back color04
        /// </summary>
        private string backColor04 = "White";

        /// <summary>
        /// The text color05
        /// </summary>
        private string textColor05 = "#606060";

        /// <summary>
        /// The back color05
        /// </summary>
        private string backColor05 = "White";

        /// <summary>
        /// Gets or sets the list of view patterns.
        /// </summary>
        /// <value>The list of view patterns.</value>
        private ObservableCollection<PatternViewModel> listOfViewPatterns = new ObservableCollection<PatternViewModel>();

        /// <summary>
        /// Gets or sets the list of view zones.
        /// </summary>
        /// <value>The list of view zones.</value>
        private ObservableCollection<ZoneDetailsViewModel> listOfViewZones = new ObservableCollection<ZoneDetailsViewModel>();

        /// <summary>
        /// Gets or sets the list patterns.
        /// </summary>
        /// <value>The list patterns.</value>
        private ObservableCollection<PatternsDetailsViewModel> listPatterns = new ObservableCollection<PatternsDetailsViewModel>();

        /// <summary>
        /// Gets or sets the is add image visible.
        /// </summary>
        /// <value>The is add image visible.</value>
        private bool isAddImageVisible = true;

        /// <summary>
        /// The list of view devices.
        /// </summary>

    private ObservableCollection<MoreDevicesUIViewModel> listOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>();

        /// <summary>
        /// The is header layout visible.
        /// </summary>
        private bool isHeaderLayoutVisible = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance can delete device.
        /// </summary>
        /// <value><c>true</c> if this instance can delete device; otherwise, <c>false</c>.</value>
        private bool CanDeleteDevice;

    /// <summary>
    /// The add button disable.
    /// </summary>
    private bool addButtonDisable = true;

    #region Public Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="PanelDetailsPageViewModel" /> class.
    /// </summary>
    public PanelDetailsPageViewModel()
        {
            // Subscribing in the constructor means each new instance listens from the moment it is
            // created, even before InitializeAsync runs.
            SubscribeEvents();
        }

        /// <summary>
        /// Subscribes the events.
        /// </summary>
        internal void SubscribeEvents()
        {
            // Every subscription is tied to this instance, so UnSubscribeAllEvents must run before
            // the view model is dropped, or MessagingCenter keeps calling into it.
            MessagingCenter.Subscribe<List<IDeviceFilter>>(this, "ApplyFilters", ApplyFilters);
            MessagingCenter.Subscribe<List<DeviceDetailsViewModel>>(this, "DeviceAdded", OnDeviceAdded);
            MessagingCenter.Subscribe<List<DeviceDetailsViewModel>>(this, "DeviceEdited", OnDeviceEdited);
            MessagingCenter.Subscribe<List<DeviceDetailsViewModel>>(this, "ZoneAssigned", OnZoneChanged);
            // The payload string is ignored; any "ZoneScreenClosed" message closes selection mode.
            MessagingCenter.Subscribe<string>(this, "ZoneScreenClosed", (s) => CloseSelectCommandAsync());
            // When the Bluetooth adapter turns off, all commission and level-3 requests are
            // cancelled, the panel is marked disconnected and the device link is closed. The
            // events request is not cancelled here.
            MessagingCenter.Subscribe<string>(this, "BLEAdapterStatus", (sender) =>
            {
                if (sender.Equals("TurnedOff"))
                {
                    IsBusy = false;
                    Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                    Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                    Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mCheckLevel3Request);
                    DependencyService.Get<INativeSnackBarPopup>().ShowToast("Panel disconnected...");
                    if (PanelDetails != null)
                    {
                        PanelDetails.IsPanelConnected = false;
                        IsPanelConnected = false;
                    }
                    // Clears every persisted application property, not just the ones for this
                    // panel.
                    Xamarin.Forms.Application.Current.Properties.Clear();
                    if (ConnectedDeviceobj != null)
                    {
                        Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error = null;
                        ConnectedDeviceobj.Disconnect(out error);
                    }
                    // Unsubscribes only itself after the first "TurnedOff", so a second adapter
                    // drop is not seen until SubscribeEvents runs again; UnSubscribeAllEvents does
                    // not remove this subscription.
                    MessagingCenter.Unsubscribe<string>(this, "BLEAdapterStatus");
                }
            });
        }

        /// <summary>
        /// Uns the subscribe all events.
        /// </summary>
        internal void UnSubscribeAllEvents()
        {
            MessagingCenter.Unsubscribe<List<IDeviceFilter>>(this, "ApplyFilters");
            MessagingCenter.Unsubscribe<List<DeviceDetailsViewModel>>(this, "DeviceAdded");
            MessagingCenter.Unsubscribe<List<DeviceDetailsViewModel>>(this, "DeviceEdited");
            MessagingCenter.Unsubscribe<List<DeviceDetailsViewModel>>(this, "ZoneAssigned");
            MessagingCenter.Unsubscribe<string>(this, "ZoneScreenClosed");
        }

        /// <summary>
        /// Called when app resumes
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // The interruption warning is posted to the main thread and the flag is cleared at
            // once, so it shows once for each interrupted transfer.
            if (mbIsCommunicationInterrupted)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    PopulateMessageToUI(AppResources.transferInterrupted, AppResources.retry);
                });
                mbIsCommunicationInterrupted = false;
            }
        }

        /// <summary>
        /// Called when app goes to slepp
        /// </summary>
        public override void OnSleep()
        {
            // Each running transfer is cancelled and its id reset to 0, so a later sleep does not
            // cancel it again. The flag is raised only if something was really running, so resume
            // warns only then.
            base.OnSleep();
            if (mSendCommissionRequest != 0)
            {
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mSendCommissionRequest);
                mSendCommissionRequest = 0;
                mbIsCommunicationInterrupted = true;
            }
            if (mReceiveCommissionRequest != 0)
            {
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mReceiveCommissionRequest);
                mReceiveCommissionRequest = 0;
                mbIsCommunicationInterrupted = true;
            }
            if (mGetEventsRequest != 0)
            {
                Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.cancelCommand(mGetEventsRequest);
                mGetEventsRequest = 0;
                mbIsCommunicationInterrupted = true;
            }
        }

        /// <summary>
        /// Method to get information from Device once device page is displayed
        /// </summary>
        public override async Task OnPageAppeared()
        {
            // Only resets the add button to disabled when the page appears; nothing is awaited
            // here.
            AddButtonDisable = true;
        }

        /// <summary>
        /// Overriding default implementation
        /// </summary>
        /// <param name="navigationData"></param>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            try
            {
                // isInitialized stays false while loading and is set true on both success and
                // failure, so handlers that check it never wait forever.
                this.IsBusy = true;
                isInitialized = false;
                // navigationData must be a PanelSiteViewModel; any other type leaves PanelDetails
                // null, and the next line throws into the catch below.
                this.PanelDetails = navigationData as PanelSiteViewModel;

                this.PanelName = this.PanelDetails.PanelName;
                this.IsPanelConnected = this.PanelDetails.IsPanelConnected;

                this.IsMoreButtonEnabled = false;

                this.MoreIconImage = "Moreverticaldisabled.png";
                this.RefreshImage = "refreshdisabled.png";

                // Devices are loaded before the view is chosen, since the view selection below
                // reads ViewsList[0] and needs it filled.
                await PopupDevices();

                this.IsDevicePageVisible = true;
                this.IsSearchImageVisible = true;

                this.IsDeviceGridVisible = true;
                this.IsDeviceLableVisible = false;
                this.Filters.Clear();

                this.SelectedView = this.ViewsList[0];

                this.ChangeZoneText = CHANGE_ZONE_CONST;
                this.IsBusy = false;

                isInitialized = true;

                // A true bool in navigationData2 opens the logic tab as soon as loading is done;
                // any other value is ignored.
                if (navigationData2 != null && navigationData2 is bool && (bool)navigationData2)
                {
                    LogicsTabCommandAsync();
                }

                if (navigationData3 != null)
                {
                    // The connected device is only replaced when a third argument is given; a
                    // value of any other type sets it to null.
                    ConnectedDeviceobj = navigationData3 as IConnectedDevice;
                }
            }
            catch (Exception exception)
            {
                // Logs only the stack trace, not the message, and swallows the exception, so the
                // page stays up with whatever state was set before the failure.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "InitializeAsync exception: " + exception.StackTrace);
                this.IsBusy = false;
                isInitialized = true;
            }
        }



        private void UpdateLoopDetails()
        {
            // Only loops with no devices yet are filled from the database, so calling this again
            // never adds the same devices twice to a loop already loaded.
            foreach (LoopDetailsViewModel loop in this.PanelDetails.ListofLoops)
            {
                if (loop.ListofDevices.Count<= 0) {

                    foreach (DeviceDetailModel deviceDetail in DatabaseUtility.GetListOfDevices(loop.Id))
                    {
                        DeviceDetailsViewModel device = new DeviceDetailsViewModel(deviceDetail);
                        // A device with no zone record gets a stub zone built from its ZoneID, so
                        // later code can read ZoneDetails.Id without a null check.
                        device.DeviceModel.ZoneDetails = deviceDetail.ZoneDetails != null ? deviceDetail.ZoneDetails : new ZoneDetailsModel { Id = deviceDetail.ZoneID };
                        device.DeviceModel.ZoneID = device.DeviceModel.ZoneDetails.Id;
                        device.DeviceModel.LoopID = loop.Id;
                        device.DeviceModel.LoopDetails = loop;
                        // The formatted zone label is computed before the device joins the loop
                        // list, so it shows with its label from the start.
                        DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(device, this.PanelDetails.Id);
                        loop.ListofDevices.Add(device);
                    }
                }
            }
        }



        /// <summary>
        /// Call back after Zone is changed
        /// </summary>
        /// <param name="selectedDeviceList">List of devices.</param>
        private void OnZoneChanged(List<DeviceDetailsViewModel> selectedDeviceList)
        {
            // A null or empty list is ignored, because OnDeviceEdited reads the first element
            // unguarded.
            if (selectedDeviceList != null && selectedDeviceList.Count() > 0)
            {
                List<DeviceDetailsViewModel> listOfDevices = selectedDeviceList.ToList();
                // The database update runs before the UI lists are synced, and the list is passed
                // by ref, so OnDeviceEdited gets whatever list the update leaves behind.
                DatabaseUtility.PerformDeviceCUDOperation(ref listOfDevices, DatabaseUtility.DatabaseOperation.Update);
                OnDeviceEdited(listOfDevices);
            }
        }


        /// <summary>
        /// Called when device is edited.
        /// </summary>
        /// <param name="listOfDevices">List of edited devices.</param>
        private void OnDeviceEdited(List<DeviceDetailsViewModel> listOfDevices)
        {
            try
            {
                // currentLoopName is only filled in here when empty, taken from the first edited
                // device: its loop name in the first view, otherwise its formatted zone
                // description. An empty listOfDevices throws on listOfDevices[0] here.
                if (currentLoopName == null)
                {
                    if (this.SelectedView == ViewsList[0])
                    {
                        currentLoopName = listOfDevices[0].DeviceModel.LoopDetails.LoopName;
                    }
                    else
                    {
                        currentLoopName = DatabaseUtility.FormatZoneDesciption(listOfDevices[0].DeviceModel.ZoneDetails);
                    }
                }
                // Both the full list and the view list are looked up by group Title, so
                // currentLoopName must equal a group title; if no group matches, both are null
                // and their devices are not swapped.
                var deviceListToBeRemoved = this.ListOfDevices.Where((devices) => devices.Title == currentLoopName).FirstOrDefault();
                var listOfViewDevices = this.ListOfViewDevices.Where((devices) => devices.Title == currentLoopName).FirstOrDefault();
                // Carries the view group's selection state over to the matching group in the full
                // list before any devices are swapped, so the group selection survives the edit.
                if (listOfViewDevices != null && listOfViewDevices.Count() > 0)
                    deviceListToBeRemoved.IsGroupSelected = listOfViewDevices.IsGroupSelected;


                // Matches on both DeviceAddress and Id, so a device is treated as the same entry
                // only when both agree; address alone would not be enough to pick it out.
                var deviceToBeRemoved = listOfViewDevices?.Where(devce => listOfDevices.Any(devyc => devyc.DeviceModel.DeviceAddress == devce.DeviceModel.DeviceAddress && devyc.DeviceModel.Id == devce.DeviceModel.Id));
                if (deviceToBeRemoved != null && deviceToBeRemoved.Any())
                {
                    UpdateMoreDeviceVM(listOfDevices, listOfViewDevices, this.ListOfViewDevices, deviceToBeRemoved);
                }

                // Same match repeated on the full device list, so both the filtered view and the
                // backing list hold the edited copies.
                deviceToBeRemoved = deviceListToBeRemoved?.Where(devce => listOfDevices.Any(devyc => devyc.DeviceModel.DeviceAddress == devce.DeviceModel.DeviceAddress && devyc.DeviceModel.Id == devce.DeviceModel.Id));
                if (deviceToBeRemoved != null && deviceToBeRemoved.Any())
                {
                    UpdateMoreDeviceVM(listOfDevices, deviceListToBeRemoved, this.ListOfDevices, deviceToBeRemoved);
                }

                // Finds every device across all loops that matches an edited device, skipping null
                // loops and loops with no device list; the result is lazy, so it is copied with
                // ToList before the loop collections are changed.
                deviceToBeRemoved = PanelDetails.ListofLoops.Where(loop => loop != null && loop.ListofDevices != null).SelectMany(loop => loop.ListofDevices, (loop, device) => new { loop, device }).
                    Where(device => listOfDevices.Any(a => a.DeviceModel.DeviceAddress == device.device.DeviceModel.DeviceAddress && a.DeviceModel.Id == device.device.DeviceModel.Id))
                    .Select(a => a.device);

                if (deviceToBeRemoved != null && deviceToBeRemoved.Any())
                {
                    foreach (var item in deviceToBeRemoved.ToList())
                    {
                        if (item != null)
                        {
                            // First throws if no loop carries the device's LoopName, so every
                            // device must still point at a loop held in PanelDetails.
                            var list = PanelDetails
                                .ListofLoops.Where(lop => lop.LoopName == item.DeviceModel.LoopDetails.LoopName).First();
                            list.ListofDevices.Remove(item);
                            // The edited copy is appended at the end rather than put back in
                            // place, so the device's order within the loop changes after each
                            // edit; [0] expects exactly one matching edited device and throws if
                            // there is none.
                            list.ListofDevices.Add(listOfDevices.Where(dev => dev.DeviceModel.DeviceAddress == item.DeviceModel.DeviceAddress && dev.DeviceModel.Id == item.DeviceModel.Id).ToList()[0]);
                            // The appended copy is the last item, so it is reset as unselected and
                            // not deleted, which keeps it from being picked up by a later
                            // selection or delete.
                            list.ListofDevices[list.ListofDevices.Count - 1].IsDeviceSelected = false;
                            list.ListofDevices[list.ListofDevices.Count - 1].DeviceModel.ISDeleted = false;
                        }
                    }
                }

                // Leaves selection mode once the lists are back in step.
                this.CloseSelectCommandAsync();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "OnDeviceEdited exception: " + ex.StackTrace);
                // Rethrows after logging, so a failed sync reaches the caller of the messaging
                // callback instead of being hidden.
                throw;
            }
        }

        /// <summary>
        /// The change zone const.
        /// </summary>
        private const string CHANGE_ZONE_CONST = "Change Zone/Delete";

        /// <summary>
        /// Property to assign Clear as label for Assign Zone
        /// </summary>
        private const string CLEAR_ZONE_CONST = "Clear";

        /// <summary>
        /// The start time.
        /// </summary>
        private long startTime = new long();

        /// <summary>
        /// Gets or sets a value indicating whether this instance is panel connected.
        /// </summary>
        /// <value><c>true</c> if this instance is panel connected; otherwise, <c>false</c>.</value>
        private bool isPanelConnected = false;
        #endregion
    }
}
