/*
 * Drives device selection, search filtering and device deletion for the panel details page, plus
 * the start of the zone change flow. Devices live in three places that are kept in step: the
 * grouped ListOfViewDevices shown in the view, the grouped ListOfDevices, and the loops of
 * PanelDetails. Selection flags, deletion and clearing therefore walk all three. FilterText keeps
 * a SearchFilter in Filters in step with the typed text and applies the filter after a one-second
 * pause, to devices or events depending on which page is visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PanelDetailsPageViewModel:ViewModelBase
    {
        /// <summary>
        /// Each group is a collection of devices. Deletion and selection clearing update this list
        /// together with ListOfViewDevices.
        /// </summary>
        public List<MoreDevicesUIViewModel> ListOfDevices { get; set; }

        #region "Properties"

        /// <summary>
        /// The setter swaps the whole collection and raises the change so the view rebinds.
        /// Deletions instead remove devices from the existing groups in place.
        /// </summary>
        public ObservableCollection<MoreDevicesUIViewModel> ListOfViewDevices
        {
            get { return listOfViewDevices; }
            set
            {
                listOfViewDevices = value;
                RaisePropertyChanged(() => ListOfViewDevices);
            }
        }

        public bool IsAddImageVisible
        {
            get { return isAddImageVisible; }
            set
            {
                isAddImageVisible = value;
                RaisePropertyChanged(() => IsAddImageVisible);
            }
        }


        public bool IsRefreshImageVisible
        {
            get { return isRefreshImageVisible; }
            set
            {
                isRefreshImageVisible = value;
                RaisePropertyChanged(() => IsRefreshImageVisible);
            }
        }

        public bool IsSearchImageVisible
        {
            get { return isSearchImageVisible; }
            set
            {
                isSearchImageVisible = value;
                RaisePropertyChanged(() => IsSearchImageVisible);
            }
        }

        public List<MoreDevicesUIViewModel> PreFilterDeviceviewModels { get; private set; } 
        #endregion
        #region "Device edit selection" 

        /// <summary>
        /// The setter derives command availability from the count: edit only when exactly one
        /// device is selected, delete when one or more are. For example, 2 gives edit false and
        /// delete true, and 0 or a negative value disables both. It raises the change even when the
        /// value is unchanged.
        /// </summary>
        public int SelectedDeviceCount
        {
            get { return selectedDeviceCount; }
            set
            {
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
            get { return isSelectedDevicesLayoutVisible; }
            set
            {
                isSelectedDevicesLayoutVisible = value;
                RaisePropertyChanged(() => IsSelectedDevicesLayoutVisible);
            }
        }

        /// <summary>
        /// Setting the current value again does nothing. A real change runs OnDeviceViewChange
        /// before notifying the view.
        /// </summary>
        public string SelectedView
        {
            get { return selectedView; }
            set
            {
                if ( SelectedView  != value)
                {
                    selectedView = value; 
                    OnDeviceViewChange();
                    RaisePropertyChanged(() => SelectedView);
                }
            }
        }

        public bool CanEditDeviceCmdExec
        {
            get { return canEditDeviceCmdExec; }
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
            get { return isHeaderLayoutVisible; }
            set
            {
                isHeaderLayoutVisible = value;
                RaisePropertyChanged(() => IsHeaderLayoutVisible);
            }
        }

        /// <summary>
        /// Keeps at most one SearchFilter in Filters. Non-empty text updates or adds a checked one,
        /// and empty text removes it. Either way it then schedules a delayed reapply.
        /// </summary>
        public string FilterText
        {
            get { return filterText; }
            set
            {
                if (filterText != value)
                {
                    filterText = value;
                    RaisePropertyChanged(() => FilterText);
                    // The `as` cast yields null for filters of other types, so this finds only the
                    // first SearchFilter entry.
                    var searchFilter = Filters.FirstOrDefault(filter => (filter as SearchFilter) != null);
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
                    else if (!string.IsNullOrEmpty(value))
                    {
                        searchFilter = new SearchFilter();
                        searchFilter.FilterText = value;
                        searchFilter.IsFilterChecked = true;
                        Filters.Add(searchFilter);
                    }
                    // Debounce: every change starts a task that captures the text, waits one
                    // second and applies the filter only if the text is still the same. For
                    // example, typing "a" then "ab" within a second makes the "a" task see "ab"
                    // and skip, so only "ab" is applied. The filter then runs on the main thread
                    // because it replaces bound collections.
                    Task.Run(async () =>
                    {
                        var _filterText = filterText;
                        await Task.Delay(1000);
                        if (_filterText == filterText)
                        {
                            Device.BeginInvokeOnMainThread(async () => await ApplyFilter());
                        }
                    });
                }
            }
        }
        #endregion
        /// <summary>
        /// Chooses the target by visible page, checking devices first. If neither page is visible,
        /// nothing is filtered.
        /// </summary>
        private async Task ApplyFilter()
        {
            if (IsDevicePageVisible)
            {
                await ApplyFilterForDevices();
            }
            else if (IsEventsPageVisible)
            {
                await ApplyFilterForEvents();
            }
        }

        /// <summary>
        /// Does nothing while ListOfEventLogs is null. Matching is case-insensitive because both
        /// sides are lower-cased, and it checks name, zone, time and date.
        /// </summary>
        private async Task ApplyFilterForEvents()
        {
            if (ListOfEventLogs != null)
            {
                if (string.IsNullOrEmpty(filterText))
                {
                    ListOfEventLogs = AllEvents;
                }
                else
                {
                    // Each pass filters AllEvents rather than the current ListOfEventLogs, so
                    // shortening the text widens the result again; an empty filter restores the
                    // full list.
                    var filteredEvents = AllEvents.Where(x => x.EventName.ToLower().Contains(filterText.ToLower())
                        || x.EventFromDeviceZone.ToLower().Contains(filterText.ToLower())
                        || x.EventTime.ToLower().Contains(filterText.ToLower())
                        || x.EventDate.ToLower().Contains(filterText.ToLower()));
                    // Wrapped in an ObservableCollection so the bound list refreshes when the
                    // property is replaced.
                    ListOfEventLogs = ObservableCollectionUtil.ToObservableCollection(filteredEvents);
                }
                // For example, 3 matching events gives "3 Events".
                NumberofEventsText = ListOfEventLogs.Count + " Events";
            }
        }
        #region "External methods"
        /// <summary>
        /// Runs only after the user confirms. It collects the selected devices from the displayed
        /// groups, deletes them from the database, removes them from both grouped lists and from
        /// their loop in PanelDetails, then leaves selection mode. Being async void, any exception
        /// is only logged here.
        /// </summary>
        async void DeleteDevicesCommandAsync()
        {
            try
            {
                var result = await DialogService.ConfirmAlertAsync("Do you want to delete the selected devices?", "Delete Devices", "DELETE", "CANCEL");
                if (result)
                {
                    // Flattens every non-null group into its devices and keeps the selected ones.
                    var devicesToDelete = ListOfViewDevices.Where(moreDevicesUIViewModel => moreDevicesUIViewModel != null).SelectMany(moreDevicesUIViewModel => moreDevicesUIViewModel, (moreDevicesUIViewModel, device) => new {moreDevicesUIViewModel, device})
                        .Where(a => a.device.IsDeviceSelected).Select(a => a.device).ToList();
                    // For example, 3 selected and 3 deleted gives 0, which disables edit and
                    // delete before the lists change.
                    SelectedDeviceCount = SelectedDeviceCount - devicesToDelete.Count;
                    
                    // The list is passed by ref, so the call may replace it. The later steps use
                    // whatever it holds afterwards.
                    DatabaseUtility.PerformDeviceCUDOperation(ref devicesToDelete, DatabaseUtility.DatabaseOperation.Delete);
                    // Passing false removes the matched devices rather than keeping only them.
                    RemoveListOfDevices(devicesToDelete, false, ListOfViewDevices);
                    RemoveListOfDevices(devicesToDelete, false, ListOfDevices);
                    foreach (var matchedDevice in devicesToDelete)
                    {
                        // The loop is found by the device's loop name. If none matches, indexing
                        // [0] throws, the catch below logs it, and the remaining steps are
                        // skipped.
                        LoopDetailsViewModel loop =
                            PanelDetails.ListofLoops.Where(l => l != null && l.ListofDevices != null && l.LoopName == matchedDevice.DeviceModel.LoopDetails.LoopName).ToList()[0];
                        // Matched by Id rather than by reference, since the loop holds its own
                        // device objects.
                        var device = loop.ListofDevices.Where(d => d.DeviceModel.Id == matchedDevice.DeviceModel.Id).ToList()[0];
                        loop.ListofDevices.Remove(device);                        
                    }                    
                    // Clears every selection flag and resets the count, then the panel's device
                    // total drops by the number deleted.
                    CloseSelectCommandAsync();
                    PanelDetails.NoOfDevices -= devicesToDelete.Count;                    
                }
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "DeleteDevicesCommandAsync exception: " + exception.StackTrace);
            }
        }


        /// <summary>
        /// With devicesExceptInTheList false, it removes each device matching exactly one entry to
        /// delete, by address and loop name, and updates the group subtitle. With true, it removes
        /// every device that does not match exactly once and leaves the subtitle alone. It iterates
        /// over ToList snapshots so removing from a group during the loop is allowed. After
        /// logging, it rethrows so the caller's catch also sees the failure.
        /// </summary>
        private void RemoveListOfDevices(IEnumerable<DeviceDetailsViewModel> listOfDevicesToDelete, bool devicesExceptInTheList, IEnumerable<MoreDevicesUIViewModel> listOfMoreDevicesUIVM)
        {
            try
            {
                foreach (MoreDevicesUIViewModel viewModelDeviceTemp in listOfMoreDevicesUIVM.ToList())
                {
                    foreach (DeviceDetailsViewModel moredevice in viewModelDeviceTemp.ToList())
                    {
                        // Matching uses address plus loop name, not Id. If the same device appears
                        // twice in the delete list, the count is 2, so with false it is kept and
                        // with true it is removed.
                        IEnumerable<DeviceDetailsViewModel> matchedDevices = listOfDevicesToDelete.Where(deviceToDel => deviceToDel.DeviceModel.DeviceAddress == moredevice.DeviceModel.DeviceAddress && deviceToDel.DeviceModel.LoopDetails.LoopName == moredevice.DeviceModel.LoopDetails.LoopName);
                        if (matchedDevices != null && ( matchedDevices.Count() == 1) )
                        {
                            if (!devicesExceptInTheList)
                            {
                                viewModelDeviceTemp.Remove(moredevice);
                                // For example, a group of 5 losing one device becomes "Devices :
                                // 4".
                                viewModelDeviceTemp.SubTitle = "Devices : " + viewModelDeviceTemp.Count();
                            } 
                        }
                        else if (devicesExceptInTheList)
                        {
                                viewModelDeviceTemp.Remove(moredevice);
                        }
                    }   
                    // Empty groups stay in the list and are only unselected.
                    if (viewModelDeviceTemp.Count == 0)
                    {
                        viewModelDeviceTemp.IsGroupSelected = false;
                    }                                     
                } 
            }
            catch (Exception exception)
            {
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "RemoveListOfDevices exception: " + exception.StackTrace);
                throw;
            }
        }
        
        /// <summary>
        /// Two-stage flow tracked by IsChangeZone and ChangeZoneText. The first call enters
        /// selection mode, and when invoked with a device it preselects it, making the count 1 and
        /// enabling edit. Later calls either cancel or, with the "changezone" parameter, check the
        /// selection and navigate.
        /// </summary>
        async void SelectZoneCommandAsync(object obj)
        {
            if (IsChangeZone == false)
            {
                IsChangeZone = true;
                ChangeZoneText = CLEAR_ZONE_CONST;
                SelectedDeviceCount = 0;
                if (obj != null && obj is DeviceDetailsViewModel)
                {
                    ((DeviceDetailsViewModel) obj).IsDeviceSelected = true;
                    SelectedDeviceCount = 1;
                }
            }
            else
            {
                // Any parameter other than "changezone" while the clear text is showing leaves
                // selection mode and resets the count.
                if (ChangeZoneText == CLEAR_ZONE_CONST && obj.ToString()!="changezone")
                {
                    ChangeZoneText = CHANGE_ZONE_CONST;
                    CloseSelectCommandAsync();
                    SelectedDeviceCount = 0;
                }
                else if(obj.ToString() == "changezone")
                {  
                    // The null-conditional covers GetListOfDevices returning null, and the empty
                    // case is caught just below.
                    var  selectedDeviceList = GetListOfDevices(ListOfViewDevices)?.Where(d => d.IsDeviceSelected == true);
                    if (selectedDeviceList == null || selectedDeviceList.Count() == 0)
                    {
                        // The alert is raised on the main thread, and the method stops without
                        // navigating.
                        Device.BeginInvokeOnMainThread(() => DialogService.Alert("Please select one or more devices"));
                        return;
                    }

                    // Marks the matching devices in PanelDetails loops as selected, because that
                    // object is what is handed to SelectZonePageViewModel. The list shows copies of
                    // them, so they are matched by their stored Id.
                    foreach (var matchedDevice in PanelDetails.ListofLoops.Where(l => l != null && l.ListofDevices != null)
                        .SelectMany(l => l.ListofDevices, (l, device) => new { l, device }).Where(a => selectedDeviceList.Any(d => d.DeviceModel.Id == a.device.DeviceModel.Id)).Select( a => a.device))
                    {
                        matchedDevice.IsDeviceSelected = true;
                    }
                    // PanelDetails is handed over with its matching loop devices flagged.
                    await NavigationService.NavigateToAsync(typeof(SelectZonePageViewModel), PanelDetails);
                }
            }           
        }

        /// <summary>
        /// Resets the mode flags first. ClearAllDeviceSelection then sets the count to 0, which
        /// disables edit and delete.
        /// </summary>
        void CloseSelectCommandAsync()
        {
            IsSelectedDevicesLayoutVisible = false;
            IsChangeZone = false;
            ChangeZoneText = CHANGE_ZONE_CONST;
            ClearAllDeviceSelection();
        }

        /// <summary>
        /// Selection is stored separately on each object in all three stores. Clearing only one
        /// would leave stale flags, for example in PanelDetails, which is later passed to zone
        /// selection.
        /// </summary>
        private void ClearAllDeviceSelection()
        {
            foreach (var viewModelDeviceTemp in ListOfViewDevices)
            {
                viewModelDeviceTemp.IsGroupSelected = false;
                foreach (var d in viewModelDeviceTemp)
                {
                    d.IsDeviceSelected = false;
                }
            }
            foreach (var viewModelDeviceTemp in ListOfDevices)
            {
                viewModelDeviceTemp.IsGroupSelected = false;
                foreach (var d in viewModelDeviceTemp)
                {
                    d.IsDeviceSelected = false;
                }
            }
            foreach (var loop in PanelDetails.ListofLoops)
            {
                foreach (var d in loop.ListofDevices)
                {
                    d.IsDeviceSelected = false;
                }
            }
            SelectedDeviceCount = 0;
        }
        
        /// <summary>
        /// The parameter is unused. This only swaps the header for the search bar.
        /// </summary>
        private void SearchCommandAsync(object obj)
        {
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
        }

        /// <summary>
        /// Clearing through the FilterText setter removes the SearchFilter and schedules the
        /// debounced reapply. For events, that restores the full AllEvents list about one second
        /// later.
        /// </summary>
        public void CloseSearch()
        {
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            FilterText = string.Empty;
        } 
        #endregion
    }
}
