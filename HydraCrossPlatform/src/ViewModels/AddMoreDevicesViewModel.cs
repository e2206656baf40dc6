/*
 * Lets the user pick devices from a panel's loops and add them to one zone or one pattern.
 * InitializeAsync takes the panel and the target, and PopupDevices builds the master groups in
 * ListOfDevices, leaving out devices already in the target and, for a pattern, anything that is
 * not an output module. UpdateListContent copies the groups into ListOfViewDevices, filling only
 * the expanded one, and ApplyFilter strips non-matching devices from that copy using Filters, fed
 * by the search box or the ApplyFilters message. AddDevices reads selection flags from
 * ListOfDevices, persists the changed devices, messages the target and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Works as a picker whose target is fixed at initialization: either SelectedZone or
    /// SelectedPattern, chosen by the type of the second navigation argument.
    /// </summary>
    public class AddMoreDevicesViewModel : ViewModelBase
    {
        /// <summary>
        /// Set in InitializeAsync when the target is a pattern; it decides which exclusion rules
        /// PopupDevices applies and which branch AddDevices takes.
        /// </summary>
        private bool isPatternSelected;
        string pageTitle;
        PanelSiteViewModel panelDetails;
        string filterText;
        bool isSearchLayoutVisible;
        private bool isHeaderLayoutVisible = true;
        ZoneDetailsViewModel selectedZone;
        PatternsDetailsViewModel selectedPattern;
        string selectedType;
        bool isButtonEnable;
        Color saveButtonColor;
        /// <summary>
        /// The list the page displays. UpdateListContent clears and refills this same instance, so
        /// the binding keeps pointing at one collection.
        /// </summary>
        ObservableCollection<MoreDevicesUIViewModel> listOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>();

        /// <summary>
        /// Active device filters. The getter creates the list on first use, and ApplyFilters
        /// replaces it with the list received by message.
        /// </summary>
        List<IDeviceFilter> filters;

        /// <summary>
        /// Both this command and ItemSelectedCommand route to OnSelectedPatternItem, which tells a
        /// device tap from a group-header tap by the argument's type.
        /// </summary>
        public ICommand RadioButtonTapCommand => new Command<object>(OnSelectedPatternItem);
        public ICommand ItemSelectedCommand => new Command<object>(OnSelectedPatternItem);
        public ICommand AddDevicesCommand => new Command(AddDevices);
        public ICommand CloseCommand => new Command(ClosePage);
        public ICommand PickerDDLImageClicked => new Command(PickerDDLImageClickedAsync);

        public ICommand CloseSearchCommand => new Command(CloseSearch);
        public ICommand SearchCommand => new Command(SearchCommandAsync);

        /// <summary>
        /// Clearing FilterText here goes through its setter, so any SearchFilter is removed from
        /// Filters and the filter pass runs again.
        /// </summary>
        public void CloseSearch()
        {
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            FilterText = string.Empty;
        }

        public AddMoreDevicesViewModel()
        {
            SubscribeEvents();
        }

        internal void SubscribeEvents()
        {
            // The registration stays active until UnSubscribeAllEvents runs, which ClosePage does
            // before navigating back.
            MessagingCenter.Subscribe<List<IDeviceFilter>>(this, "ApplyFilters", ApplyFilters);
        }

        internal void UnSubscribeAllEvents()
        {
            MessagingCenter.Unsubscribe<List<IDeviceFilter>>(this, "ApplyFilters");
        }

        /// <summary>
        /// When Focus succeeds, the picker is unfocused and focused again, so a fresh focus change
        /// is raised even if the picker already held focus.
        /// </summary>
        void PickerDDLImageClickedAsync(object obj)
        {
            if (obj is NoBorderPicker)
            {
                var picker = (NoBorderPicker)obj;
                if (picker.Focus())
                {
                    picker.Unfocus();
                }
                picker.Focus();
            }
        }

        public override async System.Threading.Tasks.Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // Drops filters left over from an earlier use of this instance before the candidate
            // list is built.
            Filters.Clear();            
            PanelDetails = navigationData as PanelSiteViewModel;
            if (navigationData2 is PatternsDetailsViewModel)
            {
                SelectedPattern = navigationData2 as PatternsDetailsViewModel;
                PageTitle = string.Format("Add Devices to Pattern {0}", SelectedPattern.PatternName);
                isPatternSelected = true;
            }
            // A zone target gets its candidate list rebuilt from every device on every loop that
            // has a device list; a pattern target keeps the ListOfAllDevicesViewModel it arrived
            // with.
            if (navigationData2 is ZoneDetailsViewModel)
            {
                SelectedZone = navigationData2 as ZoneDetailsViewModel;
                var allDevices = PanelDetails.ListofLoops.Where(
                    loop => loop != null && loop.ListofDevices != null).SelectMany(
                    loop => loop.ListofDevices,
                    (loop, device) => device);
                if (allDevices != null && allDevices.Any())
                {
                    // Replaces the zone's candidate list only when at least one device was found;
                    // otherwise the list it already had is kept.
                    SelectedZone.ListOfAllDevicesViewModel = allDevices.ToList().ToObservableCollection();
                }
                PageTitle = string.Format("Add Devices to Zone {0}",SelectedZone.ZoneNumber);
            }
            // Index 0 of FilterList, so the page opens on the loop view.
            SelectedType = FilterList[0];
            // The Add button stays disabled and grey until EnableAddDeviceButton sees a selected
            // device.
            IsButtonEnable = false;
            SaveButtonColor = Color.FromHex("#B0B0B0");
            PopupDevices();
        }

        public string PageTitle
        {
            get { return pageTitle; }
            set
            {
                pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }

        public PanelSiteViewModel PanelDetails
        {
            get { return panelDetails; }
            set
            {
                panelDetails = value;
                OnPropertyChanged("PanelDetails");
            }
        }

        /// <summary>
        /// Only swaps the header for the search bar; filtering starts when FilterText changes.
        /// </summary>
        void SearchCommandAsync(object obj)
        {
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
        }

        public string FilterText
        {
            get
            {
                return filterText;
            }
            // Keeps Filters holding the SearchFilter this setter manages: non-empty text updates
            // or adds it, empty text removes it. Typing "smoke" adds a checked SearchFilter with
            // text "smoke"; clearing the box removes it, and ApplyFilter then shows the unfiltered
            // groups. Assigning the current value does nothing.
            set
            {
                if (filterText != value)
                {
                    filterText = value;
                    RaisePropertyChanged(() => FilterText);
                    var searchFilter = Filters.FirstOrDefault(filter => filter is SearchFilter);
                    if (searchFilter != null)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            searchFilter.FilterText = value;
                            searchFilter.IsFilterChecked = true;
                        }
                        else
                        {
                            Filters.Remove(searchFilter);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            searchFilter = new SearchFilter();
                            searchFilter.FilterText = value;
                            searchFilter.IsFilterChecked = true;
                            Filters.Add(searchFilter);
                        }
                    }
                    ApplyFilter();
                }
            }
        }

        /// <summary>
        /// True when the description is blank or contains "unassigned" in any case, and a
        /// ConfigStatusFilter with the matching IsZoneLabelFilter flag is active. ApplyFilter calls
        /// it with true for the zone label and with false for the device description.
        /// </summary>
        bool IsZoneTobeFiltered(string formattedZoneDescription, bool isZoneLabelFilter)
        {
            return (formattedZoneDescription.ToLower().Contains("unassigned") || string.IsNullOrWhiteSpace(formattedZoneDescription))
                && Filters.Any(filter => filter is ConfigStatusFilter && ((ConfigStatusFilter)filter).IsZoneLabelFilter == isZoneLabelFilter);
        }

        /// <summary>
        /// Case-insensitive substring match against the description, the formatted zone label,
        /// MDeviceType and the address with a "d" prefix. For address 12 the text is "d12", so
        /// "D12" matches, and so does "d1". Blank search text or no SearchFilter matches nothing.
        /// </summary>
        bool IsSearchFiltered(DeviceDetailsViewModel device, IDeviceFilter searchFilter, bool ignoreSearch = false)
        {
            if (ignoreSearch || searchFilter == null || string.IsNullOrWhiteSpace(searchFilter.FilterText.Trim()))
            {
                return false;
            }
            if (device.DeviceDescription.ToLower().Contains(searchFilter.FilterText.ToLower()) || device.FormattedZoneDescription.ToLower().Contains(searchFilter.FilterText.ToLower()) || device.MDeviceType.ToLower().Contains(searchFilter.FilterText.ToLower()) || ("d" + device.DeviceModel.DeviceAddress).ToLower().Contains(searchFilter.FilterText.ToLower()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the view from FilteredListOfDevices first, so every filter pass starts from
        /// unfiltered groups.
        /// </summary>
        void ApplyFilter()
        {
            UpdateListContent(false);
            var searchFilter = Filters.Where(filter => filter is SearchFilter).FirstOrDefault();
            if (Filters.Count > 0)
            {
                // Collects the devices that match any filter: an exact, case-insensitive match of
                // a filter's text with the description or device type, an unassigned-zone match,
                // or a search match. These are the devices kept in view.
                var filteredOutDevices = FilteredListOfDevices.SelectMany(moredevicelist => moredevicelist, (moredevicelist, device) => new
                {
                    moredevicelist,
                    device
                }).Where(a => Filters.Any(filter => filter.FilterText.ToLower() == a.device.DeviceDescription.ToLower())
                  || Filters.Any(filter => filter.FilterText.ToLower() == a.device.MDeviceType.ToLower())
                 || IsZoneTobeFiltered(a.device.FormattedZoneDescription, true) || IsZoneTobeFiltered(a.device.DeviceDescription, false) || IsSearchFiltered(a.device, searchFilter)).Select(a => a.device);

                // With devicesExceptInTheList set to true, every device in the view groups that is
                // not in the matched set is removed.
                RemoveListOfDevices(filteredOutDevices, true, ListOfViewDevices);
            }
            else
            {
                // With no filters active, the filtered source goes back to the full list.
                FilteredListOfDevices = ListOfDevices;                
            }
        }
        /// <summary>
        /// A device counts as listed when exactly one entry in filterSourceList has the same
        /// address and LoopID. When devicesExceptInTheList is false, listed devices are removed and
        /// the group subtitle is recounted. When it is true, unlisted devices are removed and the
        /// subtitle keeps its earlier count. filterSourceList is enumerated again for every device
        /// checked.
        /// </summary>
        void RemoveListOfDevices(IEnumerable<DeviceDetailsViewModel> filterSourceList, bool devicesExceptInTheList, IEnumerable<MoreDevicesUIViewModel> listViewSource)
        {
            try
            {
                // Both loops walk ToList snapshots so Remove can change the groups without
                // breaking the enumeration.
                foreach (var moredevice in listViewSource.ToList())
                {
                    foreach (var device in moredevice.ToList())
                    {
                        if (filterSourceList.Where(deviceToDel => deviceToDel.DeviceModel.DeviceAddress ==
                        device.DeviceModel.DeviceAddress && deviceToDel.DeviceModel.LoopID == device.DeviceModel.LoopID).Count() == 1)
                        {
                            if (!devicesExceptInTheList)
                            {
                                moredevice.Remove(device);
                                moredevice.SubTitle = "Devices : " + moredevice.Count();
                            }
                        }
                        else if (devicesExceptInTheList && device != null)
                        {
                            moredevice.Remove(device);
                        }
                    }
                    // A group left empty is marked as not selected.
                    if (moredevice.Count == 0)
                    {
                        moredevice.IsGroupSelected = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the stack trace and rethrows, so the caller still sees the exception.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "RemoveListOfDevices exception: " + e.StackTrace);
                throw;
            }
        }

        public bool IsSearchLayoutVisible
        {
            get
            {
                return isSearchLayoutVisible;
            }
            set
            {
                isSearchLayoutVisible = value;
                RaisePropertyChanged(() => IsSearchLayoutVisible);
            }
        }

        public bool IsHeaderLayoutVisible
        {
            get
            {
                return isHeaderLayoutVisible;
            }
            set
            {
                isHeaderLayoutVisible = value;
                RaisePropertyChanged(() => IsHeaderLayoutVisible);
            }
        }

        /// <summary>
        /// The getter creates an empty ZoneDetailsViewModel on first read, so reads never return
        /// null; the same holds for SelectedPattern below.
        /// </summary>
        public ZoneDetailsViewModel SelectedZone
        {
            get
            {
                if (selectedZone == null)
                {
                    selectedZone = new ZoneDetailsViewModel();                    
                }
                return selectedZone;
            }
            set
            {
                selectedZone = value;
                OnPropertyChanged("SelectedZone");
            }
        }

        public PatternsDetailsViewModel SelectedPattern
        {
            get
            {
                if (selectedPattern == null)
                {
                    selectedPattern = new PatternsDetailsViewModel();
                }
                return selectedPattern;
            }
            set
            {
                selectedPattern = value;
                OnPropertyChanged("SelectedPattern");
            }
        }

        public string SelectedType
        {
            get { return selectedType; }
            set
            {
                selectedType = value; OnPropertyChanged("SelectedType");
            }
        }

        public bool IsButtonEnable
        {
            get { return isButtonEnable; }
            set
            {
                isButtonEnable = value; OnPropertyChanged("IsButtonEnable");
            }
        }

        public Color SaveButtonColor
        {
            get
            { return saveButtonColor; }
            set
            { saveButtonColor = value;OnPropertyChanged("SaveButtonColor"); }
        }

        /// <summary>
        /// Builds a new list on every read; InitializeAsync uses element 0 as the default
        /// SelectedType.
        /// </summary>
        public List<string> FilterList
        {
            get
            {
                List<string> listTypes = new List<string>();
                listTypes.Add("Loop View");
                listTypes.Add("Zone View");
                return listTypes;
            }
        }

        public ICommand FilterDevicesCommand => new Command(FilterDevicesCommandAsync);

        /// <summary>
        /// The getter turns a null field into a new empty list, so callers never see null even
        /// after ApplyFilters assigns null.
        /// </summary>
        internal List<IDeviceFilter> Filters
        {
            get
            {
                if (filters == null)
                {
                    filters = new List<IDeviceFilter>();
                }
                return filters;
            }
            set
            {
                filters = value;
            }
        }

        /// <summary>
        /// Master groups built by PopupDevices. Selection flags are read from here, so devices
        /// hidden by a filter or a collapsed group still count as selected.
        /// </summary>
        public ObservableCollection<MoreDevicesUIViewModel> ListOfDevices { get; set; }

        /// <summary>
        /// Source that UpdateListContent copies into the view; PopupDevices points it at the same
        /// instance as ListOfDevices.
        /// </summary>
        public ObservableCollection<MoreDevicesUIViewModel> FilteredListOfDevices { get; set; }

        public ObservableCollection<MoreDevicesUIViewModel> ListOfViewDevices
        {
            get
            {
                return listOfViewDevices;
            }
            set
            {
                listOfViewDevices = value;
                RaisePropertyChanged(() => ListOfViewDevices);
            }
        }

        private void PopupDevices()
        {
            var devicesList = new ObservableCollection<MoreDevicesUIViewModel>();
            var groupeddevices=new List<IGrouping<int, DeviceDetailsViewModel>>();
            // The candidates come from the zone's or the pattern's full device list, grouped by
            // LoopID (a Pluto panel's by loop number).
            if (!isPatternSelected)
            {
                // For a Pluto panel the key is the device's LoopNumber, otherwise its LoopID.
                groupeddevices = SelectedZone.ListOfAllDevicesViewModel.GroupBy(a => PanelDetails.PanelPlutoModel != null ? a.LoopNumber : a.DeviceModel.LoopID).ToList();
            }
            else
            {
                groupeddevices = SelectedPattern.ListOfAllDevicesViewModel.GroupBy(a => a.DeviceModel.LoopID).ToList();
            }
            // Group titles are numbered by position, not by key: groups keyed 3 and 5 show as LOOP
            // 1 and LOOP 2, in first-occurrence order.
            var count = 1;
            foreach (var grouping in groupeddevices)
            {
                // The first subtitle counts the whole group; it is replaced after the loop with
                // the number actually offered.
                var listOfObjects = new MoreDevicesUIViewModel(null, string.Format("LOOP {0}", count),
                    string.Format("Devices : {0}", grouping.Count()), "Loop",false);
                foreach (var d in grouping.OrderBy(d => d.DeviceModel, new DeviceDetailsComaprer()))
                {
                    // Clears any selection left on the shared device object so the page opens with
                    // nothing picked.
                    d.IsDeviceSelected = false;
                    // The empty branches exclude devices. For a pattern, they exclude devices
                    // already in it and devices that are not output modules. For a zone, they
                    // exclude devices already in it, matched by zone number or by zone id. Only
                    // devices that reach the else branch are offered.
                    if (isPatternSelected && d.DeviceModel.PatternID == SelectedPattern.Id)
                    {
                    }
                    else if (isPatternSelected && d.DeviceModel.DeviceCategory != DevCategory.OutputModules)
                    {
                    }
                    else if (!isPatternSelected && d.DeviceModel.ZoneDetails!=null && d.DeviceModel.ZoneDetails.ZoneNumber == SelectedZone.ZoneNumber)
                    { }
                    else if (!isPatternSelected && (d.DeviceModel.ZoneID == SelectedZone.Id || d.DetectorDeviceModel.ZoneId == SelectedZone.Id || d.ModulesDeviceModel.ZoneId == SelectedZone.Id))
                    { }
                    else
                    {
                        listOfObjects.Add(d);
                        // Refreshes the device's zone label from the database, keyed by the Pluto
                        // model's Id when there is one, otherwise by the panel Id.
                        DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(d, PanelDetails.PanelPlutoModel?.Id ?? PanelDetails.Id, PanelDetails.PanelTypeVariant);
                    }
                }
                // Groups are added even when every device was excluded. With 10 devices and 4
                // excluded, the subtitle becomes "Devices : 6".
                devicesList.Add(listOfObjects);
                listOfObjects.SubTitle = string.Format("Devices : {0}", listOfObjects.Count);
                count += 1;
            }

            ListOfDevices = devicesList;
            FilteredListOfDevices = devicesList;
            // Filters was just cleared, so the filter pass below runs only when search text
            // remains, and with no filters it only rebuilds the view.
            Filters.Clear();
            UpdateListContent(Filters.Count > 0 || !string.IsNullOrWhiteSpace(FilterText));
        }

        /// <summary>
        /// Builds the same kind of groups per zone from the database instead of per loop. Zone
        /// number 161 is skipped, each zone collects devices from every loop whose ZoneID is the
        /// zone's Id, and the same exclusion rules apply.
        /// </summary>
        private void PopupDevicesByZones()
        {
            var devicesList = new ObservableCollection<MoreDevicesUIViewModel>();
            var zoneDetailsList = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);
            foreach (ZoneDetailsModel zone in zoneDetailsList)
            {
                if (zone.ZoneNumber == 161)
                    continue;
                if (SelectedZone == null && zone.Id == SelectedZone.Id)
                    continue;
                // The query is lazy and runs again for the count, the Any check and the sort.
                var loopsDevcice = PanelDetails.ListofLoops.Where(loop => loop != null && loop.ListofDevices != null)
                    .SelectMany(loop => loop.ListofDevices, (loop, device) => new { loop, device })
                    .Where(a => a.device.DeviceModel.ZoneID == zone.Id).Select(a => a.device);

                var listOfObjects = new MoreDevicesUIViewModel(null, "ZONE " + zone.ZoneNumber + " : " +zone.ZoneDescription,
                        string.Format("Devices : {0}", loopsDevcice == null ? 0 : loopsDevcice.ToList().Count), "Zone",false);

                if (loopsDevcice != null && loopsDevcice.Any())
                {
                    foreach (var d in loopsDevcice.OrderBy(d => d.DeviceModel, new DeviceDetailsComaprerBasedOnLoop()).ToList())
                    {
                        // Only devices whose ZoneDetails number matches this zone are offered
                        // under it.
                        if (d.DeviceModel.ZoneDetails != null && d.DeviceModel.ZoneDetails.ZoneNumber == zone.ZoneNumber)
                        {
                            d.IsDeviceSelected = false;
                            if (isPatternSelected && d.DeviceModel.PatternID == SelectedPattern.Id)
                            {

                            }
                            else if (isPatternSelected && d.DeviceModel.DeviceCategory != DevCategory.OutputModules)
                            {
                            }
                            else if (!isPatternSelected && d.DeviceModel.ZoneDetails != null && d.DeviceModel.ZoneDetails.ZoneNumber == SelectedZone.ZoneNumber)
                            {
                            }
                            else if (!isPatternSelected && d.DeviceModel.ZoneID == SelectedZone.Id)
                            { }
                            else
                            {
                                listOfObjects.Add(d);
                                // In the zone grouping the device's label shows its loop name,
                                // since the group header already names the zone.
                                d.FormattedZoneDescription = d.DeviceModel.LoopDetails.LoopName;
                            }
                        }
                    }
                    
                }
                devicesList.Add(listOfObjects);
                listOfObjects.SubTitle = string.Format("Devices : {0}", listOfObjects.Count);
            }
            
            ListOfDevices = devicesList;
            FilteredListOfDevices = devicesList;
            Filters.Clear();
            UpdateListContent(Filters.Count > 0 || !string.IsNullOrWhiteSpace(FilterText));
        }

        /// <summary>
        /// Each visible group is a new MoreDevicesUIViewModel that shares the device objects, so
        /// toggling selection in the view changes the master list too. Collapsed groups show only a
        /// header whose subtitle counts all their devices. When canApplyFilter is true, ApplyFilter
        /// runs, and it calls back here with false, so the two do not loop.
        /// </summary>
        private void UpdateListContent(bool canApplyFilter)
        {
            ListOfViewDevices.Clear();
            foreach (var listOfObject in FilteredListOfDevices)
            {
                var listOfObjects = new MoreDevicesUIViewModel(null, listOfObject.Title, string.Format("Devices : {0}", listOfObject.Count), listOfObject.ShortName, listOfObject.Expanded);
                listOfObjects.ZoneCount = listOfObject.Count;
                if (listOfObject.Expanded)
                {
                    // Only the expanded group gets an auto-sized body, 75-unit rows and its
                    // devices.
                    listOfObjects.ZoneHeight = new GridLength(1, GridUnitType.Auto);
                    listOfObjects.ViewCellHeight = 75;
                    foreach (var device in listOfObject)
                    {
                        listOfObjects.Add(device);
                    }
                }
                ListOfViewDevices.Add(listOfObjects);
            }
            if(canApplyFilter)
            ApplyFilter();
        }

        /// <summary>
        /// A device tap flips its selection and recomputes the Add button. A header tap works as an
        /// accordion: the group with the same Title toggles and every other group collapses, then
        /// the view is rebuilt and the filters are applied again.
        /// </summary>
        private void OnSelectedPatternItem(object obj)
        {
            if (obj is DeviceDetailsViewModel)
            {
                DeviceDetailsViewModel devices = (DeviceDetailsViewModel)obj;
                {
                    if (devices.IsDeviceSelected)
                    {
                        devices.IsDeviceSelected = false;
                    }
                    else
                    {
                        devices.IsDeviceSelected = true;
                    }
                    EnableAddDeviceButton();
                }
            }
            if(obj is MoreDevicesUIViewModel)
            {
                foreach (var devices in FilteredListOfDevices)
                {                    
                    if (devices.Title == ((MoreDevicesUIViewModel)obj).Title)
                    {
                        devices.Expanded = !devices.Expanded;
                    }
                    else
                    {
                        devices.Expanded = false;
                    }
                }
                UpdateListContent(Filters.Count > 0 || !string.IsNullOrWhiteSpace(FilterText));
            }
        }

        /// <summary>
        /// Passes the total device count across all loops and the current Filters instance to the
        /// filter page. This page receives filter lists through the ApplyFilters subscription.
        /// </summary>
        async void FilterDevicesCommandAsync(object obj)
        {
            var numberofdevices = PanelDetails.ListofLoops.Where(loop => loop != null && loop.ListofDevices != null).Select(loop => loop.ListofDevices.Count).Sum();
            await NavigationService.NavigateToAsync(typeof(FilterDeviceListPageViewModel), numberofdevices, Filters);
        }

        /// <summary>
        /// The button ends up enabled only when some device in ListOfDevices is selected: the first
        /// group with a selection enables it and stops the scan, and each group before it sets it
        /// back to disabled. With no groups the state is left unchanged.
        /// </summary>
        private void EnableAddDeviceButton()
        {
            foreach (var item in ListOfDevices)
            {
                var data = item.Any(a => a.IsDeviceSelected);

                if (data == true)
                {
                    IsButtonEnable = true;
                    SaveButtonColor = Color.FromHex("#1792E5");
                    break;

                }
                else
                {
                    IsButtonEnable = false;
                    SaveButtonColor = Color.FromHex("#B0B0B0");
                }
            }
        }

        private void OnSelectItemAsync(object selectedItem)
        {
            DeviceDetailsViewModel item = selectedItem as DeviceDetailsViewModel;
            if (item != null)
                item.IsDeviceSelected = !item.IsDeviceSelected;
        }

        /// <summary>
        /// For a zone, each selected device in ListOfDevices gets the zone's Id, a ZoneDetailsModel
        /// built from SelectedZone and the panel's timestamps. The devices are then saved in one
        /// DeviceAccess "Update" call. If nothing is selected, nothing is saved and the page stays
        /// open.
        /// </summary>
        private void AddDevices()
        {
            if (isPatternSelected)
            {
                AddDevicesForPatterns();
                return;
            }
            ZoneDetailsModel zoneDetailsModel = new ZoneDetailsModel();
            zoneDetailsModel.Id = SelectedZone.Id;
            zoneDetailsModel.PanelID = PanelDetails.Id;
            zoneDetailsModel.ZoneDescription = SelectedZone.ZoneDescription;
            zoneDetailsModel.ZoneNumber = SelectedZone.ZoneNumber;
            zoneDetailsModel.ListOfDevices = new List<DeviceDetailModel>();
            foreach (var data in ListOfDevices)
            {
                var selectedDevices = data.Where(a => a.IsDeviceSelected);
                foreach (var device in selectedDevices)
                {
                    DeviceDetailModel deviceDetailModel = new DeviceDetailModel();
                    device.DeviceModel.ZoneDetails = zoneDetailsModel;

                    device.DeviceModel.CreatedTimeStamp = PanelDetails.CreatedTimeStamp;
                    device.DeviceModel.LastModifiedTimeStamp = PanelDetails.LastModifiedTimeStamp;
                    device.DeviceModel.ZoneDetails = zoneDetailsModel;
                    device.DeviceModel.ZoneID = SelectedZone.Id;
                    // A Pluto device is also written at once through PerformDeviceCUDOperation,
                    // and its zone label is refreshed, before the batch update below.
                    if (PanelDetails.PanelPlutoModel != null)
                    {
                        // A Pluto device keeps its zone in its detector or module, in PlutoDB.
                        device.DetectorDeviceModel.ZoneId = device.ModulesDeviceModel.ZoneId = SelectedZone.Id;
                        var plutoDevice = new List<DeviceDetailsViewModel> { device };
                        DatabaseUtility.PerformDeviceCUDOperation(ref plutoDevice, DatabaseUtility.DatabaseOperation.Update, PanelDetails.PanelTypeVariant);
                        DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(device, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant);
                    }
                    deviceDetailModel = device.DeviceModel;
                    zoneDetailsModel.ListOfDevices.Add(deviceDetailModel);
                    // Adds the device to the zone's own list, so the zone page receives the new
                    // members in the message sent by UpDateZonePage.
                    SelectedZone.ListOfDevicesViewModel.Add(device);
                }
            }

            if (zoneDetailsModel.ListOfDevices.Any())
            {
                DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "Update", zoneDetailsModel.ListOfDevices);
                UpDateZonePage();
            }
        }

        /// <summary>
        /// Same flow as the zone case, but each selected device only gets the pattern's Id and the
        /// panel's timestamps before the batch update and the message.
        /// </summary>
        private void AddDevicesForPatterns()
        {
            PatternDetailsModel patternDetailsModel = new PatternDetailsModel();
            patternDetailsModel.Id = SelectedPattern.Id;
            patternDetailsModel.PanelID = PanelDetails.Id;
            patternDetailsModel.PatternNumber = SelectedPattern.PatternNumber;
            patternDetailsModel.ListOfDevices = new List<DeviceDetailModel>();
            foreach (var data in ListOfDevices)
            {
                var selectedDevices = data.Where(a => a.IsDeviceSelected);
                foreach (var device in selectedDevices)
                {
                    DeviceDetailModel deviceDetailModel = new DeviceDetailModel();
                    device.DeviceModel.CreatedTimeStamp = PanelDetails.CreatedTimeStamp;
                    device.DeviceModel.LastModifiedTimeStamp = PanelDetails.LastModifiedTimeStamp;
                    device.DeviceModel.PatternID = SelectedPattern.Id;
                    deviceDetailModel = device.DeviceModel;                    
                    patternDetailsModel.ListOfDevices.Add(deviceDetailModel);
                    SelectedPattern.ListOfDevicesViewModel.Add(device);
                }
            }

            if (patternDetailsModel.ListOfDevices.Count > 0)
            {
                DataPersistence.HydraPersistenceInstance.PerformOperation<DeviceAccess>(typeof(DeviceAccess), "Update", patternDetailsModel.ListOfDevices);
                UpdatePatterPage();
            }
        }

        /// <summary>
        /// Runs when an ApplyFilters message arrives. CloseSearch first removes the SearchFilter
        /// from the old list, then the received list becomes Filters by reference. A non-empty list
        /// is applied; an empty one just rebuilds the unfiltered view.
        /// </summary>
        private void ApplyFilters(List<IDeviceFilter> filters)
        {
            CloseSearch();
            Filters = filters;
            FilterText = string.Empty;
            if (Filters != null && Filters.Count > 0)
            {
                    ApplyFilter();
            }
            else
            {
                UpdateListContent(false);
            }
        }

        private async void ClosePage()
        {
            // Unsubscribes before leaving, so a closed page no longer reacts to ApplyFilters
            // messages.
            UnSubscribeAllEvents();
            await NavigationService.NavigateBackAsync();
        }

        void UpDateZonePage()
        {
            // Sends the updated SelectedZone as the message payload, then closes this page.
            MessagingCenter.Send(SelectedZone, "AddDeviceToZone");
            ClosePage();
        }

        void UpdatePatterPage()
        {
            // Sends the updated SelectedPattern as the message payload, then closes this page.
            MessagingCenter.Send(SelectedPattern, "AddDeviceToPatterns");
            ClosePage();
        }
    }
}
