/*
 * Lets the user map each zone of a loop to one programmable-zone mode (On, Pulse, Delay,
 * Coincidence, Coincidence x3 or Off) for a single output, which can be a module, an onboard
 * output or a relay. InitializeAsync takes the output, the panel variant, the zone list and the
 * output's stored mappings, and sets each ZoneDetailsViewModel's mode flags and its five per-mode
 * text colours from them. The bulk On/Off buttons, Clear, the search box and the delay editor then
 * change those flags, and a ProgZoneAssigned message refreshes the bulk-button highlight.
 * AssignProgZoneCommandAsync turns the flags into a new ProgZoneMapModel list and saves it through
 * DataPersistence on a background task. It then broadcasts the result over MessagingCenter by
 * output type and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;
using System.Linq.Expressions;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// View model for the zone-to-output mapping screen. Zone state lives in the shared
    /// ZoneDetailsViewModel objects, and this class mostly sets their flags and colours and derives
    /// header labels from them.
    /// </summary>
    public class AssignProgZonesToModulesViewModel : ViewModelBase
    {
        #region [Private Fields]

        /// <summary>
        /// Holds the full, unfiltered zone set. InitializeAsync makes it the same instance as
        /// ListOfZones, and it stays that way until a search replaces ListOfZones with a new
        /// filtered collection. Saving and the delay-edit check read AllZones, so zones hidden by a
        /// search still count.
        /// </summary>
        ObservableCollection<ZoneDetailsViewModel> AllZones= new ObservableCollection<ZoneDetailsViewModel>();
        /// <summary>
        /// Holds the zones currently shown. When a search is active this is a new collection, but
        /// it holds the same ZoneDetailsViewModel objects as AllZones, so flag changes made through
        /// the view are seen in AllZones.
        /// </summary>
        ObservableCollection<ZoneDetailsViewModel> listOfZones = new ObservableCollection<ZoneDetailsViewModel>();
        /// <summary>
        /// Counts zones loaded as Off (checkalloff) and On (checkallON) while InitializeAsync
        /// applies stored mappings. Only InitializeAsync increments them, and it compares them with
        /// ListOfZones.Count to choose the first bulk-button highlight.
        /// </summary>
        int checkalloff = 0;
        int checkallON = 0;
        private object selectedModule;
        private string assignText = AppResources.assign;
        private bool isAssignTextEnabled;
        private bool isEditProgZones;
        /// <summary>
        /// Defaults to GeneralPlus until navigation supplies a variant. GeneralPlus is in neither
        /// exclusion list below, so IsCoincEnabled and IsPulseVisible both start true.
        /// </summary>
        private PanelVariant panelTypeVariant = PanelVariant.GeneralPlus;
        private bool isHeaderLayoutVisible = true;
        private bool isClearVisible;
        private bool isSearchLayoutVisible;
        private List<IDeviceFilter> filters;
        private string filterText;
        private bool onBarVisibility =true;
        bool pulseBarVisibility;
        bool delayBarVisibility;
        bool coincBarVisibility;
        bool coincx3BarVisibility;
        /// <summary>
        /// This label is replaced with "&lt;n&gt; zones" by InitializeAsync and set back to this
        /// text by ClearCommandAsync.
        /// </summary>
        private string zoneListcount = "No zone selected";
        private bool isAddDelayModeVisible;
        /// <summary>
        /// Raw text of the delay editor's minute and second fields. Their setters clamp and clean
        /// them before AddDelayTimeCommandAsync parses them.
        /// </summary>
        private string delayMinTime = string.Empty;
        private string delaySecTime = string.Empty;
        /// <summary>
        /// Backing field for IsDelayEditEnabled. It is true while at least one zone in AllZones is
        /// in Delay mode and is recalculated on every zone property change.
        /// </summary>
        public bool isDelayEditEnabled =false;
        /// <summary>
        /// Bulk-button colours. "White" marks the highlighted button and "#9D9D9D" the other one,
        /// so All On starts highlighted. SelectAllProgTypeCommandAsync reads the button's colour
        /// back to decide whether to toggle.
        /// </summary>
        private string allOffText = "#9D9D9D";
        private string allONText = "White";
        /// <summary>
        /// Delay in whole seconds shared by the whole screen. A value of 0 or less means no delay
        /// is set, and the value is written into every mapping on save, whatever its mode.
        /// </summary>
        private int delayTextInt;
        #endregion

        #region [InitializeAsync]



        /// <summary>
        /// Expects navigationData1 to be a List&lt;object&gt; with the output at index 0 and a
        /// PanelVariant at index 1. navigationData2 is the zone collection and navigationData3 the
        /// output's stored mappings. Any exception is caught and logged, so state set before the
        /// failure stays in place.
        /// </summary>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            try
            {
                // Assign stays enabled from the start; CheckPrgzoneCommand sets it true again
                // after each ProgZoneAssigned message.
                IsAssignEnabled = true;
                //navigationData1 -> selected module
                if (navigationData1 != null)
                {
                    // The "as" cast yields null for any other type, which leaves SelectedModule
                    // and PanelTypeVariant at their defaults.
                    var moduleList = navigationData1 as List<Object>;
                    if (moduleList != null)
                    {
                        SelectedModule = moduleList.FirstOrDefault();
                        // The pattern match only assigns when element 1 really is a PanelVariant;
                        // otherwise the GeneralPlus default stays.
                        if (moduleList[1] is PanelVariant var)
                            PanelTypeVariant = var;
                    }

                }


                //navigationData2 -> List of zones in loop
                if (navigationData2 != null)
                {
                    // Going through the property setter hooks the collection's and every item's
                    // change events. AllZones then takes the same instance. If the argument is not
                    // this collection type, ListOfZones becomes null, the setter's subscription
                    // throws, and the catch below logs it.
                    ListOfZones = navigationData2 as ObservableCollection<ZoneDetailsViewModel>;
                    AllZones = ListOfZones;
                    int k = ListOfZones.Count;
                    // For example, 12 zones gives "12 zones".
                    ZoneListcount = k.ToString()+" zones";
                    // Every zone starts in On mode: selected, On flag set, the other mode flags
                    // cleared and only column 1 coloured White. IsZoneOffSelectedEnabled is not
                    // reset here. Pulse selection is always offered, and coincidence only when the
                    // panel variant allows it.
                    foreach (var item in ListOfZones)
                    {
                        item.IsZoneSelectedEnabled = true;
                        item.IsZoneSelected = true;
                        item.IsZoneONSelectedEnabled = true;
                        item.IsZoneCoincSelectedEnabled = false;
                        item.IsZoneDelaySelectedEnabled = false;
                        item.IsZonePulseSelectedEnabled = false;
                        item.IsZoneCoincx3SelectedEnabled = false;
                        item.IsZonePulseSelectionAvailable = true;
                        // This reads PanelTypeVariant, which was set from navigationData1 above,
                        // so the two blocks must stay in this order.
                        item.IsZoneCoincSelectionAvailable = IsCoincEnabled;
                        item.TextColor01 = "White";
                        item.TextColor02 = "#9D9D9D";
                        item.TextColor03 = "#9D9D9D";
                        item.TextColor04 = "#9D9D9D";
                        item.TextColor05 = "#9D9D9D";
                    }
                }

                //navigationData3 -> list of programmable zones
                if (navigationData3 != null)
                {
                    // Each visible zone is matched to a stored mapping by comparing ZoneID with
                    // the zone's model Id, and the first match wins if there are duplicates.
                    // Without navigationData2, ListOfZones is the initial empty collection and
                    // this loop does nothing.
                    var progged = navigationData3 as List<ProgZoneMapModel>;
                    foreach (var item in ListOfZones)
                    {
                        var prgZone = progged.Where(i => i.ZoneID == item.ZoneDetailsPlutoModel.Id)
                            .FirstOrDefault();
                        // Resets the mode flags to the On default before a mapping is applied, so
                        // zones with no stored mapping stay in On mode.
                        item.IsZoneONSelectedEnabled = true;
                        item.IsZoneCoincSelectedEnabled = false;
                        item.IsZoneDelaySelectedEnabled = false;
                        item.IsZonePulseSelectedEnabled = false;
                        item.IsZoneCoincx3SelectedEnabled = false;
                        if (prgZone != null)
                        {
                            // Set true as soon as at least one zone has a stored mapping.
                            IsEditProgZones = true;
                            item.IsZoneSelected = true;
                            // Each branch sets one mode flag and colours the matching column
                            // White: TextColor01 for On, 02 for Pulse, 03 for Delay, 04 for
                            // Coincidence and 05 for Coincidence x3. Only the On branch keeps
                            // IsZoneSelectedEnabled true.
                            if (prgZone.ProgZonesType == ProgZoneType.ON)
                            {
                                checkallON++;
                                item.IsZoneONSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = true;
                                IsClearVisible = true;
                                item.TextColor01 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (prgZone.ProgZonesType == ProgZoneType.PULSE)
                            {
                                item.IsZonePulseSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                IsClearVisible = true;
                                item.TextColor02 = "White";
                                item.TextColor01 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (prgZone.ProgZonesType == ProgZoneType.DELAYED)
                            {
                                item.IsZoneDelaySelectedEnabled = true;
                                item.IsZoneONSelectedEnabled = false;
                                // DelayTextInt is a single value for the whole screen, so when
                                // several zones are Delayed the last one processed sets it.
                                DelayTextInt = prgZone.ProgZoneDelay;
                                item.IsZoneSelectedEnabled = false;
                                IsClearVisible = true;
                                item.TextColor03 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (prgZone.ProgZonesType == ProgZoneType.COINCIDENCE)
                            {
                                item.IsZoneCoincSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                IsClearVisible = true;
                                item.TextColor04 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                                item.TextColor05 = "#9D9D9D";
                            }
                            else if (prgZone.ProgZonesType == ProgZoneType.COINCIDENCEX3)
                            {
                                item.IsZoneCoincx3SelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                IsClearVisible = true;
                                item.TextColor05 = "White";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                            }
                            else if (prgZone.ProgZonesType == ProgZoneType.OFF)
                            {
                                // Off sets its own flag but has no coloured column, so all five
                                // colours become #9D9D9D.
                                item.IsZoneOffSelectedEnabled = true;
                                item.IsZoneSelectedEnabled = false;
                                item.IsZoneONSelectedEnabled = false;
                                IsClearVisible = true;
                                item.TextColor05 = "#9D9D9D";
                                item.TextColor02 = "#9D9D9D";
                                item.TextColor03 = "#9D9D9D";
                                item.TextColor04 = "#9D9D9D";
                                item.TextColor01 = "#9D9D9D";
                                checkalloff=checkalloff+1;
                            }
                        }
                    }
                    // Chooses the first bulk-button highlight. For example, with 8 zones all
                    // stored as Off, checkalloff is 8 and All Off is highlighted. With 5 stored On
                    // and 3 unmapped, checkallON is 5, not 8, so neither button is highlighted
                    // even though the unmapped zones display as On.
                    if(ListOfZones.Count== checkalloff)
                    {
                        AllOffText = "White";
                        AllONText = "#9D9D9D";
                    }
                    else if(ListOfZones.Count== checkallON)
                    {
                        AllOffText = "#9D9D9D";
                        AllONText = "White";

                    }
                    else
                    {
                        AllOffText = "#9D9D9D";
                        AllONText = "#9D9D9D";

                    }

                    // This runs last, so with no stored mappings it overrides the three branches
                    // above and highlights All On.
                    if (progged.Count==0)
                    {
                        AllOffText = "#9D9D9D";
                        AllONText = "White";
                    }
                }
            }
            catch (Exception ex)
            {
                await Task.Delay(1);
                // Only the stack trace is logged, not the exception message. IsBusy is cleared so
                // the screen does not stay in a busy state.
                DependencyService.Get<ILogger>().Error("AssignProgZonesToModulesViewModel", "InitializeAsync exception: " + ex.StackTrace);
                IsBusy = false;
            }
        }

        #endregion

        /// <summary>
        /// Subscribing in the constructor means this instance gets ProgZoneAssigned messages until
        /// UnSubscribeAllEvents is called.
        /// </summary>
        public AssignProgZonesToModulesViewModel()
        {
            SubscribeEvents();
        }

        internal void SubscribeEvents()
        {
            // No source filter is given, so any String sender posting this message name reaches
            // CheckPrgzoneCommand. The handler receives that sender string as its argument.
            MessagingCenter.Subscribe<String>(this, "ProgZoneAssigned", CheckPrgzoneCommand);
        }

        internal void UnSubscribeAllEvents()
        {
            MessagingCenter.Unsubscribe<String>(this, "ProgZoneAssigned");
        }

        /// <summary>
        /// Recomputes the bulk-button highlight from the visible zones' flags. For example, 4
        /// visible zones all with the On flag highlight All On.
        /// </summary>
        private void CheckPrgzoneCommand(String assigntext)
        { 
            if (string.Compare(assigntext, "ProgZoneAssigned") == 0)
            {
                // Only ListOfZones is counted, so with a search active only the visible subset
                // decides. An empty list satisfies the first test (0 == 0) and highlights All On.
                if (ListOfZones.Count == ListOfZones.Where(zones => zones.IsZoneONSelectedEnabled).Count())
                {
                    AllONText = "White";
                    AllOffText = "#9D9D9D";
                }
                else if (ListOfZones.Count==ListOfZones.Where(zones=>zones.IsZoneOffSelectedEnabled).Count())
                {
                    AllOffText = "White";
                    AllONText = "#9D9D9D";
                }
                else
                {
                    AllONText = "#9D9D9D";
                    AllOffText = "#9D9D9D";
                }
                IsAssignEnabled = true;
            }
        }

       
        #region [Properties]

        public ObservableCollection<ZoneDetailsViewModel> ListOfZones
        {
            get { return listOfZones; }
            set
            {
                // Handlers are added only when a different instance is assigned, so assigning the
                // same collection again does not subscribe twice.
                if (listOfZones != value)
                {
                    listOfZones = value;
                    listOfZones.CollectionChanged += Oc_CollectionChanged;
                    foreach (var item in listOfZones)
                    {
                        item.PropertyChanged += Item_PropertyChanged;
                    }
                    RaisePropertyChanged(() => ListOfZones);
                }
            }
        }
        /// <summary>
        /// Keeps the per-item PropertyChanged subscription in step with items added to or removed
        /// from the current ListOfZones.
        /// </summary>
        private void Oc_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= Item_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged += Item_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Any property change on any zone recomputes the flag from AllZones, not the filtered
        /// view. When the result turns false, the IsDelayEditEnabled setter wipes the delay fields.
        /// </summary>
        void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsDelayEditEnabled = AllZones.Any(z => z.IsZoneDelaySelectedEnabled);
        }
        /// <summary>
        /// The setter raises change notifications for every property derived from the output's
        /// runtime type, because each of them switches on that type.
        /// </summary>
        public object SelectedModule
        {
            get { return selectedModule; }
            set
            {
                selectedModule = value;
                RaisePropertyChanged(() => SelectedModule);
                RaisePropertyChanged(() => SelectedModuleID);
                RaisePropertyChanged(() => ModuleName);
                RaisePropertyChanged(() => SelectedModuleProgZones);
                RaisePropertyChanged(() => SelectedModuleProgZoneOutputType);
            }
        }

        public int SelectedModuleID
        {
            get
            {
                // Reads the id by runtime type and returns 0 for null or any other type.
                if (SelectedModule is DeviceDetailsViewModel)
                    return (SelectedModule as DeviceDetailsViewModel).ModulesDeviceModel.Id;
                else if (SelectedModule is OnboardOutputModel)
                    return (SelectedModule as OnboardOutputModel).Id;
                else if (SelectedModule is RelayModel)
                    return (SelectedModule as RelayModel).Id;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Returns the list property of the matched output type, or null for anything else.
        /// AssignProgZoneCommandAsync clears and refills whichever list this returns.
        /// </summary>
        public IList<ProgZoneMapModel> SelectedModuleProgZones
        {
            get
            {
                //prog zones for devices
                if (SelectedModule is DeviceDetailsViewModel)
                    return (SelectedModule as DeviceDetailsViewModel).ListOfProgZonesTypes;
                //prog zones for onboards
                else if (SelectedModule is OnboardOutputModel)
                    return (SelectedModule as OnboardOutputModel).OnBoardIOProgZones;
                //prog zones for relays
                else if (SelectedModule is RelayModel)
                    return (SelectedModule as RelayModel).RelayProgZones;
                else
                    return null;
            }
        }
        public OutputType SelectedModuleProgZoneOutputType
        {
            get
            {
                // Unknown or null outputs fall back to Module here, while SelectedModuleID falls
                // back to 0.
                if (SelectedModule is DeviceDetailsViewModel)
                    return OutputType.Module;
                else if (SelectedModule is OnboardOutputModel)
                    return OutputType.OnBoard;
                else if (SelectedModule is RelayModel)
                    return OutputType.Relay;
                else
                    return OutputType.Module;
            }
        }
        #region [AssignText]

        public bool IsAssignEnabled
        {
            // Backed by isAssignTextEnabled.
            get => isAssignTextEnabled;
            set
            {
                isAssignTextEnabled = value;
                RaisePropertyChanged(() => IsAssignEnabled);
            }
        }

        /// <summary>
        /// True when InitializeAsync found a stored mapping for at least one visible zone.
        /// </summary>
        public bool IsEditProgZones
        {
            get => isEditProgZones;
            set
            {
                isEditProgZones = value;
                RaisePropertyChanged(() => IsEditProgZones);
            }
        }

        /// <summary>
        /// Gets or sets the assign zone text.
        /// </summary>
        /// <value>The assign text.</value>
        public string AssignText
        {
            get { return assignText; }
            set
            {
                assignText = value;
                RaisePropertyChanged(() => AssignText);
            }
        }

        /// <summary>
        /// Gets whether coincidence option is enabled or not
        /// </summary>
        /// <value><c>true</c> if this instance is coinc enabled; otherwise, <c>false</c>.</value>
        public bool IsCoincEnabled
        {
            get
            {
                // For example, General and FourLoop give false, and GeneralPlus gives true.
                return (PanelTypeVariant != PanelVariant.General
                    && PanelTypeVariant != PanelVariant.FourLoop
                    && PanelTypeVariant != PanelVariant.FourLoopPlus);
            }
        }

        /// <summary>
        /// Gets whether pulse option is visible or not
        /// </summary>
        /// <value><c>true</c> if this instance is pulse visible; otherwise, <c>false</c>.</value>
        public bool IsPulseVisible
        {
            get
            {
                // Pulse is hidden for five variants. VOne and VOne4Loop hide Pulse but still allow
                // coincidence.
                return (PanelTypeVariant != PanelVariant.VOne
                    && PanelTypeVariant != PanelVariant.VOne4Loop
                    && PanelTypeVariant != PanelVariant.General
                    && PanelTypeVariant != PanelVariant.FourLoop
                    && PanelTypeVariant != PanelVariant.FourLoopPlus);
            }
        }

        public PanelVariant PanelTypeVariant
        {
            get { return panelTypeVariant; }
            set
            {
                // Raises change notifications for both derived flags. Zones copy IsCoincEnabled
                // into IsZoneCoincSelectionAvailable only during InitializeAsync, so a later
                // change here does not reach them.
                panelTypeVariant = value;
                RaisePropertyChanged(() => PanelTypeVariant);
                RaisePropertyChanged(() => IsCoincEnabled);
                RaisePropertyChanged(() => IsPulseVisible);
            }
        }
        #endregion

        public string ModuleName
        {
            get
            {
                // A module is labelled with its address, loop and device type. For example,
                // address 12 on loop 2 gives "M 12 L2 " followed by the MDeviceType text. Onboard
                // outputs and relays use the description of their type enum.
                if (SelectedModule is DeviceDetailsViewModel)
                    return string.Format("M {0} L{1} {2}", (SelectedModule as DeviceDetailsViewModel).ModulesDeviceModel.DeviceAddress, (SelectedModule as DeviceDetailsViewModel).ModulesDeviceModel.LoopNumber, (SelectedModule as DeviceDetailsViewModel).MDeviceType);
                else if (SelectedModule is OnboardOutputModel)
                    return EnumsHelper.GetDescription((SelectedModule as OnboardOutputModel).OnboardOutputTypeId);
                else if (SelectedModule is RelayModel)
                    return EnumsHelper.GetDescription((SelectedModule as RelayModel).RelayCardType);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the clear visible.
        /// </summary>
        /// <value>The clear visible.</value>
        public bool IsClearVisible
        {
            get { return isClearVisible; }
            set
            {
                isClearVisible = value;
                RaisePropertyChanged(() => IsClearVisible);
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
        internal List<IDeviceFilter> Filters
        {
            get
            {
                // The getter creates the list on first use, so callers never get null from it. The
                // setter raises its change by string name instead of by expression.
                if (filters == null)
                {
                    filters = new List<IDeviceFilter>();
                }
                return filters;
            }
            set
            {
                filters = value;
                OnPropertyChanged("Filters");
            }
        }
        public string FilterText
        {
            get { return filterText; }
            set
            {
                // Keeps one SearchFilter in Filters in step with the text, then filters the
                // visible zones.
                if (filterText != value)
                {
                    filterText = value;
                    RaisePropertyChanged(() => FilterText);
                    // Non-empty text updates and checks the existing SearchFilter or adds a new
                    // one; empty text removes it.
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

                    // Filtering is debounced. Each non-empty change starts a task that captures
                    // the text when it begins, waits 1000 ms, and filters only if the text is
                    // unchanged. For example, typing "a" then "ab" within a second: the first task
                    // sees "ab" differ from "a" and does nothing, and the second task filters.
                    if (!string.IsNullOrEmpty(filterText))
                    {
                        Task.Run(async () =>
                        {
                            var _filterText = filterText;
                            await Task.Delay(1000);
                            if (_filterText == filterText)
                            {
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {
                                    ApplyFilter();
                                });
                            }
                        });
                    }
                    else
                    {
                        // Empty text restores the full set at once, with no delay.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            ListOfZones = AllZones;
                        });
                    }

                }
            }
        }
        private void ApplyFilter()
        {
            // Matches ZoneFullName against the text as a lower-cased substring, over AllZones
            // rather than the current view. For example, "ab" matches "Zone AB1". The result is a
            // new collection, so the ListOfZones setter hooks its events.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // A null ListOfZones makes this a no-op.
                if (ListOfZones != null)
                {
                    if (string.IsNullOrEmpty(filterText))
                        ListOfZones = AllZones;

                    else
                    {
                        var filteredList = AllZones.Where(x => x.ZoneFullName.ToLower().Contains(filterText.ToLower()));

                        ListOfZones = filteredList.ToObservableCollection();
                    }
                }
            });
        }
        /// <summary>
        /// Gets or sets the on bar visibility.
        /// </summary>
        /// <value>The on bar visibility.</value>
        public bool OnBarVisibility
        {
            // This flag defaults to true while the other four bar flags default to false.
            // ClearCommandAsync only resets zones whose mode has its bar flag true, so with the
            // defaults only On zones are cleared.
            get { return onBarVisibility; }
            set
            {
                onBarVisibility = value;
                RaisePropertyChanged(() => OnBarVisibility);
            }
            
        }
        public bool PulseBarVisibility
        {
            get { return pulseBarVisibility; }
            set
            {
                pulseBarVisibility = value;
                RaisePropertyChanged(() => PulseBarVisibility);
            }
        }
        public bool DelayBarVisibility
        {
            get { return delayBarVisibility; }
            set
            {
                delayBarVisibility = value;
                RaisePropertyChanged(() => DelayBarVisibility);
            }
        }
        public bool CoincBarVisibility
        {
            get { return coincBarVisibility; }
            set
            {
                coincBarVisibility = value;
                RaisePropertyChanged(() => CoincBarVisibility);
            }
        }
        public bool Coincx3BarVisibility
        {
            get { return coincx3BarVisibility; }
            set
            {
                coincx3BarVisibility = value;
                RaisePropertyChanged(() => Coincx3BarVisibility);
            }
        }

        public bool IsAddDelayModeVisible
        {
            get { return isAddDelayModeVisible; }
            set
            {
                isAddDelayModeVisible = value;
                RaisePropertyChanged(() => IsAddDelayModeVisible);
            }
        }
        public string AddEditLabelHeader
        {
            get
            {
                // DelayTextInt of 0 or less selects the "add" wording for this header, the editor
                // button and the confirm button; any positive delay selects the "edit" or "save"
                // wording.
                if (DelayTextInt <= 0)
                {
                    return "Add Delay";
                }
                return "Edit Delay";
            }
        }
        public string EditAddDelayText 
        {
            get
            {
                if (DelayTextInt <= 0)
                {
                    return "ADD DELAY";
                }
                return "EDIT DELAY";
            }
        }
        public string SaveAddDelayCommand
        {
            get
            {
                if (DelayTextInt <= 0)
                {
                    return "ADD";
                }
                return "SAVE";
            }
        }
        public string ZoneListcount
        {
            get { return zoneListcount; }

            set
            {
                zoneListcount = value;
                RaisePropertyChanged(() => ZoneListcount);
            }
        }

        public bool IsDelayEditEnabled
        {
            get { return isDelayEditEnabled; }

            set
            {

                // Acts only on a real change. Turning it false empties both editor fields and sets
                // DelayTextInt to 0, so leaving Delay mode on every zone discards the delay.
                if (this.isDelayEditEnabled != value)
                {
                    this.isDelayEditEnabled = value;
                    if (!this.isDelayEditEnabled)
                    {
                        this.DelayMinTime = string.Empty;
                        this.DelaySecTime = string.Empty;
                        this.DelayTextInt = 0;
                    }
                    RaisePropertyChanged(() => IsDelayEditEnabled);
                }
            }
        }
        public string DelayTextStr
        {
            get
            {
                string delayTime = string.Empty;
                // Formats a delay given in seconds. For example, 45 gives "45 Sec", 120 gives "2
                // Mins" and 125 gives "2 M  : 5 S" (two spaces, from joining " M " and " : ").
                // Zero or less gives an empty string.
                if (delayTextInt > 0 && delayTextInt < 60)
                {
                    delayTime = delayTextInt.ToString() + " Sec";
                }
                else if (delayTextInt >= 60)
                {
                    if ((delayTextInt % 60).Equals(0))
                    { delayTime = (delayTextInt / 60).ToString() + " Mins"; }
                    else
                    { delayTime = (delayTextInt / 60).ToString() + " M " + " : " + (delayTextInt % 60).ToString() + " S"; }
                }
                return delayTime;
            }
        }
        

        public int DelayTextInt
        {
            get { return delayTextInt; }

            set
            {
                // On change, also refreshes the formatted delay and all three add/edit labels.
                if (this.delayTextInt != value)
                {
                    this.delayTextInt = value;
                    RaisePropertyChanged(() => DelayTextInt);
                    RaisePropertyChanged(() => DelayTextStr);
                    RaisePropertyChanged(() => EditAddDelayText);
                    RaisePropertyChanged(() => AddEditLabelHeader);
                    RaisePropertyChanged(() => SaveAddDelayCommand);
                }
            }
        }

        public string DelayMinTime
        {
            get
            {
                return delayMinTime;
            }
            set
            {
                int timeInMinInt;
                // Non-numeric or empty text becomes empty. Any value of 10 or more is clamped to
                // "10" and clears the seconds, since 10 minutes is the top limit. Smaller numbers
                // are kept as typed, so "05" stays "05".
                if (int.TryParse(value, out timeInMinInt))
                {
                    if (timeInMinInt >= 10)
                    {
                        delayMinTime = "10";
                        DelaySecTime = string.Empty;
                    }
                    else
                    { delayMinTime = value; }

                }
                else
                { delayMinTime = string.Empty; }
                RaisePropertyChanged(() => DelayMinTime);
            }
        }

        public string DelaySecTime
        {
            get
            {
                return delaySecTime;
            }
            set
            {
                int timeInsecInt;
                // Once minutes read 10, any numeric seconds become "00". Otherwise 59 or more is
                // clamped to "59", so minutes "3" with seconds "75" keeps "59". Non-numeric text,
                // including the empty string the minute setter passes in, becomes empty.
                if (int.TryParse(value, out timeInsecInt))
                {
                    int timeInMinInt;
                    if (int.TryParse(DelayMinTime, out timeInMinInt) && (timeInMinInt == 10))
                    {
                        delaySecTime = "00";
                        
                    }
                    else if (timeInsecInt >= 59)
                    {
                        delaySecTime = "59";
                    }
                    else
                    { delaySecTime = value; }
                }
                else
                { delaySecTime = string.Empty; }
                RaisePropertyChanged(() => DelaySecTime);
            }
        }

        #endregion

        #region [ICommand]
        public ICommand AddDelayTimeCommand => new Command(async () => await AddDelayTimeCommandAsync());

        public async Task AddDelayTimeCommandAsync()
        {
            // Empty fields count as 0, so an editor left blank stores a delay of 0 seconds.
            var strMin = string.IsNullOrWhiteSpace(DelayMinTime) ? "0" : DelayMinTime;
            var strSec = string.IsNullOrWhiteSpace(DelaySecTime) ? "0" : DelaySecTime;

            bool isValidMinutes = int.TryParse(strMin, out var minutes);
            bool isValidSeconds = int.TryParse(strSec, out var seconds);
            if (!isValidMinutes || !isValidSeconds)
            {
                await DialogService.ShowAlertAsync("Please enter valid delay time.", "Delay Time Warning", "OK");
                DelayMinTime = string.Empty;
                DelaySecTime = string.Empty;
                return;
            }
            
            // More than 10 minutes shows an alert and resets the fields to 10 minutes and no
            // seconds.
            if (minutes > 10 )
            {
                await DialogService.ShowAlertAsync("Maximum Delay time can be 10 mins.", "Delay Time Warning", "OK");
                DelayMinTime = "10";
                DelaySecTime =string.Empty;
                return;
            }
            // At exactly 10 minutes only zero seconds is accepted.
            if (minutes == 10)
            {
               if (seconds > 0)
                {
                    await DialogService.ShowAlertAsync("Maximum Delay time can be 10 mins.", "Delay Time Warning", "OK");
                    DelaySecTime = string.Empty;
                    return;
                }
            }
            // Closes the editor, then stores the total in seconds. For example, 2 minutes 30
            // seconds gives 150, shown as "2 M  : 30 S". The value is applied to zones only when
            // the mapping is saved.
            IsAddDelayModeVisible = false;
            DelayTextInt = (minutes * 60) + seconds;

        }
        public ICommand EmptyAreaTapGesture => new Command(EmptyAreaTapGestureAsync);

        private void EmptyAreaTapGestureAsync()
        {
            // "&&" binds tighter than "||", so the editor stays open when both fields are empty or
            // both are "00". Otherwise it closes without storing what was typed.
            if ((DelayMinTime == string.Empty) && (DelaySecTime == string.Empty) ||((DelayMinTime == "00") && (DelaySecTime == "00")))
                return;
            else
                IsAddDelayModeVisible = false;
        }


        public ICommand BackCommand
        {
            get
            {
                return new Command(async () => await BackCommandAsync());
            }
        }


        public async Task BackCommandAsync()
        {
            // Back closes an open delay editor first; only a second press leaves the screen, and
            // nothing is saved either way.
            if (IsAddDelayModeVisible)
            {
                IsAddDelayModeVisible = false;
            }
            else
            {
                await NavigationService.NavigateBackAsync();
            }
        }

        /// <summary>
        /// Gets the search command.
        /// </summary>
        /// <value>The search command.</value>
        public ICommand SearchCommand
        {
            get
            {
                return new Command(SearchCommandAsync);
            }
        }

        private void SearchCommandAsync()
        {
            // Swaps the header for the search box; CloseSearch reverses this.
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
        }

        /// <summary>
        /// Gets the close search command.
        /// </summary>
        /// <value>The close search command.</value>
        public ICommand CloseSearchCommand
        {
            get
            {
                return new Command(CloseSearch);
            }
        }
        public void CloseSearch()
        {
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            // Clearing FilterText through its setter removes the SearchFilter and restores
            // ListOfZones to AllZones.
            FilterText = string.Empty;
        }
        public ICommand EditCommand
        {
            get
            {
                return new Command(EditCommandAsync);
            }
        }
        private void EditCommandAsync()
        {
            // Splits the stored seconds into the editor fields, leaving a zero part empty. For
            // example, 150 gives "2" and "30", 45 gives "" and "45", and 600 gives "10" and "".
            // Minutes are set first because the minute setter's 10-or-more branch clears the
            // seconds.
            DelayMinTime = (DelayTextInt / 60) > 0 ? (DelayTextInt / 60) .ToString() : string.Empty;
            DelaySecTime = (DelayTextInt % 60) > 0 ? (DelayTextInt % 60).ToString() :string.Empty;
            IsAddDelayModeVisible = true;
        }

        public string AllOffText
        {
            get { return allOffText; }
            set
            {
                allOffText = value;
                RaisePropertyChanged(() => AllOffText);
            }
        }
        

        public string AllONText
        {
            get { return allONText; }
            set
            {
                allONText = value;
                RaisePropertyChanged(() => AllONText);
            }
        }

        public ICommand SelectAllProgTypeCommand => new Command<object>(SelectAllProgTypeCommandAsync);
        private void SelectAllProgTypeCommandAsync(object obj)
        {
            // Identifies the pressed button by its AutomationId. The button's own highlight
            // toggles from its current TextColor, and the other button is dimmed. Only zones in
            // ListOfZones are changed, so zones hidden by a search keep their modes.
            Button button = obj as Button;
            var buttonName = button.AutomationId;
            switch(buttonName)
            {
                case "btnallon":
                   if(button.TextColor == Color.White)
                    {
                        AllONText = "#9D9D9D";
                    }
                    else
                    {
                        AllONText = "White";
                    }
                    AllOffText = "#9D9D9D";
                    foreach (var zones in ListOfZones)
                    {
                        // All On also sets IsZoneSelected, so every visible zone is saved as On.
                        zones.IsZoneSelected = true;
                        zones.IsZoneONSelectedEnabled = true;
                        zones.IsZonePulseSelectedEnabled = false;
                        zones.IsZoneDelaySelectedEnabled = false;
                        zones.IsZoneCoincSelectedEnabled = false;
                        zones.IsZoneCoincx3SelectedEnabled = false;
                        zones.IsZoneOffSelectedEnabled = false;
                        zones.TextColor01 = "White";
                        zones.TextColor02 = "#9D9D9D";
                        zones.TextColor03 = "#9D9D9D";
                        zones.TextColor04 = "#9D9D9D";
                        zones.TextColor05 = "#9D9D9D";
                    }
                    break;
                case "btnalloff":
                    if (button.TextColor == Color.White)
                    {
                        AllOffText = "#9D9D9D";
                    }
                    else
                    {
                        AllOffText = "White";
                    }
                    AllONText = "#9D9D9D";
                    foreach (var zones in ListOfZones)
                    {
                        // All Off leaves IsZoneSelected as it is and sets only the Off flag. At
                        // save, a selected zone with no other mode flag is written as Off.
                        zones.IsZoneONSelectedEnabled = false;
                        zones.IsZonePulseSelectedEnabled = false;
                        zones.IsZoneDelaySelectedEnabled = false;
                        zones.IsZoneCoincSelectedEnabled = false;
                        zones.IsZoneCoincx3SelectedEnabled = false;
                        zones.IsZoneOffSelectedEnabled = true;
                        zones.TextColor01 = "#9D9D9D";
                        zones.TextColor02 = "#9D9D9D";
                        zones.TextColor03 = "#9D9D9D";
                        zones.TextColor04 = "#9D9D9D";
                        zones.TextColor05 = "#9D9D9D";
                    }
                    break;
                default:
                    break;
            }
        }

        public ICommand ClearCommand => new Command(ClearCommandAsync);

        /// <summary>
        /// For each selected zone, the first set mode flag is checked in the order Coincidence x3,
        /// On, Pulse, Delay, Coincidence. The zone is reset only when that mode's bar flag is true.
        /// Selected zones with no mode flag lose IsZoneSelectedEnabled, unselected zones gain it,
        /// and cleared zones are later saved as Off.
        /// </summary>
        private void ClearCommandAsync()
        {
            foreach (var items in ListOfZones)
            {
                if (items.IsZoneSelected)
                {
                    if (items.IsZoneCoincx3SelectedEnabled)
                    {
                        if (Coincx3BarVisibility)
                        {
                            items.IsZoneSelectedEnabled = true;
                            items.IsZoneSelected = false;
                            items.IsZoneCoincx3SelectedEnabled = false;
                        }
                    }
                    else if (items.IsZoneONSelectedEnabled)
                    {
                        if (OnBarVisibility)
                        {
                            items.IsZoneSelectedEnabled = true;
                            items.IsZoneSelected = false;
                            items.IsZoneONSelectedEnabled = false;
                        }
                    }
                    else if (items.IsZonePulseSelectedEnabled)
                    {
                        if (PulseBarVisibility)
                        {
                            items.IsZoneSelectedEnabled = true;
                            items.IsZoneSelected = false;
                            items.IsZonePulseSelectedEnabled = false;
                        }
                    }
                    else if (items.IsZoneDelaySelectedEnabled)
                    {
                        if (DelayBarVisibility)
                        {
                            items.IsZoneSelectedEnabled = true;
                            items.IsZoneSelected = false;
                            items.IsZoneDelaySelectedEnabled = false;
                        }
                    }
                    else if (items.IsZoneCoincSelectedEnabled)
                    {
                        if (CoincBarVisibility)
                        {
                            items.IsZoneSelectedEnabled = true;
                            items.IsZoneSelected = false;
                            items.IsZoneCoincSelectedEnabled = false;
                        }
                    }
                    else
                    {
                        items.IsZoneSelectedEnabled = false;
                    }
                }
                else
                {
                    items.IsZoneSelectedEnabled = true;
                }
            }
            ZoneListcount = "No zone selected";
        }

        public ICommand AssignProgZoneCommand => new Command(async () => await AssignProgZoneCommandAsync());

        /// <summary>
        /// Rebuilds the whole mapping for the selected output: the existing list is cleared, then
        /// every zone in AllZones gets exactly one entry. Unselected zones, and selected zones
        /// with no mode flag set, are written as Off. Mode flags are checked in the order On,
        /// Pulse, Delay, Coincidence, Coincidence x3, so the first true flag wins.
        /// </summary>
        private async Task AssignProgZoneCommandAsync()
        {
            // Clearing first is safe because every zone in AllZones, including those hidden by the
            // current search filter, is re-added. If SelectedModule is none of
            // the three known types, SelectedModuleProgZones is null and this line throws.
            SelectedModuleProgZones.Clear();
            // Walks AllZones, not ListOfZones, so the saved mapping covers the whole loop even
            // while a search is showing a subset.
            foreach (var items in AllZones)
            {
                if (items.IsZoneSelected)
                {
                    if (items.IsZoneONSelectedEnabled)
                    {
                        // Every entry carries the screen-wide DelayTextInt, so if a delay was
                        // entered an On zone is also saved with it. ZoneID and ProgZonesNumber
                        // come from the zone's model.
                        var onDevice = new ProgZoneMapModel
                        {
                            ProgOutPutType = SelectedModuleProgZoneOutputType,
                            ProgZonesType = ProgZoneType.ON,
                            ProgZoneDelay = DelayTextInt,
                            ModuleID = SelectedModuleID,
                            ZoneID = items.ZoneDetailsPlutoModel.Id,
                            ProgZonesNumber = items.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        SelectedModuleProgZones.Add(onDevice);
                    }
                    else if (items.IsZonePulseSelectedEnabled)
                    {
                        var pulseDevice = new ProgZoneMapModel
                        {
                            ProgOutPutType = SelectedModuleProgZoneOutputType,
                            ProgZonesType = ProgZoneType.PULSE,
                            ProgZoneDelay = DelayTextInt,
                            ModuleID = SelectedModuleID,
                            ZoneID = items.ZoneDetailsPlutoModel.Id,
                            ProgZonesNumber = items.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        SelectedModuleProgZones.Add(pulseDevice);
                    }
                    else if (items.IsZoneDelaySelectedEnabled)
                    {
                        var delayDevice = new ProgZoneMapModel
                        {
                            ProgOutPutType = SelectedModuleProgZoneOutputType,
                            ProgZonesType = ProgZoneType.DELAYED,
                            ProgZoneDelay = DelayTextInt,
                            ModuleID = SelectedModuleID,
                            ZoneID = items.ZoneDetailsPlutoModel.Id,
                            ProgZonesNumber = items.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        SelectedModuleProgZones.Add(delayDevice);
                    }
                    else if (items.IsZoneCoincSelectedEnabled)
                    {
                        var coincDevice = new ProgZoneMapModel
                        {
                            ProgOutPutType = SelectedModuleProgZoneOutputType,
                            ProgZonesType = ProgZoneType.COINCIDENCE,
                            ProgZoneDelay = DelayTextInt,
                            ModuleID = SelectedModuleID,
                            ZoneID = items.ZoneDetailsPlutoModel.Id,
                            ProgZonesNumber = items.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        SelectedModuleProgZones.Add(coincDevice);
                    }
                    else if (items.IsZoneCoincx3SelectedEnabled)
                    {
                        var coincx3Device = new ProgZoneMapModel
                        {
                            ProgOutPutType = SelectedModuleProgZoneOutputType,
                            ProgZonesType = ProgZoneType.COINCIDENCEX3,
                            ProgZoneDelay = DelayTextInt,
                            ModuleID = SelectedModuleID,
                            ZoneID = items.ZoneDetailsPlutoModel.Id,
                            ProgZonesNumber = items.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        SelectedModuleProgZones.Add(coincx3Device);
                    }
                    else
                    {
                        var offDevice = new ProgZoneMapModel
                        {
                            ProgOutPutType = SelectedModuleProgZoneOutputType,
                            ProgZonesType = ProgZoneType.OFF,
                            ProgZoneDelay = DelayTextInt,
                            ModuleID = SelectedModuleID,
                            ZoneID = items.ZoneDetailsPlutoModel.Id,
                            ProgZonesNumber = items.ZoneDetailsPlutoModel.ZoneNumber
                        };
                        SelectedModuleProgZones.Add(offDevice);
                    }
                }
                else
                {
                    var offDevice = new ProgZoneMapModel
                    {
                        ProgOutPutType = SelectedModuleProgZoneOutputType,
                        ProgZonesType = ProgZoneType.OFF,
                        ProgZoneDelay = DelayTextInt,
                        ModuleID = SelectedModuleID,
                        ZoneID = items.ZoneDetailsPlutoModel.Id,
                        ProgZonesNumber = (items as ZoneDetailsViewModel).ZoneDetailsPlutoModel.ZoneNumber
                    };
                    SelectedModuleProgZones.Add(offDevice);
                }
            }
            // The save runs off the UI thread on a copy of the list and is awaited, so the
            // messages below go out only after the save call returns.
            await Task.Run(() =>
            {
                //save prog zones
                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneMapModel>(typeof(ProgZoneDataAccess), "SaveAll", SelectedModuleProgZones.ToList());
            });
            // A module sends its DeviceDetailsViewModel as the message sender, while onboard
            // outputs and relays send a copied list of the new mappings. Each uses its own message
            // name, so listeners must subscribe with the matching sender type.
            switch (SelectedModuleProgZoneOutputType)
            {
                case OutputType.Module:
                    MessagingCenter.Send((SelectedModule as DeviceDetailsViewModel), "OutPutModuleEdited");
                    break;
                case OutputType.OnBoard:
                    MessagingCenter.Send<List<ProgZoneMapModel>>(SelectedModuleProgZones.ToList(), "OnBoardOutPutModuleEdited");
                    break;
                case OutputType.Relay:
                    MessagingCenter.Send<List<ProgZoneMapModel>>(SelectedModuleProgZones.ToList(), "RelayEdited");
                    break;
                default:
                    break;
            }
            // Navigation back happens only after persistence and notification have both finished.
            await NavigationService.NavigateBackAsync();
        }

        #endregion
    }
}
