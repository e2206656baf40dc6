using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using HydraCrossPlatform.ViewModels.UIModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    #region Logic Zone Input Page
    /// <summary>
    /// A class represents logic zone inputs page view model
    /// </summary>
    public class LogicZoneInputPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Upper bound on checked inputs across both lists together, so four zones leave no room
        /// for a logic zone. It is enforced when an item is tapped and again when any item's
        /// IsChecked turns true.
        /// </summary>
        const int MAX_INPUT_COUNT = 4;      // Defines maximum inputs available to a logic zone
        #region Class Members
        PanelSiteViewModel panelDetails;
        LogicZoneViewModel logicZone;
        List<LogicZoneInputZoneViewModel> zones;
        List<LogicZoneInputLogicZoneViewModel> logicZones;
        int selectedTabIndex;         // Defines the current page we are viewing, zone list or logic zone list.
        bool isSearchLayoutVisible;
        bool isHeaderLayoutVisible = true;
        string filterText;
        #endregion

        #region Constructor
        public LogicZoneInputPageViewModel() : base()
        { }
        #endregion

        #region Public Methods
        /// <summary>
        /// A method will be triggred to initialize this view model
        /// </summary>
        /// <param name="navigationData1"></param>
        /// <param name="navigationData2"></param>
        /// <param name="navigationData3"></param>
        /// <returns></returns>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            if (navigationData1 is LogicZoneViewModel logicZoneVM)
            {
                // The page works on a clone, so checking and unchecking items does not touch the
                // caller's logic zone. Changes reach it only when Save sends the clone back
                // through MessagingCenter.
                LogicZone = logicZoneVM.Clone() as LogicZoneViewModel;
            }

            // PanelDetails and LogicZone must both be set before the fetches below, because both
            // fetches read the panel id and the currently selected inputs. If either navigation
            // argument is missing or of another type, the fetches throw.
            if (navigationData2 is PanelSiteViewModel panelSite)
            {
                PanelDetails = panelSite;
            }

            // The zones load first and then the logic zones, one after the other. The lists are
            // replaced whole, so the setters raise change events for both the full and the
            // filtered lists.
            Zones = await GetInputZones();                                        // Fetch all the zones
            LogicZones = await GetInputLogicZones();                              // Fetch all the logic zones
            await base.InitializeAsync(navigationData1, navigationData2, navigationData3);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Property to hold Panel Details
        /// </summary>
        public PanelSiteViewModel PanelDetails
        {
            get => panelDetails;
            set
            {
                panelDetails = value;
                this.RaisePropertyChanged(() => PanelDetails);
            }
        }

        /// <summary>
        /// A propety of view model for logic zone what we have chosen
        /// </summary>
        public LogicZoneViewModel LogicZone
        {
            get => logicZone;
            set
            {
                logicZone = value;
                this.RaisePropertyChanged(() => LogicZone);
            }
        }

        /// <summary>
        /// A property for holding all the available zones
        /// </summary>
        public List<LogicZoneInputZoneViewModel> Zones
        {
            get
            {
                if (zones == null)
                {
                    zones = new List<LogicZoneInputZoneViewModel>();
                }
                return zones;
            }
            set
            {
                zones = value;
                this.RaisePropertyChanged(() => Zones);
                // FilteredZones is derived from Zones, so it is notified whenever the list is
                // replaced.
                this.RaisePropertyChanged(() => FilteredZones);
            }
        }

        /// <summary>
        /// A property for holding all the available logic zone
        /// </summary>
        public List<LogicZoneInputLogicZoneViewModel> LogicZones
        {
            get
            {
                if (logicZones == null)
                {
                    logicZones = new List<LogicZoneInputLogicZoneViewModel>();
                }
                return logicZones;
            }
            set
            {
                logicZones = value;
                this.RaisePropertyChanged(() => LogicZones);
                this.RaisePropertyChanged(() => FilteredLogicZones);
            }
        }

        /// <summary>
        /// A property for holding all the filtered zones
        /// </summary>
        public List<LogicZoneInputZoneViewModel> FilteredZones
        {
            get
            {
                // An empty or blank filter returns the full list itself, not a copy.
                if (string.IsNullOrWhiteSpace(FilterText))
                {
                    return Zones;
                }

                var filter = FilterText.Trim();

                // The match is case-sensitive and ordinal, with the trimmed filter tested against
                // the title and the description. A null Title or Description would throw here.
                return Zones.Where(z => z.Title.Contains(filter) || z.Description.Contains(filter)).ToList();
            }
        }

        /// <summary>
        /// A property for holding all the filtered logic zones
        /// </summary>
        public List<LogicZoneInputLogicZoneViewModel> FilteredLogicZones
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FilterText))
                {
                    return LogicZones;
                }

                var filter = FilterText.Trim();

                // This uses the same case-sensitive match on title or description as
                // FilteredZones.
                return LogicZones.Where(z => z.Title.Contains(filter) || z.Description.Contains(filter)).ToList();
            }
        }

        /// <summary>
        /// A property to track the page, which page nees to be displayed
        /// </summary>
        public int SelectedTabIndex
        {
            get => selectedTabIndex;
            set
            {
                selectedTabIndex = value;
                this.RaisePropertyChanged(() => SelectedTabIndex);

                // Both visibility flags derive from the tab index, so a tab change must notify
                // both of them.
                this.RaisePropertyChanged(() => IsZoneListVisible);
                this.RaisePropertyChanged(() => IsLogZoneListVisible);
            }
        }

        /// <summary>
        /// A property to track whether search layout is visible or not
        /// </summary>
        public bool IsSearchLayoutVisible
        {
            get => isSearchLayoutVisible;
            set
            {
                isSearchLayoutVisible = value;
                this.RaisePropertyChanged(() => IsSearchLayoutVisible);
            }
        }

        /// <summary>
        /// A property to track whether header layout is visible or not
        /// </summary>
        public bool IsHeaderLayoutVisible
        {
            get => isHeaderLayoutVisible;
            set
            {
                isHeaderLayoutVisible = value;
                this.RaisePropertyChanged(() => IsHeaderLayoutVisible);
            }
        }

        /// <summary>
        /// Gets or sets the filter text
        /// </summary>
        public string FilterText
        {
            get => filterText;
            set
            {
                if (filterText != value)
                {
                    filterText = value;

                    this.RaisePropertyChanged(() => FilterText);
                    // The filtered lists are computed on each read, so a change to the text must
                    // raise change events for both of them to refresh the view.
                    this.RaisePropertyChanged(() => FilteredZones);
                    this.RaisePropertyChanged(() => FilteredLogicZones);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether zone list page is visible or not
        /// </summary>
        public bool IsZoneListVisible
        {
            // Index 0 is the zone list and 1 is the logic-zone list. Any other index hides both
            // lists.
            get => SelectedTabIndex == 0;
        }

        /// <summary>
        /// Gets a value indicating whether logic zone list page is visible or not
        /// </summary>
        public bool IsLogZoneListVisible
        {
            get => SelectedTabIndex == 1;
        }

        /// <summary>
        /// Gets the count of zones which has been selected
        /// </summary>
        private int SelectedZonesCount
        {
            get => Zones.Where(z => z.IsChecked).Count();
        }

        /// <summary>
        /// Gets the count of logic zones which has been selected
        /// </summary>
        private int SelectedLogicZonesCount
        {
            get => LogicZones.Where(z => z.IsChecked).Count();
        }

        /// <summary>
        /// Gets the count of total inputs which has been selected
        /// </summary>
        private int SelectedOutputsCount
        {
            // This counts the checked inputs across both lists, using the full lists rather than
            // the filtered ones. Hidden checked items still count toward the limit.
            get => SelectedZonesCount + SelectedLogicZonesCount;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Back to logic zone edit page
        /// </summary>
        public ICommand BackCommand => new Command(async () => await BackAsync());

        /// <summary>
        /// Back page implementation to logic zone edit
        /// </summary>
        /// <returns></returns>
        private async Task BackAsync()
        {
            await NavigationService.NavigateBackAsync();
        }

        /// <summary>
        /// ICommand property for save 
        /// </summary>
        public ICommand SaveCommand => new Command(async () => await SaveAsync());

        /// <summary>
        /// Save method triggered to save the selected inputs.
        /// </summary>
        /// <returns>Task</returns>
        private async Task SaveAsync()
        {
            // Only checked items from the full lists are saved, whatever filter is active.
            LogicZone.InputZones = Zones.Where(z => z.IsChecked).ToList();                      // Save the selected zones
            LogicZone.InputLogicZones = LogicZones.Where(z => z.IsChecked).ToList();            // Save the selected Logic Zones
            // The edit page receives the cloned, updated logic zone through this message. It must
            // be sent before navigating back so that the previous page sees the update.
            MessagingCenter.Send(this, "LogicZoneEdited", LogicZone);                           // Update logic zone edit page
            await NavigationService.NavigateBackAsync();                                        // Navigate back to Logic Zones Configuration page
        }

        /// <summary>
        /// A command for input item select
        /// </summary>
        public ICommand InputItemSelectedCommand => new Command<LogicZoneInputOutputViewModel>(obj => OnInputItemSelected(obj));

        /// <summary>
        /// Method to perform input select
        /// </summary>
        /// <param name="obj">LogicZoneInputOutputViewModel</param>
        private void OnInputItemSelected(LogicZoneInputOutputViewModel obj)
        {
            if (obj.IsChecked)
            {
                // The item is known to be checked here, so this always unchecks it.
                obj.IsChecked = !obj.IsChecked;
            }
            else if (SelectedOutputsCount < MAX_INPUT_COUNT)
            {
                obj.IsChecked = true;
            }
            else
            {
                ShowMaxInputToast();
            }
        }

        /// <summary>
        /// A command for the expand button in the logic zone list item
        /// </summary>
        public ICommand LogZoneExpandCommand => new Command<LogicZoneInputLogicZoneViewModel>(OnExpandButtonTapped);

        /// <summary>
        /// Handle the click event of the expand button in the logic zone list item
        /// </summary>
        /// <param name="obj"></param>
        private void OnExpandButtonTapped(LogicZoneInputLogicZoneViewModel obj)
        {
            obj.IsExpanded = !obj.IsExpanded;
        }

        /// <summary>
        /// Show search command
        /// </summary>
        public ICommand ShowSearchCommand => new Command(ShowSearch);

        /// <summary>
        /// Show the filter box for filtering the zone and logic zone list
        /// </summary>
        private void ShowSearch()
        {
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
        }

        /// <summary>
        /// Hide search command
        /// </summary>
        public ICommand HideSearchCommand => new Command(HideSearch);

        /// <summary>
        /// Clear the filter text and hide the search layout
        /// </summary>
        public void HideSearch()
        {
            // Clearing the filter restores the full lists when the search box closes.
            FilterText = string.Empty;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
        }

        /// <summary>
        /// Asynchronous method to get the input zones
        /// </summary>
        /// <returns></returns>
        private async Task<List<LogicZoneInputZoneViewModel>> GetInputZones()
        {
            List<LogicZoneInputZoneViewModel> zonesViewModels = new List<LogicZoneInputZoneViewModel>();

            // The data access runs on a worker thread. The view models, and the handlers wired to
            // them, are created there as well.
            await Task.Run(() =>
            {
                var zones = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<BaseDataModel>;
                // Ids of the inputs already on the logic zone. Matching zones start out checked,
                // so the page opens with the current selection shown.
                var selected = LogicZone.InputZones.Select(z => z.Id).ToList();

                foreach (var item in zones)
                {
                    if (item is ZoneModel zoneModel)
                    {
                        var inputZone = new LogicZoneInputZoneViewModel(zoneModel);
                        // IsChecked is set before the change handler is attached, so pre-checking
                        // an item never triggers the limit check or the toast.
                        inputZone.IsChecked = selected.Contains(inputZone.Id);

                        inputZone.PropertyChanged += OnInputItemChanged;
                        zonesViewModels.Add(inputZone);
                    }
                }
            });

            return zonesViewModels;
        }

        /// <summary>
        /// Asynchronous method to get the input logic zones
        /// </summary>
        /// <returns></returns>
        private async Task<List<LogicZoneInputLogicZoneViewModel>> GetInputLogicZones()
        {
            List<LogicZoneInputLogicZoneViewModel> zonesViewModels = new List<LogicZoneInputLogicZoneViewModel>();

            await Task.Run(() =>
            {
                var logicZones = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<BaseDataModel>;
                var selected = LogicZone.InputLogicZones.Select(z => z.Id).ToList();

                foreach (var item in logicZones)
                {
                    if (item is LogicZoneModel logicZoneModel)
                    {
                        // The logic zone being edited is left out of its own candidate list, so it
                        // can never be chosen as its own input.
                        if (item.Id != LogicZone.Id)
                        {
                            var logicZone = new LogicZoneInputLogicZoneViewModel(logicZoneModel);

                            // Each candidate's own inputs and outputs are loaded one record at a
                            // time, so that they can be shown when the item is expanded. Any
                            // referenced record that no longer resolves, where the lookup gives
                            // null, is skipped.
                            foreach (var inputItem in logicZoneModel.Inputs)
                            {
                                switch (inputItem.InputType)
                                {
                                    case InputCategoryType.Zone:
                                        var zoneModel = (ZoneModel)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), BaseDataAccess.GET, new object[] { inputItem.SelectedInput });
                                        if (zoneModel != null)
                                        {
                                            logicZone.InputZones.Add(new LogicZoneInputZoneViewModel(zoneModel));
                                        }
                                        break;

                                    case InputCategoryType.LogicZone:
                                        var inputLogicZoneModel = (LogicZoneModel)DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), BaseDataAccess.GET, new object[] { inputItem.SelectedInput });
                                        if (inputLogicZoneModel != null)
                                        {
                                            logicZone.InputLogicZones.Add(new LogicZoneInputLogicZoneViewModel(inputLogicZoneModel));
                                        }
                                        break;
                                }
                            }

                            foreach (var outputItem in logicZoneModel.Outputs)
                            {
                                switch (outputItem.OutputType)
                                {
                                    case OutputCategoryType.LoopDevice:
                                        var addOutputModel = (ModulesModel)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.GET, new object[] { outputItem.SelectedOutput });
                                        if (addOutputModel != null)
                                        {
                                            // The output's loop record is attached to the module
                                            // before the view model is built from it.
                                            var addLoopModel = (LoopModel)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), BaseDataAccess.GET, new object[] { addOutputModel.LoopId });
                                            addOutputModel.LoopDetails = addLoopModel;
                                            logicZone.OutputDevices.Add(new LogicZoneOutputDeviceViewModel(addOutputModel));
                                        }
                                        break;

                                    case OutputCategoryType.OnboardOutput:
                                        var addModel = (OnboardOutputModel)DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetOutputModule", new object[] { outputItem.SelectedOutput });
                                        if (addModel != null)
                                        {
                                            logicZone.OutputOnboardModules.Add(new LogicZoneOutputOnboardModuleListViewModel(addModel));
                                        }
                                        break;
                                }
                            }

                            // IsChecked is set before the change handler is attached, for the same
                            // reason as with zones.
                            logicZone.IsChecked = selected.Contains(logicZone.Id);
                            logicZone.PropertyChanged += OnInputItemChanged;
                            zonesViewModels.Add(logicZone);
                        }
                    }
                }
            });

            return zonesViewModels;
        }

        /// <summary>
        /// A method to handle input/output select event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInputItemChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (sender)
            {
                case LogicZoneInputOutputViewModel logicZoneInputOutputViewModel:
                    if (logicZoneInputOutputViewModel.IsChecked)
                    {
                        // This handler runs after IsChecked has already changed, so the count
                        // includes this item. Over the limit means it pushed the total past four,
                        // and only that item is unchecked. Four checked items plus this one gives
                        // five, and this one reverts.
                        if ((SelectedOutputsCount) > MAX_INPUT_COUNT)
                        {
                            // Setting IsChecked to false raises PropertyChanged again and
                            // re-enters this handler. The IsChecked test above returns at once for
                            // an unchecked item, so it does not recurse.
                            logicZoneInputOutputViewModel.IsChecked = false;
                            ShowMaxInputToast();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Show toast messages when selected inouts count exceeds
        /// </summary>
        private void ShowMaxInputToast()
        {
            UserDialogs.Instance.Toast(new ToastConfig(string.Format("Maximum {0} inputs allowed", MAX_INPUT_COUNT)));
        }
        #endregion
    }
    #endregion
}
