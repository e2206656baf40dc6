/*
 * Drives the page where a user picks devices on one loop of a panel, sends them on to zone
 * assignment, and finally saves the whole panel. InitializeAsync receives the panel, gives a
 * default zone to devices lacking one, selects the first entry of the static LoopNameList, and
 * subscribes to the "ZoneAssigned" message. Setting SelectedLoop swaps DeviceDetailList to that
 * loop's devices. The tap commands toggle devices, and the IsAllSelected setter keeps the Assign,
 * Select All and Clear states in step. The skip flow confirms, writes the panel with its loops,
 * devices and general settings on a worker task, then reshapes the navigation stack toward the
 * panel details page.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Selection state covers only the loop currently shown, while the full panel with every loop
    /// and device lives in PanelDetails and is what gets saved.
    /// </summary>
    public class AssignZonesToDevicesPageViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Devices of the loop named by SelectedLoop; PopulateDevices replaces this collection
        /// wholesale rather than editing it in place.
        /// </summary>
        private ObservableCollection<DeviceDetailsViewModel> deviceDetailList;

        /// <summary>
        /// Shows the selected-device count while any device is selected, otherwise the loop's total
        /// device count.
        /// </summary>
        private int numberOfDevices;

        /// <summary>
        /// OnSelectItemAsync sets this true as soon as one device is selected, not only when all
        /// are; its setter drives the Assign, Select All and Clear states.
        /// </summary>
        private bool isAllSelected = false;

        private bool isSelectAllVisible = true;

        private bool isClearVisible = false;

        private PanelSiteViewModel panelDetails;

        private ObservableCollection<LoopDetailsViewModel> loops;

        private string loopLabel = string.Empty;

        /// <summary>
        /// Static, so one list is shared by every instance of this view model; InitializeAsync
        /// reads its first entry as the starting loop.
        /// </summary>
        public static List<string> loopNameList;

        private string selectedLoop;

        private bool isSkipVisible = false;

        private bool isDoneVisible = false;

        private bool isAssignEnabled = false;

        /// <summary>
        /// Progress text shown while saving; UpdateDBWithPanelDetails overwrites it before and
        /// after the panel write.
        /// </summary>
        private string configuringText = AppResources.configurepanel;

        #endregion Private Variables

        #region Constructor

        public AssignZonesToDevicesPageViewModel() : base()
        {
            // With the list still empty, this hides both Select All and Clear and sets
            // NumberOfDevices to 0, through the IsAllSelected setter and
            // CheckIfUnselectAllDevices.
            UpdateDeviceSelection(false);
        }

        #endregion Constructor

        #region Commands

        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand BackCommand
        {
            get
            {
                // Each read of this property builds a new command object.
                return new Xamarin.Forms.Command(BackCommandAsync);
            }
        }

        /// <summary>
        /// Navigates back.
        /// </summary>
        private async void BackCommandAsync()
        {
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Gets the clear command.
        /// </summary>
        /// <value>The clear command.</value>
        public ICommand ClearCommand
        {
            get
            {
                // The lambda reads IsClearVisible each time it runs, so the command's availability
                // follows the current Clear button state.
                return new RelayCommand(ClearCommandAsync, () => IsClearVisible, this);
            }
        }

        private async void ClearCommandAsync()
        {
            // Deselects every device on the shown loop, which through the IsAllSelected setter
            // shows Select All again when the loop has devices.
            await UpdateDeviceSelection(false);
        }

        /// <summary>
        /// Gets the select all command.
        /// </summary>
        /// <value>The select all command.</value>
        public ICommand SelectAllCommand
        {
            get
            {
                // Tied to IsSelectAllVisible, which the IsAllSelected setter turns off once a
                // selection exists.
                return new RelayCommand(SelectAllCommandAsync, () => IsSelectAllVisible, this);
            }
        }

        private async void SelectAllCommandAsync()
        {
            IsAllSelected = true;
            await UpdateDeviceSelection(true);
        }

        /// <summary>
        /// Bound to the dropdown image beside a picker; the command parameter is expected to be the
        /// picker itself.
        /// </summary>
        public ICommand PickerDDLImageClicked { get { return (new Command(PickerDDLImageClickedAsync)); } }

        private void PickerDDLImageClickedAsync(object obj)
        {
            // Any other parameter type is ignored.
            if (obj is NoBorderPicker)
            {
                NoBorderPicker picker = (NoBorderPicker)obj;
                // If focus was taken, it is dropped and taken again, so a tap on the image raises
                // focus anew and opens the picker even when it already had focus.
                if (picker.Focus())
                {
                    picker.Unfocus();
                }
                picker.Focus();
            }
        }

        /// <summary>
        /// Updates the device selection.
        /// </summary>
        /// <param name="isSelected"></param>
        private async Task UpdateDeviceSelection(bool isSelected)
        {
            // Has no await, so the whole method runs synchronously and callers that don't await it
            // still see the finished state. Device flags are set before IsAllSelected because its
            // false branch inspects them.
            foreach (DeviceDetailsViewModel device in DeviceDetailList)
            {
                device.IsDeviceSelected = isSelected;
            }
            if (isSelected)
            {
                IsAllSelected = true;
            }
            else
            {
                IsAllSelected = false;
            }
            // The total is right in both cases here: with all selected the selected count equals
            // the total, and with none the total is what the page shows.
            NumberOfDevices = DeviceDetailList.Count;
        }

        /// <summary>
        /// Gets the assign command.
        /// </summary>
        /// <value>The assign command.</value>
        public ICommand AssignCommand
        {
            get
            {
                // Enabled only while IsAssignEnabled is true, which the IsAllSelected setter keeps
                // equal to IsAllSelected.
                return new RelayCommand(AssignCommandAsync, () => IsAssignEnabled, this);
            }
        }

        private async void AssignCommandAsync()
        {
            // Passes the whole panel and the current loop name to the zone selection page; a later
            // "ZoneAssigned" message, subscribed in InitializeAsync, brings the updated panel back
            // here.
            await NavigationService.NavigateToAsync(typeof(SelectZonePageViewModel), PanelDetails, SelectedLoop);
        }

        /// <summary>
        /// Gets the skip command.
        /// </summary>
        /// <value>The skip command.</value>
        public ICommand SkipCommand
        {
            get
            {
                // SkipCommandAsync takes an object parameter so it fits the Command overload
                // taking an Action of object.
                return new Xamarin.Forms.Command(SkipCommandAsync);
            }
        }
        #endregion Commands

        #region Properties

        /// <summary>
        /// Number of Devices count.
        /// </summary>
        public int NumberOfDevices
        {
            get
            {
                return numberOfDevices;
            }
            set
            {
                numberOfDevices = value;
                RaisePropertyChanged(() => NumberOfDevices);
            }
        }

        /// <summary>
        /// Gets or sets the is select all visible.
        /// </summary>
        /// <value>The is select all visible.</value>
        public bool IsSelectAllVisible
        {
            get
            {
                return isSelectAllVisible;
            }
            set
            {
                isSelectAllVisible = value;
                RaisePropertyChanged(() => IsSelectAllVisible);
            }
        }

        /// <summary>
        /// Gets or sets the is clear visible.
        /// </summary>
        /// <value>The is clear visible.</value>
        public bool IsClearVisible
        {
            get
            {
                return isClearVisible;
            }
            set
            {
                isClearVisible = value;
                RaisePropertyChanged(() => IsClearVisible);
            }
        }

        /// <summary>
        /// Gets or sets the is all selected.
        /// </summary>
        /// <value>The is all selected.</value>
        public bool IsAllSelected
        {
            get
            {
                return isAllSelected;
            }
            set
            {
                // True means a selection exists, so Assign is enabled, Select All hidden and Clear
                // shown. False disables Assign and lets CheckIfUnselectAllDevices set the buttons
                // from the devices' own flags.
                isAllSelected = value;
                if (value)
                {
                    IsAssignEnabled = true;
                    IsSelectAllVisible = false;
                    IsClearVisible = true;
                }
                else
                {
                    IsAssignEnabled = false;
                    // When some devices are still selected, that check leaves the Select All and
                    // Clear states as they were.
                    CheckIfUnselectAllDevices();
                }
                RaisePropertyChanged(() => IsAllSelected);
            }
        }

        /// <summary>
        /// Acts only when no device is selected. Example: a loop with 4 devices and none selected
        /// shows Select All and hides Clear; a loop with 0 devices hides both, so the page offers
        /// neither action.
        /// </summary>
        private void CheckIfUnselectAllDevices()
        {
            List<DeviceDetailsViewModel> devices = DeviceDetailList.Where(device => device.IsDeviceSelected).ToList();
            if (devices != null && devices.Count <= 0)
            {
                if (DeviceDetailList.Count == 0)
                {
                    IsSelectAllVisible = false;
                    IsClearVisible = false;
                }
                else
                {
                    IsSelectAllVisible = true;
                    IsClearVisible = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the loop label.
        /// </summary>
        /// <value>The loop label.</value>
        public string LoopLabel
        {
            get
            {
                return loopLabel;
            }
            set
            {
                loopLabel = value;
                RaisePropertyChanged(() => LoopLabel);
            }
        }

        /// <summary>
        /// The panel being configured; InitializeAsync sets it from the navigation data, and
        /// UpdateAssignedZones replaces it with the panel carried by the "ZoneAssigned" message.
        /// </summary>
        public PanelSiteViewModel PanelDetails
        {
            get
            {
                return panelDetails;
            }
            set
            {
                panelDetails = value;
                RaisePropertyChanged(() => PanelDetails);
            }
        }

        /// <summary>
        /// Gets or sets the loops.
        /// </summary>
        /// <value>The loops.</value>
        public ObservableCollection<LoopDetailsViewModel> Loops
        {
            get
            {
                // Created lazily so bindings never read a null collection before InitializeAsync
                // runs.
                if (loops == null)
                {
                    loops = new ObservableCollection<LoopDetailsViewModel>();
                }
                return loops;
            }

            set
            {
                loops = value;
                RaisePropertyChanged(() => Loops);
            }
        }

        /// <summary>
        /// Saves first and navigates only after a successful save; a failed save returns here and
        /// leaves the user on this page, the exception having been logged by
        /// UpdateDBWithPanelDetails.
        /// </summary>
        private async void SkipCommandAsync(object obj)
        {
            bool isOkPressed = await DialogService.ConfirmAlertAsync("Is zone assignment complete.Do you want to proceed ahead to next step?", "Assigning Zones", "PROCEED", "CANCEL");

            if (isOkPressed)
            {
                try
                {
                    await UpdateDBWithPanelDetails();
                }
                catch (Exception)
                {
                    return;
                }
                // Four back-stack entries are removed before the panel details page is pushed, so
                // going back from it skips them.
                await NavigationService.RemoveLastFromBackStackAsync();
                await NavigationService.RemoveLastFromBackStackAsync();
                await NavigationService.RemoveLastFromBackStackAsync();
                await NavigationService.RemoveLastFromBackStackAsync();

                // Publishes the panel, whose Id now holds the key returned by the save, under
                // "QuickConfigPanelData" for any subscriber.
                MessagingCenter.Send(PanelDetails, "QuickConfigPanelData");

                // NOW passes true as extra navigation data to the details page; LATER opens it
                // without that flag.
                bool isNowClicked = await DialogService.ConfirmAlertAsync("Do you want to set the logic for " + PanelDetails.PanelName + " now?", "Set The Logic", "NOW", "LATER");
                if (isNowClicked)
                {
                    await NavigationService.NavigateToAsync(typeof(PanelDetailsPageViewModel), PanelDetails, true);
                }
                else
                {
                    await NavigationService.NavigateToAsync(typeof(PanelDetailsPageViewModel), PanelDetails);
                }
                // After the push, one more entry is removed from the back stack.
                await NavigationService.RemoveLastFromBackStackAsync();
            }
        }

        /// <summary>
        /// List selection and the radio button tap both toggle a device through OnSelectItemAsync.
        /// </summary>
        public ICommand ItemSelectedCommand
        {
            get
            {
                return new Command<object>(OnSelectItemAsync);
            }
        }

        public ICommand RadioButtonTapCommand
        {
            get
            {
                return (new Command<object>(OnSelectItemAsync));
            }
        }

        /// <summary>
        /// Gets or sets the device detail list.
        /// </summary>
        /// <value>The device detail list.</value>
        public ObservableCollection<DeviceDetailsViewModel> DeviceDetailList
        {
            get
            {
                // Created lazily so the constructor and UpdateDeviceSelection can iterate it
                // before any loop is chosen.
                if (deviceDetailList == null)
                {
                    deviceDetailList = new ObservableCollection<DeviceDetailsViewModel>();
                }
                return deviceDetailList;
            }

            set
            {
                deviceDetailList = value;
                RaisePropertyChanged(() => DeviceDetailList);
            }
        }

        /// <summary>
        /// Wraps the static loopNameList field, so a value set here is seen by every instance.
        /// </summary>
        public List<string> LoopNameList
        {
            get
            {
                // Lazy creation assigns to the static field as well.
                if (loopNameList == null)
                {
                    loopNameList = new List<string>();
                }
                return loopNameList;
            }

            set
            {
                loopNameList = value;
                RaisePropertyChanged(() => LoopNameList);
            }
        }

        /// <summary>
        /// Gets or sets the selected loop.
        /// </summary>
        /// <value>The selected loop.</value>
        public string SelectedLoop
        {
            get
            {
                return selectedLoop;
            }

            set
            {
                selectedLoop = value;
                // PopulateDevices is async void, but everything it awaits completes synchronously,
                // so the new list is in place before this notification is raised.
                PopulateDevices(value);
                RaisePropertyChanged(() => SelectedLoop);
            }
        }

        /// <summary>
        /// True after InitializeAsync until a "ZoneAssigned" message arrives, when
        /// UpdateAssignedZones swaps it for Done.
        /// </summary>
        public bool IsSkipVisible
        {
            get
            {
                return isSkipVisible;
            }

            set
            {
                isSkipVisible = value;
                RaisePropertyChanged(() => IsSkipVisible);
            }
        }

        public bool IsDoneVisible
        {
            get
            {
                return isDoneVisible;
            }

            set
            {
                isDoneVisible = value;
                RaisePropertyChanged(() => IsDoneVisible);
            }
        }

        public bool IsAssignEnabled
        {
            get
            {
                return isAssignEnabled;
            }

            set
            {
                isAssignEnabled = value;
                RaisePropertyChanged(() => IsAssignEnabled);
            }
        }

        public string ConfiguringText
        {
            get
            {
                return configuringText;
            }

            set
            {
                configuringText = value;
                RaisePropertyChanged(() => ConfiguringText);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Expects names of the form "Loop N". Example: "Loop 2" becomes "2", parses to 2 and
        /// selects ListofLoops index 1; "Loop" or "" fail to parse, TryParse sets 0, and the method
        /// returns without changing the list.
        /// </summary>
        private async void PopulateDevices(string value)
        {
            int loopNumber = -1;
            int.TryParse(value.Replace("Loop", "").Trim(), out loopNumber);
            if (loopNumber < 1) return;

            // Clears the selection on the loop being left, so it keeps no selected devices once
            // another loop is shown.
            if (DeviceDetailList != null && DeviceDetailList.Count > 0)
            {
                foreach (var item in DeviceDetailList)
                {
                    item.IsDeviceSelected = false;
                }
            }
            // Loop names are 1-based ("Loop 1" maps to index 0). A name that parses to 0 is
            // rejected by the check above.
            DeviceDetailList = PanelDetails.ListofLoops[loopNumber - 1].ListofDevices;

            NumberOfDevices = DeviceDetailList.Count;
            // Select All is offered only when the new loop has devices.
            if (NumberOfDevices <= 0)
            {
                IsSelectAllVisible = false;
            }
            else
            {
                IsSelectAllVisible = true;
            }
            // Together with the next call this deselects the new loop's devices and resets Assign
            // and Clear.
            IsAllSelected = false;
            await UpdateDeviceSelection(false);
        }

        /// <summary>
        /// Toggles the tapped device, then recounts. Example: with 5 devices, tapping two shows 2
        /// and enables Assign; tapping both again leaves none selected, so the count falls back to
        /// 5 and Assign is disabled. A parameter that is not a DeviceDetailsViewModel only triggers
        /// the recount.
        /// </summary>
        private void OnSelectItemAsync(object selectedItem)
        {
            DeviceDetailsViewModel device = selectedItem as DeviceDetailsViewModel;
            if (device != null)
            {
                device.IsDeviceSelected = !device.IsDeviceSelected;
            }

            List<DeviceDetailsViewModel> devices = DeviceDetailList.Where(send => send.IsDeviceSelected).ToList();
            if (devices != null && devices.Count > 0)
            {
                IsAllSelected = true;
                NumberOfDevices = devices.Count;
            }
            else
            {
                IsAllSelected = false;
                NumberOfDevices = DeviceDetailList.Count;
            }
        }

        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // navigationData is expected to be the PanelSiteViewModel being configured; the other
            // two parameters are not used.
            PanelDetails = navigationData as PanelSiteViewModel;
            Loops = PanelDetails.ListofLoops;
            // Setting SelectedLoop runs PopulateDevices, so the first loop's devices are shown; a
            // null first entry becomes "", which fails to parse and leaves the list as it was.
            SelectedLoop = LoopNameList[0] ?? "";
            IsSkipVisible = true;
            IsDoneVisible = false;

            foreach (var loop in Loops)
            {
                foreach (var device in loop.ListofDevices)
                {
                    // A device counts as unassigned when it has no zone, or a zone number of 1 or
                    // less with a blank description. Example: number 0 with "" is unassigned;
                    // number 1 with "Hall" or number 3 with anything keeps its zone.
                    if (device.DeviceModel.ZoneDetails == null || (device.DeviceModel.ZoneDetails.ZoneNumber <= 1 && (string.IsNullOrWhiteSpace(device.DeviceModel.ZoneDetails.ZoneDescription))))
                    {
                        // The panel's stored zones are read once for each unassigned device.
                        List<BaseDataModel> data = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);
                        // With no stored zone 1, or no data at all, the device gets a new default
                        // zone numbered 1.
                        if ((data != null && !data.Any(zone => ((ZoneDetailsModel)zone).ZoneNumber == 1)) || (data == null))
                        {
                            device.FormattedZoneDescription = "Zone 1";
                            device.DeviceModel.ZoneDetails = new ZoneDetailsModel()
                            {
                                ZoneNumber = 1,
                                ZoneDescription = "Zone 1"
                            };
                        }
                        else if (data != null)
                        {
                            // A stored zone 1 exists, so its number and description are copied
                            // into a new model attached to the device.
                            ZoneDetailsModel zoneDetails = (ZoneDetailsModel)data.Where(zon => ((ZoneDetailsModel)zon).ZoneNumber == 1).ToList().FirstOrDefault();
                            device.FormattedZoneDescription = DatabaseUtility.FormatZoneDesciption(zoneDetails);
                            device.DeviceModel.ZoneDetails = new ZoneDetailsModel()
                            {
                                ZoneNumber = zoneDetails.ZoneNumber,
                                ZoneDescription = zoneDetails.ZoneDescription
                            };
                        }
                    }
                    else
                    {
                        // Devices with a zone only get their display text refreshed from that
                        // zone.
                        if (device.DeviceModel.ZoneDetails != null)
                        {
                            device.FormattedZoneDescription = DatabaseUtility.FormatZoneDesciption(device.DeviceModel.ZoneDetails);
                        }
                    }
                }
            }
            // Lets the zone selection page hand the updated panel back; the subscription is made
            // after the defaults above are set.
            MessagingCenter.Subscribe(this, "ZoneAssigned", (PanelSiteViewModel panelDetails) => UpdateAssignedZones(panelDetails));
        }

        /// <summary>
        /// Once zones are assigned, Done replaces Skip, the shown loop's selection is cleared and
        /// the returned panel becomes PanelDetails.
        /// </summary>
        private void UpdateAssignedZones(PanelSiteViewModel panelDetails)
        {
            IsSkipVisible = false;
            IsDoneVisible = true;
            ClearCommandAsync();
            PanelDetails = panelDetails;
        }

        private async Task UpdateDBWithPanelDetails()
        {
            // Runs on a worker task and rethrows any exception, so SkipCommandAsync can stop
            // before navigating.
            await Task.Run(async () =>
            {
                try
                {
                    // IsBusy stays true until the panel write finishes or an exception is caught.
                    IsBusy = true;
                    // A fresh storage model is built from the view model's fields, and every loop
                    // and device below is attached to it.
                    PanelDetailsModel panelDetailsModel = new PanelDetailsModel();
                    panelDetailsModel.ProjectID = PanelDetails.ProjectID;
                    panelDetailsModel.PanelLocation = PanelDetails.PanelLocation;
                    panelDetailsModel.PanelName = PanelDetails.PanelName;
                    panelDetailsModel.NumberOfLoops = PanelDetails.NumberOfLoops;
                    panelDetailsModel.LastModifiedTimeStamp = PanelDetails.LastModifiedTimeStamp;
                    panelDetailsModel.ISDeleted = PanelDetails.ISDeleted;
                    panelDetailsModel.ISMigrated = PanelDetails.ISMigrated;
                    panelDetailsModel.AppVersion = PanelDetails.AppVersion;
                    panelDetailsModel.CreatedTimeStamp = PanelDetails.CreatedTimeStamp;

                    if (panelDetailsModel.ListofLoops == null)
                    {
                        panelDetailsModel.ListofLoops = new List<LoopDetailsModel>();
                    }

                    // The master device table is read once and used to look up each device's
                    // defaults by base type.
                    List<BaseDataModel> data = DatabaseUtility.GetAllMasterDeviceTableDetails();
                    foreach (var loop in PanelDetails.ListofLoops)
                    {
                        LoopDetailsModel loopDetailsModel = new LoopDetailsModel();
                        loopDetailsModel.CreatedTimeStamp = PanelDetails.CreatedTimeStamp;
                        loopDetailsModel.Id = loop.Id;
                        loopDetailsModel.ISDeleted = loop.ISDeleted;
                        loopDetailsModel.ISMigrated = loop.ISMigrated;
                        loopDetailsModel.LastModifiedTimeStamp = PanelDetails.LastModifiedTimeStamp;
                        loopDetailsModel.LoopName = loop.LoopName;
                        // Each loop model points back to the panel model and joins its list, and
                        // each device model below points to its loop, forming the graph passed to
                        // the save.
                        loopDetailsModel.panelDetails = panelDetailsModel;
                        loopDetailsModel.PanelID = panelDetailsModel.Id;
                        panelDetailsModel.ListofLoops.Add(loopDetailsModel);

                        if (loopDetailsModel.ListofDevices == null)
                        {
                            loopDetailsModel.ListofDevices = new List<DeviceDetailModel>();
                        }

                        foreach (var device in loop.ListofDevices)
                        {
                            // Every device takes the panel's creation and modification timestamps.
                            device.DeviceModel.CreatedTimeStamp = PanelDetails.CreatedTimeStamp;
                            device.DeviceModel.LastModifiedTimeStamp = PanelDetails.LastModifiedTimeStamp;
                            device.DeviceModel.LoopDetails = loopDetailsModel;
                            device.DeviceModel.LoopID = loopDetailsModel.Id;

                            // Picks the master row whose BaseType string equals the device's base
                            // type name.
                            MasterDeviceTypes masterDevice = (MasterDeviceTypes)data.ToList().Where(dev => ((MasterDeviceTypes)dev).BaseType == device.DeviceModel.BaseType.ToString()).ToList()[0];
                            if (masterDevice != null)
                            {
                                // Both pre-alarm fields take DXPreAlarm, and both full-alarm
                                // fields take DXFullAlarm.
                                device.DeviceModel.DPreAlarm = masterDevice.DXPreAlarm;
                                device.DeviceModel.NPreAlarm = masterDevice.DXPreAlarm;
                                device.DeviceModel.DFullAlarm = masterDevice.DXFullAlarm;
                                device.DeviceModel.NFullAlarm = masterDevice.DXFullAlarm;

                                // Sets capability flags per base type: MCP and MEvakPendant become
                                // latched, MRepeater clears every flag, MCombinedDetectorCallpoint
                                // sets all but latched, MDetector and Mruspeaker are only
                                // monitored. SND, AVS and any other type keep their current flags.
                                switch (masterDevice.BaseType)
                                {
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.SND):
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.AVS):
                                        break;
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MCP):
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MEvakPendant):
                                        device.DeviceModel.IsLatched = true;
                                        break;
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MRepeater):
                                        device.DeviceModel.IsSounder = false;
                                        device.DeviceModel.IsSilenceable = false;
                                        device.DeviceModel.IsEvacuable = false;
                                        device.DeviceModel.IsMonitored = false;
                                        device.DeviceModel.IsPulseable = false;
                                        device.DeviceModel.IsLatched = false;
                                        break;
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MCombinedDetectorCallpoint):
                                        device.DeviceModel.IsSounder = true;
                                        device.DeviceModel.IsSilenceable = true;
                                        device.DeviceModel.IsEvacuable = true;
                                        device.DeviceModel.IsMonitored = true;
                                        device.DeviceModel.IsPulseable = true;
                                        device.DeviceModel.IsLatched = false;
                                        break;
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MDetector):
                                        device.DeviceModel.IsSounder = false;
                                        device.DeviceModel.IsSilenceable = false;
                                        device.DeviceModel.IsEvacuable = false;
                                        device.DeviceModel.IsMonitored = true;
                                        device.DeviceModel.IsPulseable = false;
                                        device.DeviceModel.IsLatched = false;
                                        break;
                                    case nameof(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.Mruspeaker):
                                        device.DeviceModel.IsSounder = false;
                                        device.DeviceModel.IsSilenceable = false;
                                        device.DeviceModel.IsEvacuable = false;
                                        device.DeviceModel.IsMonitored = true;
                                        device.DeviceModel.IsPulseable = false;
                                        device.DeviceModel.IsLatched = false;
                                        break;
                                }
                            }
                            // Display text is refreshed before the device model joins its loop's
                            // list.
                            device.FormattedZoneDescription = DatabaseUtility.FormatZoneDesciption(device.DeviceModel.ZoneDetails);
                            loopDetailsModel.ListofDevices.Add(device.DeviceModel);
                        }
                    }

                    // General settings are saved first because their returned ID is stored on the
                    // panel model as GeneralOptionsID.
                    var panelGenearlSettingID = DatabaseUtility.PerformPanelGeneralSettingOperation(PanelDetails.PanelGeneralSettings, DatabaseUtility.DatabaseOperation.Save);
                    // The timers set on the wizard's settings page go with the settings, as Edit
                    // Panel stores them.
                    if (PanelDetails.PanelGeneralSettings.ListofTimers != null && PanelDetails.PanelGeneralSettings.ListofTimers.Count > 0)
                    {
                        CreateNewPanelPageViewModel.SaveDetectionTimers(PanelDetails.PanelGeneralSettings, panelGenearlSettingID);
                    }
                    panelDetailsModel.GeneralOptionsID = panelGenearlSettingID;
                    panelDetailsModel.NextServiceDate = PanelDetails.PanelGeneralSettings.NextServiceDate;

                    ConfiguringText = "Saving Panel data into database";
                    // The true flag is passed through to the save; the returned ID is copied to
                    // PanelDetails.Id so later messages carry the stored key.
                    int panelDetailsID = await DatabaseUtility.PerformPanelDetailsOperation(panelDetailsModel, DatabaseUtility.DatabaseOperation.Save, true);
                    ConfiguringText = "Saved Panel data into database";
                    PanelDetails.Id = panelDetailsID;

                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged, not the exception message. IsBusy is then
                    // cleared before rethrowing, so a failed save does not leave the page busy.
                    DependencyService.Get<ILogger>().Error("AssignZonesToDevicesPageViewModel", "UpdateDBWithPanelDetails exception: " + ex.StackTrace);
                    IsBusy = false;
                    throw;
                }
            });
        }
        #endregion Methods
    }
}
