/*
 * Supplies the panel details page's onboard module screens, its device and programmable-zone
 * filtering, the loop tab layout and the relay mode choice. Filter commands open a filter page and
 * pass it the current device count and filter list. The chosen filters come back through
 * ApplyFilters or ApplyProgZoneFilters. These store the filters and rebuild the shown lists.
 * ApplyProgZoneFilters rebuilds from the unfiltered ListOfProgZonesDevicesdummy after reloading
 * devices and zones. Selecting an onboard input or output reads zone or programmable-zone data
 * through DataPersistence, then switches the layout flags so the list is hidden and the matching
 * detail pane is shown.
 */
namespace HydraCrossPlatform.ViewModels
{
    using Honeywell.EVVOTRO.Tools.DataAccess;
    using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
    using HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels;
    using HydraCrossPlatform.ViewModels.UIModels;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using HydraCrossPlatform.Utils;
    using Xamarin.Forms;

    /// <summary>
    /// Panel details page view model
    /// </summary>
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Get device type and disply as per Module list
        /// </summary>
        /// <param name="type">Device type</param>
        private string GetDeviceType(DeviceType type)
        {
            // Maps a device type to its display label. Most labels come from localized resources,
            // but Duct_Sensor, Beam_Sensor and every unlisted type get fixed English text. For
            // example, DeviceType.Relay gives AppResources.relay, and a type with no case gives
            // "GENERIC MODULE".
            var deviceType = string.Empty;

            switch (type)
            {
                case DeviceType.Optical_Smoke:
                    deviceType = StringResources.AppResources.opticalsensor;
                    break;
                case DeviceType.Heat_Sensor:
                    deviceType = StringResources.AppResources.heatsensor;
                    break;
                case DeviceType.Multi_Sensor:
                    deviceType = StringResources.AppResources.multisensor;
                    break;
                case DeviceType.Sounder:
                    deviceType = StringResources.AppResources.sounders;
                    break;
                case DeviceType.CallPoint:
                    deviceType = StringResources.AppResources.callinputunit;
                    break;
                case DeviceType.Duct_Sensor:
                    deviceType = "DUCT SENSOR";
                    break;
                case DeviceType.Relay:
                    deviceType = StringResources.AppResources.relay;
                    break;
                case DeviceType.Beam_Sensor:
                    deviceType = "BEAM SENSOR";
                    break;
                case DeviceType.CTRL:
                    deviceType = StringResources.AppResources.controlmodule;
                    break;
                case DeviceType.ZoneMonitor:
                    deviceType = StringResources.AppResources.zonemonitor;
                    break;
                case DeviceType.MON:
                    deviceType = StringResources.AppResources.mon;
                    break;
                default:
                    deviceType = "GENERIC MODULE";
                    break;
            }

            return deviceType;
        }

