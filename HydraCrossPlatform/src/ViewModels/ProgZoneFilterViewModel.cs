/*
 * Drives a filter screen for programmable-zone outputs by combining two checkbox lists: zone types
 * chosen by panel variant, and output module types read from the database on first use.
 * InitializeAsync builds the zone-type list and restores the checked states passed in from the
 * previous screen. Each toggle re-runs CheckAndEnableFilter, which compares the current selection
 * with that earlier set to enable Apply. Apply sends the checked filters from both lists through
 * MessagingCenter and navigates back. InitializeAsync has to run first, because the comparison
 * reads the filters it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class ProgZoneFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent with the "CheckFilter" message on apply; it starts as "Filter" and becomes "Clear"
        /// once the clear command has run, staying so for the rest of this instance.
        /// </summary>
        private string checkClearFilter = "Filter";
        /// <summary>
        /// Filters handed in by the previous screen; they restore checkbox states and serve as the
        /// baseline for deciding whether Apply is enabled.
        /// </summary>
        List<IDeviceFilter> _oldFilters;
        List<ProgZoneTypeFilter> byProgZoneTypeList = new List<ProgZoneTypeFilter>();
        /// <summary>
        /// Stays null until the ByOutputDeviceTypeFilterList getter first fills it.
        /// </summary>
        List<OutputDeviceFilter> byOutputDeviceTypeFilterList;
        private string numberOfDevices = "0 output modules";
        private PanelVariant panelTypeVariant = PanelVariant.None;
        
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            try
            {
                IsLoadingText = true;
                int numDevices = 0;
                // If parsing fails, numDevices stays 0, giving "0 output module"; for example "3"
                // gives "3 output modules".
                int.TryParse(navigationData1.ToString(), out numDevices);
                if (numDevices == 1 || numDevices == 0)
                {
                    NumberOfDevices = numDevices.ToString() + " output module";
                }
                else
                {
                    NumberOfDevices = numDevices.ToString() + " output modules";
                }
                // navigationData3 must hold a boxed PanelVariant for this cast to succeed.
                PanelTypeVariant = (PanelVariant)navigationData3;

                byProgZoneTypeList = new List<ProgZoneTypeFilter>();
                // Texts keep a trailing space, and restoring and comparing match FilterText
                // exactly. For example, HOT300SA gets ON, Delay, Off, Coincide and Coincidex3,
                // while HCP300S also gets Pulse, for six entries.
                byProgZoneTypeList.Add(new ProgZoneTypeFilter { FilterText = "ON ", IsFilterChecked = false });
                byProgZoneTypeList.Add(new ProgZoneTypeFilter { FilterText = "Delay ", IsFilterChecked = false });
                byProgZoneTypeList.Add(new ProgZoneTypeFilter { FilterText = "Off ", IsFilterChecked = false });
                if (PanelTypeVariant == PanelVariant.HCP300S || PanelTypeVariant == PanelVariant.MCP300S)
                {
                    byProgZoneTypeList.Add(new ProgZoneTypeFilter { FilterText = "Pulse ", IsFilterChecked = false });
                }
                if (PanelTypeVariant == PanelVariant.HOT300SA || PanelTypeVariant == PanelVariant.HOT300SB ||
                    PanelTypeVariant == PanelVariant.HCP300S || PanelTypeVariant == PanelVariant.MCP300S)
                {
                    byProgZoneTypeList.Add(new ProgZoneTypeFilter { FilterText = "Coincide ", IsFilterChecked = false });
                    byProgZoneTypeList.Add(new ProgZoneTypeFilter { FilterText = "Coincidex3 ", IsFilterChecked = false });
                }
                ByProgZoneTypeList = byProgZoneTypeList;

                _oldFilters = navigationData2 as List<IDeviceFilter>;
                if (_oldFilters != null)
                {
                    if (_oldFilters.Count > 0)
                    {
                        foreach (var filter in _oldFilters)
                        {
                            // Matches by text in the zone-type list first, then in the output
                            // list, which fills that list on first access. Only the first match
                            // takes the old checked state, and an old filter with no match is
                            // ignored.
                            IEnumerable<IDeviceFilter> oldByFilter = ByProgZoneTypeList.Where(filt => filt.FilterText == filter.FilterText);
                            if (oldByFilter == null || oldByFilter.ToList().Count <= 0)
                            {
                                oldByFilter = ByOutputDeviceTypeFilterList.Where(filt => filt.FilterText == filter.FilterText);
                            }
                            if (oldByFilter != null && oldByFilter.ToList().Count > 0)
                            {
                                oldByFilter.ToList()[0].IsFilterChecked = filter.IsFilterChecked;
                            }
                        }
                    }
                }
                IsLoadingText = false;
            }
            catch (Exception ex)
            {
                IsLoadingText = false;
                await Task.Delay(1);
                DependencyService.Get<ILogger>().Error("ProgZoneFilterViewModel", "InitializeAsync exception: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each read of these command properties creates a new Command instance.
        /// </summary>
        public ICommand ByConfigStatusItemSelectedCommand
        {
            get { return new Command(ByConfigStatusItemSelectedCommandHandler); }
        }

        private void ByConfigStatusItemSelectedCommandHandler(object filter)
        {
            // A parameter of any other type toggles nothing, but Apply is still re-evaluated.
            if (filter is ProgZoneTypeFilter ByFilter)
            {
                ByFilter.IsFilterChecked = !ByFilter.IsFilterChecked;
            }
            CheckAndEnableFilter();
        }

        public ICommand ByOutputDeviceItemSelectedCommand
        {
            get { return new Command(ByOutputDeviceItemSelectedCommandHandler); }
        }

        private void ByOutputDeviceItemSelectedCommandHandler(object filter)
        {
            if (filter is OutputDeviceFilter OutputFilter)
            {
                OutputFilter.IsFilterChecked = !OutputFilter.IsFilterChecked;
            }
            CheckAndEnableFilter();
        }

        public ICommand BackCommand
        {
            get { return new Command(async () => await CloseCommandHandler()); }
        }

        public ICommand ApplyFilterCommand
        {
            // Apply can run only while CanApplyFilter is true.
            get { return new RelayCommand(async () => await ApplyFilterCommandHandler(), () => CanApplyFilter, this); }
        }

        private async Task ApplyFilterCommandHandler()
        {
            IsLoadingText = true;
            List<IDeviceFilter> filtersList = new List<IDeviceFilter>();
            // Collects checked zone types first, then checked output types; when nothing is
            // checked, an empty list is still sent.
            var byTypeFilters = ByProgZoneTypeList.Where(filter => filter.IsFilterChecked);
            if (byTypeFilters != null && byTypeFilters.ToList().Count > 0)
            {
                filtersList.AddRange(byTypeFilters.ToList());
            }
            var byOutputTypeFilters = ByOutputDeviceTypeFilterList.Where(filter => filter.IsFilterChecked);
            if (byOutputTypeFilters != null && byOutputTypeFilters.ToList().Count > 0)
            {
                filtersList.AddRange(byOutputTypeFilters.ToList());
            }
            // Listeners subscribed to "ProgZoneApplyFilters" receive only checked filters, so the
            // next visit's _oldFilters holds just those.
            MessagingCenter.Send<List<IDeviceFilter>>(filtersList, "ProgZoneApplyFilters");
            MessagingCenter.Send<string>(checkClearFilter, "CheckFilter");
            await NavigationService.NavigateBackAsync();
        }

        public ICommand ClearFilterCommand
        {
            get { return new Command(ClearFilterCommandHandler); }
        }
        /// <summary>
        /// Unchecks every filter in both lists without sending anything. Apply becomes enabled when
        /// filters were previously applied, since they now differ from the baseline.
        /// </summary>
        private void ClearFilterCommandHandler(object obj)
        {
            foreach (var deviceFilter in ByProgZoneTypeList)
            {
                deviceFilter.IsFilterChecked = false;
            }
            foreach (var outputDeviceFilter in ByOutputDeviceTypeFilterList)
            {
                outputDeviceFilter.IsFilterChecked = false;
            }
            CheckAndEnableFilter();
            // Set after the re-check, and only read when Apply sends the "CheckFilter" message.
            checkClearFilter = "Clear";
        }

        private async Task CloseCommandHandler()
        {
            await NavigationService.NavigateBackAsync();
        }
        
        private bool canApplyFilter = false;

        /// <summary>
        /// Enables Apply when a checked filter is absent from _oldFilters, or when a filter in
        /// _oldFilters has a different checked state. For example, with old = [Relay checked],
        /// checking Sounder or unchecking Relay enables Apply, and restoring Relay alone disables
        /// it.
        /// </summary>
        private void CheckAndEnableFilter()
        {
            foreach (var filter in ByProgZoneTypeList.AsEnumerable<IDeviceFilter>().Concat<IDeviceFilter>(ByOutputDeviceTypeFilterList.AsEnumerable<IDeviceFilter>()))
            {
                // An unchecked filter that is missing from _oldFilters never counts as a change.
                if (filter.IsFilterChecked && !_oldFilters.Any(filt => filt.FilterText == filter.FilterText))
                {
                    CanApplyFilter = true;
                    return;
                }
                if (_oldFilters.Any(filt => filt.FilterText == filter.FilterText && filt.IsFilterChecked != filter.IsFilterChecked))
                {
                    CanApplyFilter = true;
                    return;
                }
            }
            // Reached only when no filter in either list differs from the baseline.
            CanApplyFilter = false;
        }

        public List<ProgZoneTypeFilter> ByProgZoneTypeList
        {
            get { return this.byProgZoneTypeList; }
            set { this.byProgZoneTypeList = value; this.RaisePropertyChanged(() => this.ByProgZoneTypeList); }
        }

        public List<OutputDeviceFilter> ByOutputDeviceTypeFilterList
        {
            get
            {
                // The first read may come from InitializeAsync, a command handler or a binding,
                // and each of them sees the filled list.
                if (byOutputDeviceTypeFilterList == null)
                {
                    byOutputDeviceTypeFilterList = new List<OutputDeviceFilter>();
                    FillOutputDeviceFilter();
                }
                return this.byOutputDeviceTypeFilterList;
            }
            set
            {
                this.byOutputDeviceTypeFilterList = value;
                this.RaisePropertyChanged(() => this.ByOutputDeviceTypeFilterList);
            }
        }

        private void FillOutputDeviceFilter()
        {
            // Keeps only the Sounder, Relay and Control Module entries, in the order the database
            // returns them, each starting unchecked.
            var moduleTypes = DatabaseUtility.GetPlutoDeviceModuleTypes();
            foreach (var moduleType in moduleTypes)
            {
                if (moduleType != "Choose Module Type")
                {
                    if (moduleType == "Sounder" || moduleType == "Relay" || moduleType == "Control Module")
                    {
                        byOutputDeviceTypeFilterList.Add(new OutputDeviceFilter { FilterText = moduleType, IsFilterChecked = false });
                    }
                }
            }
        }

        public PanelVariant PanelTypeVariant
        {
            get
            {
                return panelTypeVariant;
            }

            set
            {
                panelTypeVariant = value;
                base.OnPropertyChanged("PanelTypeVariant");
            }
        }

        public string NumberOfDevices
        {
            get { return numberOfDevices; }
            set { numberOfDevices = value; this.RaisePropertyChanged(() => NumberOfDevices); }
        }

        /// <summary>
        /// Backs the Apply command's can-execute and is recalculated only by CheckAndEnableFilter.
        /// </summary>
        public bool CanApplyFilter
        {
            get { return canApplyFilter; }
            set { canApplyFilter = value; this.RaisePropertyChanged(() => CanApplyFilter); }
        }
    }
}
