/*
 * Keeps the panel page's device and event lists in step with the user's filters and search text.
 * Setting FilterText adds, updates or removes a SearchFilter in Filters. It then waits a second
 * and, if the text has not changed meanwhile, calls ApplyFilter. ApplyFilter either regroups the
 * devices from BasedeviceList or narrows AllEvents, depending on which page is visible. Selection
 * state is cleared across three separate collections, and SelectedDeviceCount decides whether edit
 * and delete are enabled.
 */
using Acr.UserDialogs;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.PlutoComlayer;
using Microsoft.AppCenter.Crashes;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Forms.Device;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        #region Private methods

        /// <summary>
        /// Resets every selection flag on three views of the devices: the displayed groups, the
        /// full group list and the loop models on PanelDetails. Each collection is checked on its
        /// own, so a null or empty one is simply skipped. Setting SelectedDeviceCount to 0 also
        /// turns off CanEditDeviceCmdExec and CanDeleteDevice through its setter.
        /// </summary>
        private void ClearAllDeviceSelection()
        {
            try
            {
                if (ListOfViewDevices != null && ListOfViewDevices.Count > 0)
                {
                    foreach (var group in ListOfViewDevices)
                    {
                        group.IsGroupSelected = false;

                        foreach (var device in group)
                        {
                            device.IsDeviceSelected = false;
                        }
                    }
                }

                if (ListOfDevices != null && ListOfDevices.Count > 0)
                {
                    foreach (var group in ListOfDevices)
                    {
                        group.IsGroupSelected = false;

                        foreach (var device in group)
                        {
                            device.IsDeviceSelected = false;
                        }
                    }
                }

                if (PanelDetails != null && PanelDetails.ListofLoops != null && PanelDetails.ListofLoops.Count > 0)
                {
                    foreach (var loop in PanelDetails.ListofLoops)
                    {
                        foreach (var device in loop.ListofDevices)
                        {
                            device.IsDeviceSelected = false;
                        }
                    }
                }

                SelectedDeviceCount = 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // The count is zeroed even after a failure, so edit and delete end up disabled.
                // Flags visited before the failure stay cleared, and later ones may remain set.
                SelectedDeviceCount = 0;
            }
        }

        /// <summary>
        /// Swaps the header bar for the search bar; the argument is not used. CloseSearch reverses
        /// this.
        /// </summary>
        private void SearchCommandAsync(object obj)
        {
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
        }

        public void CloseSearch()
        {
            // clear Filter
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            // Assigning an empty string goes through the FilterText setter, which removes the
            // SearchFilter and schedules a refilter, so closing search brings back the unfiltered
            // list. If the text was already empty, the setter does nothing.
            FilterText = string.Empty;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Plain auto-property with no change notification, so bindings are not told when the list
        /// is replaced.
        /// </summary>
        public List<MoreDevicesUIViewModel> ListOfDevices { get; set; }
        /// <summary>
        /// Unlike ListOfViewDevices, this raises PropertyChanged on every assignment, even when the
        /// same instance is assigned again.
        /// </summary>
        public ObservableCollection<DeviceDetailsViewModel> ListOfProgZonesDevices
        {
            get => listOfProgZonesDevices;
            set
            {
                listOfProgZonesDevices = value;
                RaisePropertyChanged(() => ListOfProgZonesDevices);
            }
        }


        /// <summary>
        /// Raises PropertyChanged only when a different collection instance is assigned; assigning
        /// the same instance again is silent.
        /// </summary>
        public ObservableCollection<MoreDevicesUIViewModel> ListOfViewDevices
        {
            get => listOfViewDevices;
            set
            {
                if (listOfViewDevices != value)
                {
                    listOfViewDevices = value;
                    RaisePropertyChanged(() => ListOfViewDevices);
                }
            }
        }

        public ObservableCollection<OnBoardInputModulesViewModel> ListOfOnBoardInputDevices
        {
            get => listOfOnBoardInputDevices;
            set
            {
                listOfOnBoardInputDevices = value;
                RaisePropertyChanged(() => ListOfOnBoardInputDevices);
            }
        }
        

        public ObservableCollection<OnBoardOutputModulesViewModel> ListOfOnBoardOutputDevices
        {
            get => listOfOnBoardOutputDevices;
            set
            {
                listOfOnBoardOutputDevices = value;
                RaisePropertyChanged(() => ListOfOnBoardOutputDevices);
            }
        }
        
        public bool IsAddImageVisible
        {
            get => isAddImageVisible;
            set
            {
                isAddImageVisible = value;
                RaisePropertyChanged(() => IsAddImageVisible);
            }
        }

        public bool IsRefreshImageVisible
        {
            get
            {
                return isRefreshImageVisible;
            }
            set
            {
                isRefreshImageVisible = value;
                RaisePropertyChanged(() => IsRefreshImageVisible);
            }
        }

        public bool IsSearchImageVisible
        {
            get
            {
                return isSearchImageVisible;
            }
            set
            {
                isSearchImageVisible = value;
                RaisePropertyChanged(() => IsSearchImageVisible);
            }
        }

        /// <summary>
        /// Working copy of the grouped devices. The device filter clears it and rebuilds it from
        /// BasedeviceList on every pass. Only this class can replace the list.
        /// </summary>
        public List<MoreDevicesUIViewModel> PreFilterDeviceviewModels { get; private set; }

        public int SelectedDeviceCount
        {
            get
            {
                return selectedDeviceCount;
            }
            set
            {
                // Edit needs exactly one selected device, while delete needs at least one. With 1
                // selected, both are enabled; with 3, only delete; with 0, neither. Both flags are
                // set before PropertyChanged is raised for the count.
                selectedDeviceCount = value;
                if (SelectedDeviceCount == 1)
                {
                    CanEditDeviceCmdExec = true;
                }
                else
                {
                    CanEditDeviceCmdExec = false;
                }
                if (SelectedDeviceCount > 0)
                {
                    CanDeleteDevice = true;
                }
                else
                {
                    CanDeleteDevice = false;
                }
                RaisePropertyChanged(() => SelectedDeviceCount);
            }
        }

        public bool IsSelectedDevicesLayoutVisible
        {
            get
            {
                return isSelectedDevicesLayoutVisible;
            }
            set
            {
                isSelectedDevicesLayoutVisible = value;
                RaisePropertyChanged(() => IsSelectedDevicesLayoutVisible);
            }
        }

        public bool CanEditDeviceCmdExec
        {
            get
            {
                return canEditDeviceCmdExec;
            }
            set
            {
                canEditDeviceCmdExec = value;
                RaisePropertyChanged(() => CanEditDeviceCmdExec);
            }
        }

        public bool IsDeviceLableVisible
        {
            get { return isDeviceLableVisible; }
            set
            {
                isDeviceLableVisible = value;
                RaisePropertyChanged(() => IsDeviceLableVisible);
            }
        }

        public bool IsDeviceGridVisible
        {
            get { return isDeviceGridVisible; }
            set
            {
                isDeviceGridVisible = value;
                RaisePropertyChanged(() => IsDeviceGridVisible);
            }
        }

        public bool IsSearchLayoutVisible
        {
            get { return isSearchLayoutVisible; }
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

        public bool IsHeaderInfoLayoutVisible
        {
            get { return isHeaderInfoLayoutVisible; }
            set
            {
                isHeaderInfoLayoutVisible = value;
                RaisePropertyChanged(() => IsHeaderInfoLayoutVisible);
            }
        }

        /// <summary>
        /// Stores and announces the text but starts no filtering itself, unlike FilterText.
        /// </summary>
        public string ProgZonefilterText
        {
            get => progZonefilterText;
            set
            {
                progZonefilterText = value;
                RaisePropertyChanged(() => ProgZonefilterText);
            }
        }

        public string FilterText
        {
            get => filterText;
            set
            {
                // Acts only on a real change, so setting the same text twice does not start a
                // second filter pass.
                if (filterText != value)
                {
                    filterText = value;
                    RaisePropertyChanged(() => FilterText);
                    // Reuses the first SearchFilter in Filters and creates one only when none
                    // exists, so this setter never adds a second one. Empty text removes it rather
                    // than leaving a blank entry.
                    var _searchFilter = Filters.FirstOrDefault(filter => filter is SearchFilter);
                    if (_searchFilter != null)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            _searchFilter.FilterText = value;
                            _searchFilter.IsFilterChecked = true;
                        }
                        else
                            Filters.Remove(_searchFilter);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            _searchFilter = new SearchFilter();
                            _searchFilter.FilterText = value;
                            _searchFilter.IsFilterChecked = true;
                            Filters.Add(_searchFilter);
                        }
                    }

                    // Debounce: the delegate remembers the text, waits one second and refilters
                    // only if filterText is still the same. Typing "a" and then "ab" within that
                    // second makes the first delegate see "ab" differ from "a" and skip, so only
                    // "ab" is filtered.
                    Device.InvokeOnMainThreadAsync(async () =>
                    {
                        string _filterText = filterText;
                        await Task.Delay(1000);
                        if (_filterText == filterText)
                        {

                            // The loading indicator is shown only for non-empty text, but it is
                            // cleared after every pass.
                            if (!string.IsNullOrEmpty(filterText))
                                IsLoadingText = true;
                            await ApplyFilter();
                            IsLoadingText = false;
                        }
                    });
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Filters whichever page is visible, with the device page checked first. If neither page
        /// is visible, nothing happens.
        /// </summary>
        private async Task ApplyFilter()
        {
            if (IsDevicePageVisible)
            {
                await ApplyFilterForDevices();
            }
            else if (IsEventsPageVisible)
            {
                ApplyFilterForEvents();
            }
        }

        /// <summary>
        /// Passes the number of events already listed and 50 to Get, then appends every event it
        /// returns to the shown list, one Add at a time.
        /// </summary>
        private void LoadMoreEventsCommandAsync()
        {
            var _eventsToAdd = Get(ListOfEventLogs.Count(), 50);
            foreach (var eventobj in _eventsToAdd)
            {
                ListOfEventLogs.Add(eventobj);
            }
        }

        /// <summary>
        /// Always filters from AllEvents rather than the shown list, so widening the text brings
        /// events back. Matching is a case-insensitive substring test on name, device or zone, time
        /// and date. For example, "fire" matches an event named "FIRE ALARM". Nothing happens when
        /// ListOfEventLogs is null.
        /// </summary>
        private void ApplyFilterForEvents()
        {
            if (ListOfEventLogs != null)
            {
                if (string.IsNullOrEmpty(filterText))
                {
                    // Empty text shows AllEvents itself rather than a copy, so both properties
                    // then refer to one collection.
                    ListOfEventLogs = AllEvents;
                }
                else
                {
                    var filterEvents = AllEvents.Where(x => x.EventName.ToLower().Contains(filterText.ToLower())
                                                        || x.EventFromDeviceZone.ToLower().Contains(filterText.ToLower())
                                                        || x.EventTime.ToLower().Contains(filterText.ToLower())
                                                        || x.EventDate.ToLower().Contains(filterText.ToLower()));
                    ListOfEventLogs = filterEvents.ToObservableCollection();
                }
                // The label counts the filtered list; for example, 12 matches gives "12 Events".
                NumberofEventsText = ListOfEventLogs.Count.ToString() + " Events";
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// Regroups the device list under the active Filters. UpdateDeviceListContent is awaited
        /// first. If BasedeviceList then holds no device at all, nothing else happens. Any
        /// exception is reported to App Center, and the loading flag is cleared.
        /// </summary>
        private async Task ApplyFilterForDevices()
        {
            try
            {
                checkbasedeviceslistChanged = false;
                await UpdateDeviceListContent(true);
                if (BasedeviceList != null && GetListOfDevices(BasedeviceList).Count() > 0)
                {
                    isMoreDeviceHeaderTapped = false;

                    if (Filters != null)
                    {
                        IDeviceFilter searchFilter = Filters.FirstOrDefault(filter => filter is SearchFilter);
                        // Filters are applied when there are two or more, or exactly one that is
                        // not a blank search. With no filters, or only a blank SearchFilter, the
                        // code falls back to DevicesTabCommandAsync instead.
                        if (Filters.Count > 1 || (Filters.Count == 1 && (searchFilter == null || (searchFilter != null && !string.IsNullOrWhiteSpace((searchFilter as SearchFilter).FilterText)))))
                        {
                            bool ingoreSearch = false;
                            // Filters is never empty inside this branch, so ingoreSearch is true
                            // exactly when the search box is blank. A leftover SearchFilter is
                            // then not used for matching.
                            if (Filters.Count > 0 && string.IsNullOrWhiteSpace(FilterText))
                                ingoreSearch = true;

                            // The rebuild runs only while the device grid is visible. Otherwise
                            // the pass ends without touching the list.
                            if (IsDeviceGridVisible)
                            {
                                // Records which filter kinds are present, to choose between the
                                // two queries below.
                                bool isConfigFilter = false, isInputFilter = false, isOutputFilter = false;
                                foreach (var f in Filters)
                                {
                                    if (f is ConfigStatusFilter)
                                        isConfigFilter = true;
                                    if (f is OutputDeviceFilter)
                                        isOutputFilter = true;
                                    if (f is InputDeviceFilter)
                                        isInputFilter = true;
                                }


                                IEnumerable<DeviceDetailsViewModel> _filterList = null;
                                // When a config status filter is combined with an input or output
                                // filter, a device matches the status clause only if its expected
                                // status equals one of the selected statuses and its type one of
                                // the selected types. The third
                                // alternative is already covered by the first two.
                                if ((isConfigFilter == true && isInputFilter == true) || (isConfigFilter == true && isOutputFilter == true) || (isConfigFilter == true && isOutputFilter == true && isInputFilter == true))
                                {
                                    _filterList = from moredevicelist in BasedeviceList
                                                  from device in moredevicelist
                                                  where (Filters.Any(a => a is ConfigStatusFilter && ((a as ConfigStatusFilter).FilterType.ToLower()).Equals(device.ExpectedBasedeviceStatus.ToLower()))
                                                             && Filters.Any(a => (a is InputDeviceFilter || a is OutputDeviceFilter) && a.FilterText == device.MDeviceType))
                                                        || IsZoneTobeFiltered(device.FormattedZoneDescription, true) || IsZoneTobeFiltered(device.DeviceDescription, false)
                                                        || IsSearchFiltered(device, searchFilter, ingoreSearch)
                                                  select device;
                                }
                                else
                                {
                                    // Without a config-plus-type combination, every clause is
                                    // ORed. A device is collected if any one of these holds: its
                                    // expected status matches any config filter
                                    // (case-insensitive), its MDeviceType equals any input or
                                    // output filter text exactly, a zone test matches, or the
                                    // search matches.
                                    _filterList = from moredevicelist in BasedeviceList
                                                  from device in moredevicelist
                                                  where Filters.Any(a => a is ConfigStatusFilter && ((a as ConfigStatusFilter).FilterType.ToLower()).Equals(device.ExpectedBasedeviceStatus.ToLower()))
                                                      || Filters.Any(a => (a is InputDeviceFilter || a is OutputDeviceFilter) && a.FilterText == device.MDeviceType)
                                                      || IsZoneTobeFiltered(device.FormattedZoneDescription, true) || IsZoneTobeFiltered(device.DeviceDescription, false)
                                                      || IsSearchFiltered(device, searchFilter, ingoreSearch)
                                                  select device;
                                }

                                // Regroups from BasedeviceList on every pass, copying each group's
                                // header data and its group selection flag.
                                PreFilterDeviceviewModels.Clear();
                                foreach (var items in BasedeviceList)
                                {
                                    MoreDevicesUIViewModel groupModel = new MoreDevicesUIViewModel(items.Miscobj, items.Title, items.SubTitle, items.ShortName, items.Expanded);
                                    // ZoneCount is the size of the source group, counted before
                                    // devices without an address are dropped below.
                                    groupModel.ZoneCount = items.Count;
                                    groupModel.IsGroupSelected = items.IsGroupSelected;
                                    // The direct cast throws if a group's Miscobj is not a
                                    // LoopDetailsViewModel, and the catch below then ends the
                                    // whole pass.
                                    var loopmodel = new LoopDetailsViewModel(((LoopDetailsViewModel)items.Miscobj).LoopPlutoModel);
                                    // Looks up zone number 1 for this panel and variant. It is
                                    // read again for each group, and it is null if no such zone
                                    // exists.
                                    var zoneobj = DatabaseUtility.GetAllZoneDetails(PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant).Where(z => (z as ZoneModel).ZoneNumber == 1).FirstOrDefault();
                                    foreach (var device in items)
                                    {
                                        // A device is kept only if it has a detector address or,
                                        // failing that, a module address. A device with neither is
                                        // left out of the rebuilt group.
                                        if ((device.DetectorDeviceModel.DeviceAddress != null) && (device.DetectorDeviceModel.DeviceAddress != string.Empty))
                                        {
                                            DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(device, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant, zoneobj);
                                            loopmodel.ListofDevices.Add(device);
                                            groupModel.Add(device);
                                        }
                                        else if ((device.ModulesDeviceModel.DeviceAddress != null) && (device.ModulesDeviceModel.DeviceAddress != string.Empty))
                                        {
                                            DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(device, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant, zoneobj);
                                            loopmodel.ListofDevices.Add(device);
                                            groupModel.Add(device);
                                        }
                                    }
                                    PreFilterDeviceviewModels.Add(groupModel);
                                }
                                // _filterList is a deferred LINQ query, so nothing in it is
                                // evaluated until it is enumerated. Afterwards, a new
                                // ObservableCollection is assigned on the main thread, so the
                                // ListOfViewDevices setter sees a new instance and notifies. This
                                // method does not wait for that assignment.
                                if (_filterList != null)
                                {
                                    RemoveListOfDevices(_filterList, true, PreFilterDeviceviewModels);
                                }
                                // The device list shows the filtered groups.
                                Device.BeginInvokeOnMainThread(() => ListOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>(PreFilterDeviceviewModels));
                            }
                        }
                        else
                            await DevicesTabCommandAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsLoadingText = false;
            }
        }
        /// <summary>
        /// Flattens the groups into one sequence of devices, skipping null groups. The caller uses
        /// it as an any-device test before filtering.
        /// </summary>
        private IEnumerable<DeviceDetailsViewModel> GetListOfDevices(IEnumerable<MoreDevicesUIViewModel> preFilterDeviceviewModels)
        {
            return preFilterDeviceviewModels.Where(moredeviceList => moredeviceList != null)
                    .SelectMany(moredeviceList => moredeviceList, (moredeviceList, device) => device);
        }

        /// <summary>
        /// Returns true when the search text occurs, case-insensitively, in the device's
        /// description, formatted zone, type, or address prefixed with "d". For example, address
        /// "12" becomes "d12", so searching "d1" or "12" matches. Returns false when search is
        /// ignored, there is no search filter, or its text is blank.
        /// </summary>
        private bool IsSearchFiltered(DeviceDetailsViewModel device, IDeviceFilter searchFilter, bool ignoreSearch = false)
        {
            if (ignoreSearch || searchFilter == null || string.IsNullOrWhiteSpace(searchFilter.FilterText.Trim()))
                return false;

            // The detector address takes precedence. The module address is checked only when the
            // detector address is null or empty, and a device with neither address never matches.
            if ((device.DetectorDeviceModel.DeviceAddress != null) && (device.DetectorDeviceModel.DeviceAddress != string.Empty))
            {
                if (device.DeviceDescription.ToLower().Contains(searchFilter.FilterText.ToLower()) ||
                   device.FormattedZoneDescription.ToLower().Contains(searchFilter.FilterText.ToLower()) ||
                    device.MDeviceType.ToLower().Contains(searchFilter.FilterText.ToLower()) ||
                     ('d' + device.DetectorDeviceModel.DeviceAddress).ToLower().Contains(searchFilter.FilterText.ToLower()))
                {
                    return true;
                }
            }
            else if ((device.ModulesDeviceModel.DeviceAddress != null) && (device.ModulesDeviceModel.DeviceAddress != string.Empty))
            {
                if (device.DeviceDescription.ToLower().Contains(searchFilter.FilterText.ToLower()) ||
                             device.FormattedZoneDescription.ToLower().Contains(searchFilter.FilterText.ToLower()) ||
                              device.MDeviceType.ToLower().Contains(searchFilter.FilterText.ToLower()) ||
                               ('d' + device.ModulesDeviceModel.DeviceAddress).ToLower().Contains(searchFilter.FilterText.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