        /// <summary>
        /// Enable loops depending on the panel type chosen 
        /// </summary>
        /// <param name="cout"></param>
        private void EnableLoops(int cout)
        {
            try
            {
                // The argument is the number of loops to show. Shown loops get a star width of 1,
                // so they share the row equally. Hidden loops collapse to a 1-unit absolute width.
                // For example, 3 gives loops 1 to 3 a third of the row each. Any value outside 1
                // to 4 matches no case and leaves every flag and width as it was.
                switch (cout)
                {
                    case 1:
                        Loop1Visibility = Bar1Visibility = true ;
                        Bar3Visibility = Loop4Visibility = bar4Visibility = Loop2Visibility = Loop3Visibility = Bar2Visibility = false ;
                        // With a single loop, the one star column takes the whole row width.
                        Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop2Width = Loop3Width = Loop4Width =
                                     new GridLength(1, GridUnitType.Absolute);
                        break;

                    case 2:
                        Loop2Visibility = Loop1Visibility = Bar1Visibility = true;
                        bar4Visibility = Bar3Visibility = Loop3Visibility = Loop4Visibility = false;
                        Loop2Width = Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop4Width = Loop3Width = new GridLength(1, GridUnitType.Absolute);
                        break;

                    case 3:
                        Loop3Visibility = Loop2Visibility = Loop1Visibility = Bar1Visibility = true;
                        Loop4Visibility = bar4Visibility = false;
                        Loop2Width = Loop3Width = Loop1Width = new GridLength(1, GridUnitType.Star);
                        Loop4Width = new GridLength(1, GridUnitType.Absolute);

                        break;

                    case 4:
                        // Case 4 only sets flags to true and clears none, so bar flags set by an
                        // earlier call with a smaller count keep their values.
                        Loop4Visibility = Loop3Visibility = Loop2Visibility = Loop1Visibility = Bar1Visibility = true;
                        Loop2Width = Loop3Width = Loop4Width = Loop1Width = new GridLength(1, GridUnitType.Star);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // The stack trace is logged and the exception is rethrown, so the caller still
                // sees the failure.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "EnableLoops exception: " + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Set Device Address Format
        /// </summary>
        /// <param name="count">device count</param>
        private string SetDeviceAddress(int count)
        {
            // The count is written as plain digits with no padding or prefix; for example, 7 gives
            // "7".
            return string.Format("{0}", count);
        }

        private void CheckFilterCommand(string checkfiltertext)
        {
            // The comparison is case-sensitive, and only the exact text "Clear" hides the filter
            // bar. The stored ProgZoneFilters list is not emptied here.
            if (string.Compare(checkfiltertext, "Clear") == 0)
            {
                this.IsFilterVisible = false;
            }
        }

        private async Task CheckDeviceFilterCommand(string checkfiltertext)
        {
            // On "Clear", the bar is hidden and the devices tab is reloaded through
            // DevicesTabCommandAsync. Filters itself is left unchanged.
            if (string.Compare(checkfiltertext, "Clear") == 0)
            {
                this.IsDevFilterVisible = false;

                await DevicesTabCommandAsync();
            }
        }

        /// <summary>
        /// Apply Filters for Prog Zones Devices
        /// </summary>
        /// <returns></returns>
        private async Task ApplyProgZoneFilters(List<IDeviceFilter> PrgFilters)
        {
            // The loading flag is cleared at the end of the method. It is reset only if the
            // awaited reloads finish without throwing.
            this.IsLoadingText = true;
            // Devices and zones are reloaded first. The shown list is then reset to the full
            // unfiltered copy, so each new filter set is applied to fresh data and not to the
            // result of an earlier filter.
            await this.PopupDevices();
            await this.PopupZoneViewModel();
            this.ListOfProgZonesDevices = this.ListOfProgZonesDevicesdummy;

            // The filters are stored so that FilterProZoneDevicesCommandAsync can hand them back
            // to the filter page next time.
            this.ProgZoneFilters = PrgFilters;

            // The ProgZoneFilters getter never returns null, so a null argument reads back as an
            // empty list. That case takes the else branch: the full list stays shown and the bar
            // is hidden.
            if (this.ProgZoneFilters != null && this.ProgZoneFilters.Count() > 0)
            {
                var flagOutput = false;
                var flagProgZone = false;

                // The filters are sorted by their concrete type to decide which match rule
                // applies. Filters of any other IDeviceFilter type set neither flag.
                foreach (var filter in this.ProgZoneFilters)
                {
                    if (filter is ProgZoneTypeFilter)
                    {
                        flagProgZone = true;
                    }

                    if (filter is OutputDeviceFilter)
                    {
                        flagOutput = true;
                    }
                }

                // When both kinds are present, a device must pass two tests. Its type must equal
                // some filter's text, ignoring case. Its ProgZonesText must also contain some
                // filter's text as a case-sensitive substring. Each Any runs over all filters, not
                // one kind. For example, a device of type "RELAY" with zones "1, 3" passes the
                // filters "Relay" and "3". If only unknown filter kinds are present, no branch
                // runs and the full list stays shown.
                if ((flagProgZone && flagOutput))
                {
                    this.IsFilterVisible = true;
                    var filteredDeviceList = this.ListOfProgZonesDevicesdummy.Where(
                        moredevicelist => ProgZoneFilters.Any(
                                            filter => filter.FilterText.ToLower() == moredevicelist.MDeviceType.ToLower())
                                          && ProgZoneFilters.Any(
                                              filter => moredevicelist.ProgZonesText.Contains(filter.FilterText)));

                    // The assignment is queued to the main thread because the list is bound to the
                    // UI. The Where is deferred, so the filtering itself runs when the queued
                    // action builds the collection. That may happen after IsLoadingText has
                    // already been cleared.
                    Device.BeginInvokeOnMainThread(() => { this.ListOfProgZonesDevices = ObservableCollectionUtil.ToObservableCollection(filteredDeviceList); });
                }
                else if (flagProgZone && !flagOutput)
                {
                    this.IsFilterVisible = true;
                    var filteredDeviceList = this.ListOfProgZonesDevicesdummy.Where(
                        moredevicelist => ProgZoneFilters.Any(
                                              filter => moredevicelist.ProgZonesText.Contains(filter.FilterText)));

                    Device.BeginInvokeOnMainThread(() => { this.ListOfProgZonesDevices = ObservableCollectionUtil.ToObservableCollection(filteredDeviceList); });
                }
                else if (!flagProgZone && flagOutput)
                {
                    this.IsFilterVisible = true;
                    var filteredDeviceList = this.ListOfProgZonesDevicesdummy.Where(
                        moredevicelist => ProgZoneFilters.Any(
                                              filter => filter.FilterText.ToLower() == moredevicelist.MDeviceType.ToLower()));

                    Device.BeginInvokeOnMainThread(() => { this.ListOfProgZonesDevices = ObservableCollectionUtil.ToObservableCollection(filteredDeviceList); });
                }
            }
            else
            {
                this.IsFilterVisible = false;
            }

            this.IsLoadingText = false;
        }

        /// <summary>
        /// Apply Filter for Devices
        /// </summary>
        /// <param name="applyfilter"></param>
        /// <returns></returns>
        private async Task ApplyFilters(List<IDeviceFilter> applyfilter)
        {
            this.IsLoadingText = true;
            // The search is closed and the search text emptied before the new filters are stored.
            this.CloseSearch();

            this.Filters = applyfilter;
            this.FilterText = string.Empty;
            // The device filter bar is shown only when at least one filter is set.
            if (this.Filters != null && this.Filters.Count() > 0)
            {
                this.IsDevFilterVisible = true;
            }
            else
            {
                this.IsDevFilterVisible = false;
            }

            // ApplyFilter runs after Filters and FilterText have been updated, so it sees the new
            // values.
            await this.ApplyFilter();

            this.IsLoadingText = false;
        }

        /// <summary>
        /// Gets or sets the RelayModeList for MPI panel
        /// </summary>
        public ObservableCollection<string> RelayModeList
        {
            get
            {
                // The list is built on first read with two entries. The second, "Supervisory ",
                // has a trailing space. AssignedRelayMode compares against that exact text, so the
                // two literals must stay identical.
                if (relayModeList == null)
                {
                    relayModeList = new ObservableCollection<string>();
                    relayModeList.Add("Programmable");
                    relayModeList.Add("Supervisory ");
                }
                return relayModeList;
            }
            set
            {
                relayModeList = value;
                this.OnPropertyChanged("RelayModeList");
            }
        }

        /// <summary>
        /// Gets or sets the Device RelayMode  for MPI panel
        /// </summary>
        public int AssignedRelayModeIndex
        {
            get
            {
                return this.assignedRelayModeIndex;
            }

            /* This property is a two way binding */
            set
            {
                // Index 0 (the first list entry) sets IsSupervisoryChecked to true, and index 1
                // sets it to false. Any other index leaves the flag alone but is still stored and
                // announced.
                if (value == 0)
                {
                    this.IsSupervisoryChecked = true;
                }
                else if (value == 1)
                {
                    this.IsSupervisoryChecked = false;
                }

                this.assignedRelayModeIndex = value;
                this.RaisePropertyChanged(() => this.AssignedRelayModeIndex);
            }
        }
        
        /// <summary>
        /// Gets or sets the AssignedRelayMode  for MPI panel
        /// </summary>
        public string AssignedRelayMode
        {
            get
            {
                return this.assignedRelayMode;
            }

            /* This property is a two way binding */
            set
            {
                // A null value is not stored but still raises the change notice. The text checks
                // are exact and case-sensitive, including the trailing space. They give the same
                // flag values as AssignedRelayModeIndex for the same list entry.
                if (value != null)
                {
                    if (value.Equals("Programmable"))
                    {
                        this.IsSupervisoryChecked = true;
                    }
                    else if (value.Equals("Supervisory "))
                    {
                        this.IsSupervisoryChecked = false;
                    }

                    this.assignedRelayMode = value;
                }
                this.RaisePropertyChanged(() => this.AssignedRelayMode);
            }
        }

        /// <summary>
        /// Filter for prog zone device
        /// </summary>
        public ICommand FilterProZoneDeviceCommand
        {
            get
            {
                // Each read of the property builds a new Command instance.
                return new Xamarin.Forms.Command(async () =>
                    {
                        await this.FilterProZoneDevicesCommandAsync();
                    });
            }
        }

        /// <summary>
        /// Filter for prog zone device
        /// </summary>
        private async Task FilterProZoneDevicesCommandAsync()
        {
            this.IsLoadingText = true;
            // The filter page receives the number of devices currently shown, the active
            // programmable-zone filters and the panel variant.
            await this.NavigationService.NavigateToAsync(typeof(ProgZoneFilterViewModel), this.ListOfProgZonesDevices.Count(), this.ProgZoneFilters, this.PanelDetails.PanelTypeVariant);
            this.IsLoadingText = false;
        }

        /// <summary>
        /// Filter devices command
        /// </summary>
        public ICommand FilterDevicesCommand
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    await this.FilterDevicesCommandAsync();
                });
            }
        }

        /// <summary>
        /// Gets or sets the list of filters
        /// </summary>
        internal List<IDeviceFilter> ProgZoneFilters
        {
            get
            {
                // The list is created on demand, so a null assigned through the setter reads back
                // as a new empty list. Callers therefore never get null from this getter.
                if (this.progZonefilters == null)
                {
                    this.progZonefilters = new List<IDeviceFilter>();
                }

                return this.progZonefilters;
            }

            set
            {
                this.progZonefilters = value;
                this.OnPropertyChanged("ProgZoneFilters");
            }
        }

        /// <summary>
        /// Gets or sets the list of filters
        /// </summary>
        internal List<IDeviceFilter> Filters
        {
            get
            {
                // Same on-demand creation as ProgZoneFilters: the getter never returns null.
                if (this.filters == null)
                {
                    this.filters = new List<IDeviceFilter>();
                }

                return this.filters;
            }

            set
            {
                this.filters = value;
                this.OnPropertyChanged("Filters");
            }
        }

        /// <summary>
        /// Gets or sets add button enable disbale condition
        /// </summary>
        public bool AddButtonDisable
        {
            get
            {
                return this.addButtonDisable;
            }

            set
            {
                this.addButtonDisable = value;

                this.OnPropertyChanged("AddButtonDisable");
            }
        }
        /// <summary>
        /// This flag is stored separately from AddButtonDisable, and neither setter updates the
        /// other.
        /// </summary>
        public bool IsAddButtonEnabled
        {
            get
            {
                return this.isAddButtonEnabled;
            }

            /* This property is a two way binding */
            set
            {
                this.isAddButtonEnabled = value;

                this.RaisePropertyChanged(() => this.IsAddButtonEnabled);
            }
        }


        //ChangeZone Layout
        public bool IsChangeZone
        {
            get
            {
                return this.isChangeZone;
            }

            /* This property is a two way binding */
            set
            {
                this.isChangeZone = value;

                // The selected-devices layout is always shown or hidden together with the
                // change-zone mode.
                if (value)
                {
                    IsSelectedDevicesLayoutVisible = true;
                }
                else
                {
                    IsSelectedDevicesLayoutVisible = false;
                }
                this.RaisePropertyChanged(() => this.IsChangeZone);
            }
        }

        public string ChangeZoneText
        {
            get
            {
                return this.changeZoneText;
            }

            /* This property is a two way binding */
            set
            {
                this.changeZoneText = value;

                this.RaisePropertyChanged(() => this.ChangeZoneText);
            }
        }

        public bool IsPanelConnected
        {
            get
            {
                return this.isPanelConnected;
            }

            /* This property is a two way binding */
            set
            {
                this.isPanelConnected = value;

                this.RaisePropertyChanged(() => this.IsPanelConnected);
            }
        }
        /// <summary>
        /// Filter devices command
        /// </summary>
        private async Task FilterDevicesCommandAsync()
        {
            this.IsLoadingText = true;

            // The device count is summed over every loop, skipping loops whose device list is
            // null. For example, loops with 10, null and 5 devices give 15. ListofLoops itself is
            // read without a null check.
            var DeviceCount = (this.PanelDetails.ListofLoops.Where(loop => loop.ListofDevices != null).Select(loop => loop.ListofDevices.Count).ToList()).Sum();

            await this.NavigationService.NavigateToAsync(typeof(FilterDeviceListPageViewModel), DeviceCount, this.Filters, this.PanelDetails.PanelTypeVariant);
            this.IsLoadingText = false;
        }

        /// <summary>
        /// Display Loop 1
        /// </summary>
        private void DisplayLoop1()
        {
            // Each DisplayLoop method leaves exactly one of the four bar flags true.
            this.Bar1Visibility = true;
            this.Bar2Visibility = this.Bar3Visibility = this.Bar4Visibility = false;
        }

        /// <summary>
        /// Display Loop 2
        /// </summary>
        private void DisplayLoop2()
        {
            this.Bar2Visibility = true;
            this.Bar1Visibility = this.Bar3Visibility = this.Bar4Visibility = false;
        }

        /// <summary>
        /// Display Loop 3
        /// </summary>
        private void DisplayLoop3()
        {
            this.Bar3Visibility = true;
            this.Bar1Visibility = this.Bar2Visibility = this.Bar4Visibility = false;
        }

        /// <summary>
        /// Display Loop 4
        /// </summary>
        private void DisplayLoop4()
        {
            this.Bar4Visibility = true;
            this.Bar1Visibility = this.Bar2Visibility = this.Bar3Visibility = false;
        }

        /// <summary>
        /// On Program Zone item select
        /// </summary>
        /// <param name="obj"></param>
        private async Task OnProgZoneSelectItem(object obj)
        {
            this.IsLoadingText = true;
            object data = null;

            // The database lookup runs on a background thread. The argument must be a
            // DeviceDetailsViewModel, or the cast throws. The lookup result is kept as an untyped
            // object and passed on to the next page unchanged.
            await Task.Run(() =>
            {
                data = DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Model.ProgZoneMapModel>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.ProgZoneDataAccess), "GetProgZoneByModuleId", ((DeviceDetailsViewModel)obj).ModulesDeviceModel.Id);
            });

            // The device and the panel variant are packed into one list, in that order, and passed
            // as a single navigation argument.
            List<object> items = new List<object>();
            items.Add(((DeviceDetailsViewModel)obj));
            items.Add(this.PanelDetails.PanelTypeVariant);
            await this.NavigationService.NavigateToAsync(typeof(AssignProgZonesToModulesViewModel), items, this.ListOfZones, data);

            this.IsLoadingText = false;
        }
        /// <summary>
        /// Selected Onboard Input Modules
        /// </summary>
        public OnBoardInputModulesViewModel SelectedOnboardInputModules
        {
            get
            {
                return this.selectedOnboardInputModules;
            }

            set
            {
                this.selectedOnboardInputModules = value;
                this.RaisePropertyChanged(() => this.SelectedOnboardInputModules);
            }
        }

        /// <summary>
        /// Input Selected async   
        /// </summary>
        /// <param name="sender">Sender</param>
        private void OnboardInputSelectedCommandasync(object sender)
        {
            // The whole body is queued to the main thread, including the synchronous zone query.
            // The lists cleared here are bound to the UI.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.InputActionList.Clear();
                this.SelectedOnboardInputModules = (OnBoardInputModulesViewModel)sender;
                this.DeviceZoneList.Clear();

                this.ListOfZonesForPanel =
                    (List<BaseDataModel>)(object)DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Access.ZoneDataAccess>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.ZoneDataAccess), "GetZonesByPanelIdApp", this.PanelDetails.PanelPlutoModel.Id);

                // Zones with an Id of 0 or less are left out of the picker, and so is the zone
                // whose number equals maxZonePlus.
                foreach (BaseDataModel zone in this.ListOfZonesForPanel.Where(zoneModel => zoneModel.Id > 0))
                {
                    if (((Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel)zone).ZoneNumber != maxZonePlus)
                    {
                        this.DeviceZoneList.Add(DatabaseUtility.FormatZoneDesciption((Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel)zone, false));
                    }
                }

                // The input's zone is looked up in the full zone list, including entries the
                // picker left out. If no zone matches, AssignedZone keeps its previous value.
                BaseDataModel zoneItem = this.ListOfZonesForPanel.Where(mn => ((Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel)mn).Id == this.SelectedOnboardInputModules.PanelOnBoardInput.ZoneId).FirstOrDefault();

                if (zoneItem != null)
                {
                    this.AssignedZone = DatabaseUtility.FormatZoneDesciption((Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel)zoneItem, false);
                }

                if (sender is OnBoardInputModulesViewModel)
                {
                    this.DeviceInfoName = this.SelectedOnboardInputModules.OnboardInputDeviceName;

                    // The action choices depend on the input. MonitoredInput1 offers Fire and
                    // Fault. Input I4 on an AUS panel offers only Isolated_Read_Only. Every other
                    // input offers Fire and Fire_Trip_Latching.
                    if (this.DeviceInfoName.Equals(OnBoardInput.MonitoredInput1.GetDescription()))
                    {
                        this.InputActionList.Add(OnboardIOAction.Fire.GetDescription());
                        this.InputActionList.Add(OnboardIOAction.Fault.GetDescription());
                    }
                    else if (BrandConfiguration.IsAUSPanel(this.PanelDetails.PanelTypeVariant) && this.DeviceInfoName.Equals(OnBoardInput.I4.GetDescription()))
                    {
                        this.InputActionList.Add(OnboardIOAction.Isolated_Read_Only.GetDescription());
                    }
                    else
                    {
                        this.InputActionList.Add(OnboardIOAction.Fire.GetDescription());
                        this.InputActionList.Add(OnboardIOAction.Fire_Trip_Latching.GetDescription());
                    }

                    this.AssignedInputAction = this.SelectedOnboardInputModules.PanelOnBoardInput.Action.GetDescription();
                    // The action picker is enabled only when there is more than one choice, so the
                    // single-choice I4 case stays locked.
                    this.InputActionPickerEnabled = (this.InputActionList != null)
                                                    ? this.InputActionList.Count > 1
                                                    : false;
                }

                // The header info and the input detail pane are shown, while the search, the
                // normal header, the output pane and the module list are hidden.
                this.IsHeaderInfoLayoutVisible = true;
                this.IsHeaderLayoutVisible = false;
                this.IsSearchLayoutVisible = false;

                this.InputModulesdetailsPageVisible = true;
                this.OutputModulesdetailsPageVisible = false;
                this.IsIOModulesPageVisible = false;
                this.IsIOModulesPageNotVisibleForFooter = false;
            });
        }
        /// <summary>
        /// Selected Onboard Output Modules
        /// </summary>
        public OnBoardOutputModulesViewModel SelectedOnboardOutputModules
        {
            get
            {
                return this.selectedOnboardOutputModules;
            }

            set
            {
                this.selectedOnboardOutputModules = value;
                this.RaisePropertyChanged(() => this.SelectedOnboardOutputModules);
            }
        }

        /// <summary>
        /// Gets or sets the progzones button text text
        /// </summary>
        public string ProgZonesText
        {
            get
            {
                return this.progZonesText;
            }

            /* This property is a two way binding */
            set
            {
                this.progZonesText = value;

                this.OnPropertyChanged("ProgZonesText");
            }
        }

        /// <summary>
        /// Gets or sets the progzones button text text
        /// </summary>
        public string ProgZonesButtonText
        {
            get
            {
                return this.progZonesButtonText;
            }

            /* This property is a two way binding */
            set
            {
                this.progZonesButtonText = value;

                this.OnPropertyChanged("ProgZonesButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the progzone device grid height
        /// </summary>
        public int ProgZoneDeviceGridHeight
        {
            get
            {
                return this.progZoneDeviceGridHeight;
            }

            /* This property is a two way binding */
            set
            {
                this.progZoneDeviceGridHeight = value;

                this.OnPropertyChanged("ProgZoneDeviceGridHeight");
            }
        }

        /// <summary>
        /// Output Selected async
        /// </summary>
        /// <param name="sender">Sender</param>
        private void OnboardOutputSelectedCommandasync(object sender)
        {
            // Unlike the input handler, this runs on the caller's thread and is not queued to the
            // main thread.
            this.SelectedOnboardOutputModules = (OnBoardOutputModulesViewModel)sender;

            // Relay mode applies only to programmable relay outputs, and the other mode flag is
            // always reset to false here.
            this.IsRelayMode = this.SelectedOnboardOutputModules.PanelOnBoardOutput.OnboardOutputTypeId == OnBoardOutput.ProgRelay;
            this.IsAreMode = false;

            this.IsPulseChecked = this.SelectedOnboardOutputModules.PanelOnBoardOutput.Pulse;
            this.IsEvacuationChecked = this.SelectedOnboardOutputModules.PanelOnBoardOutput.Evac;
            this.IsSilenceChecked = this.SelectedOnboardOutputModules.PanelOnBoardOutput.Silence;
            this.DeviceInfoName = this.SelectedOnboardOutputModules.OnboardOutputDeviceName;
             
            this.IsSupervisoryChecked = this.SelectedOnboardOutputModules.PanelOnBoardOutput.IsSupervisory;
            this.IsFireTripLatchingChecked = this.SelectedOnboardOutputModules.PanelOnBoardOutput.IsFireTripLatching;
            this.LogicZoneNumber = this.SelectedOnboardOutputModules.PanelOnBoardOutput.LogicZone_No;

            // The programmable-zone mappings for this onboard output are read and passed to
            // OnBoardOutPutModuleEdited.
            var progzonemap = (List<Honeywell.EVVOTRO.Tools.PlutoModels.Model.ProgZoneMapModel>)(object)DataPersistence.PersistenceInstance.PerformOperation<Honeywell.EVVOTRO.Tools.PlutoModels.Model.ProgZoneMapModel>(typeof(Honeywell.EVVOTRO.Tools.PlutoModels.Access.ProgZoneDataAccess), "GetProgZoneByOnBoardModuleId", this.SelectedOnboardOutputModules.PanelOnBoardOutput.Id);

            this.OnBoardOutPutModuleEdited(progzonemap);

            // This mirrors the input handler's layout switch but shows the output detail pane.
            this.IsHeaderInfoLayoutVisible = true;
            this.IsHeaderLayoutVisible = false;
            this.IsSearchLayoutVisible = false;

            this.InputModulesdetailsPageVisible = false;
            this.OutputModulesdetailsPageVisible = true;
            this.IsIOModulesPageVisible = false;
            this.IsIOModulesPageNotVisibleForFooter = false;
        }

        /// <summary>
        /// A plain bindable flag: the setter stores the value and notifies, with no side effects,
        /// unlike IsChangeZone.
        /// </summary>
        public bool OnBoardInputeBarVisibility
        {
            get
            {
                return this.onBoardInputeBarVisibility;
            }

            /* This property is a two way binding */
            set
            {
                this.onBoardInputeBarVisibility = value;

                this.RaisePropertyChanged(() => this.OnBoardInputeBarVisibility);
            }
        }
        public bool OnBoardOutputVisibility
        {
            get
            {
                return this.onBoardOutputVisibility;
            }

            /* This property is a two way binding */
            set
            {
                this.onBoardOutputVisibility = value;

                this.RaisePropertyChanged(() => this.OnBoardOutputVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the   OnBoardInputFont Change based on onboardinput and output selection text
        /// </summary>
        public Font OnBoardInputFont
        {
            // A font bound by the view. The setter applies no rule of its own and only stores and
            // notifies.
            get
            {
                return this.onBoardInputFont;                
            }

            /* This property is a two way binding */
            set
            {
                this.onBoardInputFont = value;
                this.OnPropertyChanged("OnBoardInputFont");
            }
        }
        /// <summary>
        /// Gets or sets the   OnBoardOutputFont  Change based on onboardinput and output selection text
        /// </summary>
        public Font OnBoardOutputFont
        {
            get
            {
                return this.onBoardOutputFont;
            }

            /* This property is a two way binding */
            set
            {
                this.onBoardOutputFont = value;
                this.OnPropertyChanged("OnBoardOutputFont");
            }
        }
        public bool IsOnBoardOutputPageVisible
        {
            get
            {
                return this.isOnBoardOutputPageVisible;
            }

            /* This property is a two way binding */
            set
            {
                this.isOnBoardOutputPageVisible = value;

                this.RaisePropertyChanged(() => this.IsOnBoardOutputPageVisible);
            }
        }

        /// <summary>
        /// A plain bindable flag. Nothing in the onboard selection handlers sets it; they use
        /// InputModulesdetailsPageVisible instead.
        /// </summary>
        public bool IsOnBoardInputPageVisible
        {
            get
            {
                return this.isOnBoardInputPageVisible;
            }

            /* This property is a two way binding */
            set
            {
                this.isOnBoardInputPageVisible = value;

                this.RaisePropertyChanged(() => this.IsOnBoardInputPageVisible);
            }
        }
    }
}
