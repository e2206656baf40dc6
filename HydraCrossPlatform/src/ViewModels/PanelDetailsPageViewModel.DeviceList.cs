/*
 * Builds and filters the panel's device list, grouped either by loop or by zone.
 * OnDeviceViewChange picks the grouping. PopupDevices reads loops and their devices from the
 * database on parallel tasks and stores the groups in ListOfDevices and PreFilterDeviceviewModels.
 * UpdateDeviceListContent rebuilds the bound ListOfViewDevices on the main thread from copies of
 * those groups. When filters are set, ApplyFilterForDevices first restores the unfiltered copies
 * and then passes the matching devices to RemoveListOfDevices. The rest sets the loop column
 * layout and a few bindable flags.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PanelDetailsPageViewModel : ViewModelBase
    {
        #region Private methods
        /// <summary>
        /// Always starts from the full, unfiltered list, so a new filter set never works on the
        /// result of an earlier one. It does nothing more when there are no devices, when the only
        /// filter is a blank search, or when the grid is not visible.
        /// </summary>
        private async Task ApplyFilterForDevices()
        {
            // Passing false stops UpdateDeviceListContent from calling back into this method.
            await UpdateDeviceListContent(false);

            // The flattening skips null groups, so groups that hold no devices fail this check
            // just as an empty list does.
            if (PreFilterDeviceviewModels != null && GetListOfDevices(PreFilterDeviceviewModels).Count() > 0)
            {
                isMoreDeviceHeaderTapped = false;

                if (Filters != null)
                {
                    var searchFilter =
                        Filters.FirstOrDefault(filter => filter is SearchFilter);

                    // The filter set counts as active when it has two or more filters, one
                    // non-search filter, or a search filter with non-blank text. For example, a
                    // lone SearchFilter with text "  " is ignored.
                    if ((Filters.Count > 1 || (Filters.Count == 1 && searchFilter == null))
                        || (searchFilter != null && !string.IsNullOrWhiteSpace(searchFilter.FilterText)))
                    {
                        // The search filter is still in Filters, but its text is skipped when the
                        // view model's own FilterText is blank.
                        var ignoreSearch = false;
                        if (Filters.Count > 0)
                        {
                            if (string.IsNullOrWhiteSpace(FilterText))
                            {
                                ignoreSearch = true;
                            }
                        }
                        // Each ConfigStatusFilter is tested on two flags. A filter with
                        // IsConfiguredDevices true and IsRequiresService false matches every
                        // device that is not invalid, and also every device whose
                        // IsRequiresService is false. Input and output type filters need an exact
                        // MDeviceType match, while the search matches substrings.
                        if (IsDeviceGridVisible)
                        {

                            // A device matches when any filter applies to it (an OR across
                            // filters): config status, requires-service, device type, unassigned
                            // zone label, unassigned description, or search text. The matches are
                            // passed to RemoveListOfDevices with ListOfViewDevices.
                            var updateDeviceList =
                                PreFilterDeviceviewModels.SelectMany(moredevicelist => moredevicelist,
                                    (moredevicelist, device) => new { moredevicelist, device })
                                    .Where(a =>
                                        Filters.Any(
                                            filter =>
                                                filter is ConfigStatusFilter &&
                                                ((ConfigStatusFilter)filter).IsConfiguredDevices ==
                                                !a.device.IsInvalid) ||
                                        Filters.Any(
                                            filter =>
                                                filter is ConfigStatusFilter &&
                                                ((ConfigStatusFilter)filter).IsRequiresService ==
                                                a.device.IsRequiresService)
                                        || Filters.Any(
                                            filter =>
                                                (filter is InputDeviceFilter || filter is OutputDeviceFilter) &&
                                                filter.FilterText == a.device.MDeviceType)
                                        || IsZoneTobeFiltered(a.device.FormattedZoneDescription, true)
                                        || IsZoneTobeFiltered(a.device.DeviceDescription, false)
                                        || IsSearchFiltered(a.device, searchFilter, ignoreSearch))
                                    .Select(a => a.device);

                            if (updateDeviceList != null)
                            {
                                // The matched devices come from PreFilterDeviceviewModels, not
                                // from the copies that UpdateDeviceListContent has just put into
                                // ListOfViewDevices.
                                RemoveListOfDevices(updateDeviceList, true, ListOfViewDevices);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the groups into one sequence of devices and skips null groups.
        /// </summary>
        private IEnumerable<DeviceDetailsViewModel> GetListOfDevices(IEnumerable<MoreDevicesUIViewModel> preFilterDeviceviewModels)
        {
            return preFilterDeviceviewModels.Where(moredeviceList => moredeviceList != null)
                           .SelectMany(moredeviceList => moredeviceList, (moredeviceList, device) => device);
        }

        /// <summary>
        /// Returns true when the search text, ignoring case, appears anywhere in the description,
        /// the formatted zone label, the type name, or the address with a "d" in front.
        /// </summary>
        private bool IsSearchFiltered(DeviceDetailsViewModel device, IDeviceFilter searchFilter, bool ignoreSearch = false)
        {
            if (ignoreSearch)
            {
                return false;
            }

            // Trim is used only for this blank check. The matching below uses the text as it was
            // typed.
            if (searchFilter == null || string.IsNullOrWhiteSpace(searchFilter.FilterText.Trim()))
            {
                return false;
            }

            // The "d" prefix lets an address be found as typed. A device at address 12 gives
            // "d12", so a search for "D12" or "d1" matches it.
            if (device.DeviceDescription.ToLower()
                .Contains(searchFilter.FilterText.ToLower())
                  || device.FormattedZoneDescription.ToLower()
                .Contains(searchFilter.FilterText.ToLower())
                 || device.MDeviceType.ToLower()
                .Contains(searchFilter.FilterText.ToLower())
                                  || ("d" + device.DeviceModel.DeviceAddress).ToLower()
                .Contains(searchFilter.FilterText.ToLower()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the text is blank or contains "unassigned" in any case, and some
        /// ConfigStatusFilter has IsZoneLabelFilter equal to the flag. The flag is true for the
        /// zone label and false for the device description, so each kind of filter checks only its
        /// own text.
        /// </summary>
        private bool IsZoneTobeFiltered(string formattedZoneDescription, bool isZoneLabelFilter)
        {
            return (formattedZoneDescription.ToLower().Contains("unassigned") || string.IsNullOrWhiteSpace(formattedZoneDescription))
                                        && Filters.Any(filter => filter is ConfigStatusFilter
                                                && ((ConfigStatusFilter)filter).IsZoneLabelFilter == isZoneLabelFilter);
        }

        /// <summary>
        /// Takes the first visible bar, checked from 1 to 4. With Bar1 hidden and Bar2 visible the
        /// result is "Loop 2". When no bar is visible the result is an empty string.
        /// </summary>
        private string GetLoopName()
        {
            var loopname = string.Empty;

            if (Bar1Visibility)
            {
                loopname = "Loop 1";
            }
            else if (Bar2Visibility)
            {
                loopname = "Loop 2";
            }
            else if (Bar3Visibility)
            {
                loopname = "Loop 3";
            }
            else if (Bar4Visibility)
            {
                loopname = "Loop 4";
            }
            return loopname;
        }

        #endregion

        #region define ListView elements
        /// <summary>
        /// OnDeviceViewChange compares SelectedView with these entries by index. Entry 0 selects
        /// the loop grouping and entry 1 selects the zone grouping.
        /// </summary>
        public ObservableCollection<string> ViewsList
        {
            get
            {
                if (viewsList == null)
                {
                    viewsList = new ObservableCollection<string>
                {
                    "Loop View", "Zone View"
                };
                }
                return viewsList;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Switches the list between loop and zone grouping. A SelectedView that matches neither
        /// entry rebuilds nothing, but the filters are still cleared.
        /// </summary>
        private async Task OnDeviceViewChange()
        {
            // Filters are cleared first, so neither rebuild applies the filters from the previous
            // view.
            Filters.Clear();

            if (SelectedView == ViewsList[0])
            {
                await PopupDevices();
            }
            else if (SelectedView == ViewsList[1])
            {
                UpdateLoopDetails();
                await PopupDevicesByZones();
            }

            // When a loop name is current and a group is listed, the first group is expanded and
            // refreshed.
            if (!string.IsNullOrWhiteSpace(currentLoopName) && ListOfViewDevices?.Count > 0)
            {
                ListOfViewDevices[0].Expanded = true;
                await RefreshDeviceView(ListOfViewDevices[0]);
            }
        }


        /// <summary>
        /// Builds one group per loop of the panel, holding that loop's devices. The group titles
        /// are the loop names and are later sorted by their number. Any exception is logged, and
        /// then ListOfDevices and the bound list are left as they were.
        /// </summary>
        private async Task PopupDevices()
        {
            try
            {
                var DvList = new ObservableCollection<MoreDevicesUIViewModel>();

                listOfLoops.Clear();
                listOfLoops = HydraCrossPlatform.Utils.DatabaseUtility.GetListOfLoops(PanelDetails.Id);
                var tasklist = new List<Task>();

                foreach (LoopDetailsModel loopmodel in listOfLoops.OrderBy(l => ((LoopDetailsModel)l).LoopName))
                {
                    var loopNew = new LoopDetailsViewModel
                    {
                        Id = loopmodel.Id,
                        ListofDevices = new ObservableCollection<DeviceDetailsViewModel>(),
                        LoopName = loopmodel.LoopName,
                        panelDetails = PanelDetails,
                        PanelID =  PanelDetails.Id
                    };

                    // A loop already on the panel is not added a second time. Only the Id of the
                    // first entry with the same name is refreshed to the database value.
                    if (!PanelDetails.ListofLoops.Any(loop => loop.LoopName == loopmodel.LoopName))
                    {
                        PanelDetails.ListofLoops.Add(loopNew);
                    }
                    else
                    {
                        var Lop = PanelDetails.ListofLoops.Where(l => (l.LoopName == loopmodel.LoopName))?.ToList();
                        if (Lop != null && Lop.Count > 0)
                        {
                            Lop[0].Id = loopNew.Id;
                        }
                    }

                    // Each loop's devices are read on a separate task. GetDevices takes lockobj,
                    // so the database reads run one at a time while the loops are built at the
                    // same time; the groups are added to DvList under the same lock.
                    var taskupdateLoop = Task.Factory.StartNew(async () =>
                    {
                        
                        var devList =  GetDevices(loopmodel);

                        // When the read returns null, count is null and the subtitle becomes
                        // "Devices : " with no number.
                        int? count = devList?.Count; 

                        if (devList != null)
                        {
                            foreach (BaseDataModel device in devList)
                            {
                                ((DeviceDetailModel)device).LoopDetails = loopNew;
                                ((DeviceDetailModel)device).LoopID = loopNew.Id;
                                loopNew.ListofDevices.Add(new DeviceDetailsViewModel((DeviceDetailModel)device));
                            }
                        }

                        // The subtitle shows the number of devices read, for example "Devices :
                        // 12". The title is the loop name.
                        var viewDevice = new MoreDevicesUIViewModel(loopNew, loopNew.LoopName, $"Devices : {count}", "Loop",
                                                                  false);
                        // The group holds the loop's devices, with their zones, which the list shows
                        // under it.
                        foreach (DeviceDetailsViewModel deviceView in loopNew.ListofDevices)
                        {
                            // The zone label is written onto each device before it is grouped. The
                            // search and the unassigned-zone filter read this label.
                            DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(deviceView, PanelDetails.Id);
                            viewDevice.Add(deviceView);
                        }

                        lock (lockobj)
                        {
                            DvList.Add(viewDevice);
                        }
                        // StartNew returns a task for the lambda's own task. The outer task
                        // finishes once the lambda yields here, which is after its group has been
                        // added to DvList.
                        await Task.Yield();

                        return 0;
                    });
                    tasklist.Add(taskupdateLoop);
                }

                // This waits on the outer tasks, so every group has been added to DvList once it
                // returns.
                await Task.WhenAll(tasklist.ToArray());

                // The number is taken from the title, so "Loop 2" becomes 2 and "Loop 10" becomes
                // 10. A loop name in any other form makes int.Parse throw. The catch below then
                // logs it, and ListOfDevices keeps its old value.
                ListOfDevices = DvList.OrderBy(d => int.Parse(d.Title.Replace("Loop", "").Trim())).ToList();
                // The search and the filters pick their matches out of the full list.
                PreFilterDeviceviewModels = ListOfDevices;

                // Once the page is initialized, the groups are shown through
                // UpdateDeviceListContent. That path copies them and applies any filters.
                if (isInitialized)
                {
                    await UpdateDeviceListContent(true);
                    return;
                }

                // The bound list is changed on the main thread, where the page replays its changes.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // On this path the ListOfDevices groups themselves go into ListOfViewDevices,
                    // not copies.
                    ListOfViewDevices.Clear();

                    foreach (MoreDevicesUIViewModel c in ListOfDevices)
                    {
                        var ci = new MoreDevicesUIViewModel(c.Miscobj, c.Title, c.SubTitle, c.ShortName, c.Expanded)
                        {
                            ZoneCount = c.Count,
                            IsGroupSelected = c.IsGroupSelected,
                        };
                        ListOfViewDevices.Add(c);
                    }
                });
            }
            catch (System.Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                var Logger = DependencyService.Get<ILogger>();
                Logger.Error(GetType().Name, "PopupDevices exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Holds lockobj for the whole read. The parallel tasks in PopupDevices therefore query the
        /// database one loop at a time.
        /// </summary>
        private List<Honeywell.EVVOTRO.Tools.DataAccess.BaseDataModel> GetDevices(LoopDetailsModel loopmodel) 
        {
            lock (lockobj)
            {
                return DatabaseUtility.GetListOfDevices(loopmodel.Id);
            }

        }

        /// <summary>
        /// Builds one group per zone. Each group's title is the zone number and description, and
        /// its subtitle is the device count. No devices are added to these groups.
        /// </summary>
        private async Task PopupDevicesByZones()
        {
            try
            {
                var listofDevices = new List<MoreDevicesUIViewModel>();
                var listofZones = HydraCrossPlatform.Utils.DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);

                foreach (ZoneDetailsModel zone in listofZones)
                {
                    // Zone number 161 gets no group.
                    if (zone.ZoneNumber == 161)
                        continue;

                    var deviceCount = 0;
                    // A zone read without a device list is given an empty one, so its count shows
                    // as 0.
                    if (zone.ListOfDevices == null)
                        zone.ListOfDevices = new List<DeviceDetailModel>();

                    deviceCount = zone.ListOfDevices.Count;

                    // For zone 3 described as "Stairs", the title is "Zone 3 : Stairs".
                    var devicemodel = new MoreDevicesUIViewModel(zone, $"Zone {zone.ZoneNumber} : {zone.ZoneDescription}",
                                                                 $"Devices : {deviceCount}", "Zone", false);
                    listofDevices.Add(devicemodel);
                }

                ListOfDevices = listofDevices;

                await UpdateDeviceListContent(true);
            }
            catch (System.Exception ex)
            {
                var Logger = DependencyService.Get<ILogger>();
                Logger.Error(GetType().Name, "PopupDevicesByZones exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the contents of ListOfViewDevices with fresh copies of every group in
        /// ListOfDevices. When canApplyFilter is true and filters are set, it then filters them.
        /// Errors are logged and clear IsBusy.
        /// </summary>
        private async Task UpdateDeviceListContent(bool canApplyFilter)
        {
            try
            {
                IsLoadingText = true;

                // The display groups are new copies of each group and device, with selection, byte
                // count, response time and invalid state carried over. Removing items from
                // ListOfViewDevices during filtering therefore leaves ListOfDevices whole. The bound
                // list is changed on the main thread, where the page replays its changes.
                await Device.InvokeOnMainThreadAsync(async () =>
               {
                   // The bound collection is kept and cleared rather than replaced, unless it has
                   // never been created.
                   if (ListOfViewDevices == null)
                   {
                       ListOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>();
                   }
                   else
                   {
                       ListOfViewDevices.Clear();
                   }

                   if (ListOfDevices != null)
                   {
                       foreach (MoreDevicesUIViewModel moreDevicesUiViewModel in ListOfDevices)
                       {
                           var miscObj = moreDevicesUiViewModel.Miscobj;
                           var title = moreDevicesUiViewModel.Title;
                           var subTitle = moreDevicesUiViewModel.SubTitle;
                           var shortname = moreDevicesUiViewModel.ShortName;
                           var expanded = moreDevicesUiViewModel.Expanded;
                           var zoneCount = moreDevicesUiViewModel.Count;
                           var isselected = moreDevicesUiViewModel.IsGroupSelected;

                           // ZoneCount takes the device count of the source group.
                           var mod = new MoreDevicesUIViewModel(miscObj, title, subTitle, shortname, expanded)
                           {
                               ZoneCount = zoneCount,
                               IsGroupSelected = isselected
                           };

                           // Groups without devices are copied as empty headers.
                           if (moreDevicesUiViewModel.Count > 0)
                           {
                               foreach (DeviceDetailsViewModel deviceDetailsViewModel in moreDevicesUiViewModel)
                               {
                                   var typeDesc = GetDeviceType(deviceDetailsViewModel.DeviceModel.BaseType);

                                   var dd = new DeviceDetailsViewModel(deviceDetailsViewModel.DeviceModel)
                                   {
                                       IsDeviceSelected = deviceDetailsViewModel.IsDeviceSelected,
                                       FormattedZoneDescription = deviceDetailsViewModel.FormattedZoneDescription,
                                       BytesLengthReceived = deviceDetailsViewModel.BytesLengthReceived,
                                       LastResponseDateTime = deviceDetailsViewModel.LastResponseDateTime,
                                       IsInvalid = deviceDetailsViewModel.IsInvalid
                                   };
                                   mod.Add(dd);
                               }
                           }

                           ListOfViewDevices.Add(mod);
                       }
                   }

                   // ApplyFilterForDevices calls this method again with false. The flag is what
                   // stops the two from calling each other without end.
                   if (canApplyFilter)
                   {
                       if (Filters != null)
                       {
                           if (Filters.Count > 0)
                           {
                               await ApplyFilterForDevices();
                           }
                       }
                   }
               });
            }
            catch (System.Exception ex)
            {
                var Logger = DependencyService.Get<ILogger>();
                Logger.Error(GetType().Name, "UpdateDeviceListContent exception: " + ex.StackTrace);
                // IsBusy is cleared so that a failed rebuild does not leave the page busy.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Maps a device base type to its display name from the string resources. UNASSIGNED gets
        /// the literal text. Any other type gets an empty string.
        /// </summary>
        private string GetDeviceType(Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType baseType)
        {
            var descVal = string.Empty;
            switch (baseType)
            {
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.OPT:
                    descVal = AppResources.opticalsensor;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.TMP:
                    descVal = AppResources.heatsensor;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MLT:
                    descVal = AppResources.multisensor;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.LSR:
                    descVal = AppResources.lasersensor;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.SND:
                    descVal = AppResources.sounders;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.MCP:
                    descVal = AppResources.callinputunit;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.CTL:
                    descVal = AppResources.controlmodule;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.ZMX:
                    descVal = AppResources.zonemonitor;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.RLY:
                    descVal = AppResources.relay;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.FAASTLTChannel:
                    descVal = AppResources.faastltchanl;
                    break;
                case Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils.BaseType.UNASSIGNED:
                    descVal = "UNASSIGNED";
                    break;
            }

            return descVal;
        }

        /// <summary>
        /// Shows loops 1 to cout and sizes their columns. A value outside 1 to 4 changes nothing.
        /// Cases 2 and 3 do not change Bar2Visibility, and case 4 does not change Bar2 to Bar4.
        /// </summary>
        private void EnableLoops(int cout)
        {
            try
            {
                switch (cout)
                {
                    case 1:
                        Bar1Visibility = Loop1Visibility = true;
                        Loop2Visibility = Loop3Visibility = Loop4Visibility = false;
                        Bar2Visibility = Bar3Visibility = bar4Visibility = false;
                        // Visible loops share the row equally at one star each. Hidden loops keep
                        // a 1-unit absolute width. With cout 2, loops 1 and 2 each take half the
                        // row.
                        Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop2Width = Loop3Width = Loop4Width = new GridLength(1, GridUnitType.Absolute);
                        break;

                    case 2:
                        Bar1Visibility = Loop1Visibility = true;
                        Loop2Visibility = true;
                        bar4Visibility = Bar3Visibility = false;
                        Loop3Visibility = Loop4Visibility = false;
                        Loop2Width = Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop4Width = Loop3Width = new GridLength(1, GridUnitType.Absolute);
                        break;

                    case 3:
                        Bar1Visibility = Loop1Visibility = true;
                        Loop2Visibility = Loop3Visibility = true;
                        Loop4Visibility = bar4Visibility = false;
                        Loop2Width = Loop3Width = new GridLength(1, GridUnitType.Star);
                        Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop4Width = new GridLength(1, GridUnitType.Absolute);
                        break;

                    case 4:
                        Bar1Visibility = Loop1Visibility = true;
                        Loop2Visibility = Loop3Visibility = Loop4Visibility = true;
                        Loop2Width = Loop3Width = Loop4Width = new GridLength(1, GridUnitType.Star);
                        Loop1Width = new GridLength(1, GridUnitType.Star);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                var Logger = DependencyService.Get<ILogger>();
                Logger.Error(GetType().Name, "EnableLoops exception: " + ex.StackTrace);
                // The error is logged and then thrown again, so the caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Returns the number as text, so 7 gives "7".
        /// </summary>
        private string SetDeviceAddress(int count)
        {
            return $"{count}";
        }

        /// <summary>
        /// Closes the search and clears its text before the new filter list takes effect, so
        /// ApplyFilter does not combine the new list with a stale search.
        /// </summary>
        private void ApplyFilters(List<IDeviceFilter> filters)
        {
            CloseSearch();
            this.Filters = filters;
            this.FilterText = string.Empty;
            if (Filters != null)
            {
                ApplyFilter();
            }
        }



        /// <summary>
        /// Each read returns a new Command that runs FilterDevicesCommandAsync.
        /// </summary>
        public ICommand FilterDevicesCommand
        {
            get { return new Command(FilterDevicesCommandAsync); }
        }

        /// <summary>
        /// Never returns null. A null backing field, including one set through the setter, is
        /// replaced with a new empty list on the next read.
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
            set { filters = value; }
        }
        #endregion
        /// <summary>
        /// Raises the change by the property's name as a string. The setters below use an
        /// expression instead.
        /// </summary>
        public bool AddButtonDisable
        {
            get { return addButtonDisable; }
            set
            {
                addButtonDisable = value;
                OnPropertyChanged("AddButtonDisable");
            }
        }

        public bool IsAddButtonEnabled
        {
            get { return isAddButtonEnabled; }
            set
            {
                isAddButtonEnabled = value;
                this.RaisePropertyChanged(() => IsAddButtonEnabled);
            }
        }

        public bool IsChangeZone
        {
            get { return isChangeZone; }

            // Setting true also shows the selected-devices layout. Setting false leaves that
            // layout as it was.
            set
            {
                isChangeZone = value;
                if (value)
                {
                    IsSelectedDevicesLayoutVisible = true;
                }

                this.RaisePropertyChanged(() => IsChangeZone);
            }
        }

        public string ChangeZoneText
        {
            get { return changeZoneText; }
            set
            {
                changeZoneText = value;
                this.RaisePropertyChanged(() => ChangeZoneText);
            }
        }
        /// <summary>
        /// Raises a change notification on every set, even when the value is the same.
        /// </summary>
        public bool IsPanelConnected
        {
            get { return isPanelConnected; }
            set
            {
                isPanelConnected = value;
                this.RaisePropertyChanged(() => IsPanelConnected);
            }
        }

    }
}
