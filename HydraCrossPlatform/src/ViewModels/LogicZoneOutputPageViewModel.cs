/*
 * Backs the page where the user picks the outputs a logic zone drives, across four kinds: loop
 * output devices, onboard outputs, fan controls and relays. InitializeAsync takes a clone of the
 * logic zone and the panel, then loads each list on a background thread from DataPersistence and
 * marks the items already chosen. SetOutputAvailability then checks devices and fan controls
 * against each other and runs again after every toggle. The filtered properties apply the loop
 * selection and the search text for the bindings. Save writes the checked items back to the clone,
 * publishes it through MessagingCenter and navigates back.
 */
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class LogicZoneOutputPageViewModel : ViewModelBase
    {
        private PanelSiteViewModel panelDetails;
        private LogicZoneViewModel logicZone;
        /// <summary>
        /// Loop models of the current panel, sorted by LoopNumber, rebuilt whenever PanelDetails is
        /// set; SelectedLoopIndex is a position in this list, not a loop number.
        /// </summary>
        private List<LoopModel> loops = new List<LoopModel>();
        /// <summary>
        /// Zero-based index into loops; with loops numbered 1 and 2, index 1 selects loop 2. An
        /// index past the end shows devices from every loop.
        /// </summary>
        private int selectedLoopIndex;
        private List<LogicZoneOutputDeviceViewModel> devices;
        private int selectedTabIndex;
        private bool isSearchLayoutVisible;
        private string filterText;
        private bool isHeaderLayoutVisible = true;
        private List<LogicZoneOutputOnboardModuleListViewModel> onboardModules;
        private List<LogicZoneOutputFanControlViewModel> fanCotrols;
        private List<LogicZoneOutputRelayViewModel> relays;

        public LogicZoneOutputPageViewModel() { }

        /// <summary>
        /// The loaders read LogicZone, PanelDetails and loops, so navigationData1 must be a
        /// LogicZoneViewModel and navigationData2 a PanelSiteViewModel, and both are assigned
        /// before any loading starts.
        /// </summary>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            if (navigationData1 is LogicZoneViewModel logicZone)
            {
                // The result of Clone() is the object Save later changes and sends back through
                // MessagingCenter.
                LogicZone = logicZone.Clone() as LogicZoneViewModel; 
            }
          
            if (navigationData2 is PanelSiteViewModel panelDetails)
            {
                PanelDetails = panelDetails;
            }

            // The four lists load one after another. SetOutputAvailability must run only after all
            // of them, because it compares Devices with FanControls.
            Devices = await GetOutputDevices();
            OnboardModules = await GetOutputOnboardModules();
            FanControls = await GetOutputFanControls();
            Relays = await GetRelays();
            SetOutputAvailability();
            await base.InitializeAsync(navigationData1, navigationData2, navigationData3);
        }

        public PanelSiteViewModel PanelDetails
        {
            get { return panelDetails; }
            // The value must be non-null, since the setter reads ListofLoops from it at once to
            // rebuild loops.
            set 
            { 
                panelDetails = value;
                loops = PanelDetails.ListofLoops.Select(l => l.LoopPlutoModel).OrderBy(l => l.LoopNumber).ToList();
                RaisePropertyChanged(() => PanelDetails);
                // The loop visibility flags depend on NumberOfLoops, so they are raised together
                // with the panel.
                RaisePropertyChanged(() => IsLoop1Visible);
                RaisePropertyChanged(() => IsLoop2Visible);
            }
        }

        public LogicZoneViewModel LogicZone
        {
            get { return logicZone; }
            set 
            { 
                logicZone = value;
                RaisePropertyChanged(() => LogicZone);
            }
        }

        public  int SelectedLoopIndex
        {
            get { return selectedLoopIndex; }
            set
            {
                selectedLoopIndex = value;
                RaisePropertyChanged(() => SelectedLoopIndex);
                // FilteredDevices depends on the selected loop, so the view is told to read it
                // again.
                RaisePropertyChanged(() => FilteredDevices);
            }
        }

        public List<LogicZoneOutputDeviceViewModel> Devices
        {
            get 
            { 
                if(devices == null)
                {
                    devices = new List<LogicZoneOutputDeviceViewModel>();
                }
                return devices; 
            }
            set 
            { 
                devices = value;
                RaisePropertyChanged(() => Devices);
                RaisePropertyChanged(() => FilteredDevices);
            }
        }

        /// <summary>
        /// Filters in two stages. First it keeps devices whose LoopId matches the selected loop,
        /// when the index is in range. Then it keeps those whose Title or Description contains the
        /// trimmed text, using case-sensitive string.Contains. For example, selected index 0 with
        /// loops[0].Id = 7 and text " SW " keeps loop-7 devices whose Title or Description contains
        /// "SW".
        /// </summary>
        public List<LogicZoneOutputDeviceViewModel> FilteredDevices
        {
            get
            {
                var devices = Devices;
                // When loops is empty or the index is out of range, the loop filter is skipped and
                // all devices pass to the text filter.
                if (selectedLoopIndex < loops.Count)
                {
                    var loopId = loops[selectedLoopIndex].Id;
                    devices = Devices.Where(d => d.LoopId == loopId).ToList();
                }

                if (string.IsNullOrWhiteSpace(FilterText))
                {
                    return devices;
                }
                else
                {
                    var filter = FilterText.Trim();
                    return devices.Where(z => z.Title.Contains(filter) || z.Description.Contains(filter)).ToList();
                }
            }
        }

        public float TabFontSize
        {
            get
            {
                // Width is the main display's width in pixels. 768 and above gives 16, smaller
                // gives 13. No change notification is raised, so the value is read when it is
                // bound.
                if (DeviceDisplay.MainDisplayInfo.Width >= 768)
                    return 16;
                else
                    return 13;
            }
        }

        /// <summary>
        /// Tab 0 shows devices, 1 onboard outputs, 2 fan controls and 3 relays. Any other value
        /// hides all four lists.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set 
            { 
                selectedTabIndex = value;
                RaisePropertyChanged(() => SelectedTabIndex);
                RaisePropertyChanged(() => IsDeviceListVisible);
                RaisePropertyChanged(() => IsOnboardModulesListVisible);
                RaisePropertyChanged(() => IsFanControlsListVisible);
                RaisePropertyChanged(() => IsRelaysListVisible);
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

        public string FilterText
        {
            get { return filterText; }
            set
            {
                // The equality guard skips change notifications when the same text is set again.
                if (filterText != value)
                {
                    filterText = value;
                    RaisePropertyChanged(() => FilterText);
                    // One search text drives all four filtered lists, so each is raised when it
                    // changes.
                    RaisePropertyChanged(() => FilteredDevices);
                    RaisePropertyChanged(() => FilteredOnboardModules);
                    RaisePropertyChanged(() => FilteredFanControls);
                    RaisePropertyChanged(() => FilteredRelays);
                }
            }
        }

        public bool IsDeviceListVisible { get { return SelectedTabIndex == 0; } }

        public bool IsOnboardModulesListVisible { get { return SelectedTabIndex == 1; } }

        public bool IsFanControlsListVisible { get { return SelectedTabIndex == 2; } }

        public bool IsRelaysListVisible { get { return SelectedTabIndex == 3; } }

        /// <summary>
        /// With no panel the lifted comparison against null is false, so both loop tabs are hidden.
        /// </summary>
        public bool IsLoop1Visible { get { return PanelDetails?.NumberOfLoops > 0 ? true : false; } }

        public bool IsLoop2Visible { get { return PanelDetails?.NumberOfLoops > 1 ? true : false; } }

        public List<LogicZoneOutputOnboardModuleListViewModel> OnboardModules
        {
            get 
            {
                if (onboardModules == null)
                {
                    onboardModules = new List<LogicZoneOutputOnboardModuleListViewModel>();
                }

                return onboardModules; 
            }
            set 
            { 
                onboardModules = value;
                RaisePropertyChanged(() => OnboardModules);
                RaisePropertyChanged(() =>FilteredOnboardModules);
            }
        }

        public List<LogicZoneOutputOnboardModuleListViewModel> FilteredOnboardModules
        {
            get
            {
                // Onboard outputs, fan controls and relays are not split by loop and match the
                // text against Title only, case-sensitive.
                if (!string.IsNullOrWhiteSpace(FilterText))
                {
                    var filter = FilterText.Trim();
                    return OnboardModules.Where(z => z.Title.Contains(filter)).ToList();
                }
                return OnboardModules;
            }
        }

        public List<LogicZoneOutputFanControlViewModel> FanControls
        {
            get 
            {
                if(fanCotrols == null)
                {
                    fanCotrols = new List<LogicZoneOutputFanControlViewModel>();
                }
                return fanCotrols; 
            }
            set 
            { 
                fanCotrols = value;
                RaisePropertyChanged(() => FanControls);
                RaisePropertyChanged(() => FilteredFanControls);
            }
        }

        public List<LogicZoneOutputFanControlViewModel> FilteredFanControls
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FilterText))
                {
                    var filter = FilterText.Trim();
                    return FanControls.Where(z => z.Title.Contains(filter)).ToList();
                }
                return FanControls;
            }
        }

        public List<LogicZoneOutputRelayViewModel> Relays
        {
            get 
            {
                if(relays == null)
                {
                    relays = new List<LogicZoneOutputRelayViewModel>();
                }

                return relays; 
            }
            set 
            { 
                relays = value;
                RaisePropertyChanged(() => Relays);
                RaisePropertyChanged(() => FilteredRelays);
            }
        }

        public List<LogicZoneOutputRelayViewModel> FilteredRelays
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FilterText))
                {
                    var filter = FilterText.Trim();
                    return Relays.Where(z => z.Title.Contains(filter)).ToList();
                }
                return Relays;
            }
        }

        #region Public Command

        /// <summary>
        /// Each read of a command property creates a new Command instance.
        /// </summary>
        public ICommand BackCommand => new Command(async () => await BackAsync());

        private async Task BackAsync()
        {
            await NavigationService.NavigateBackAsync();
        }

        public ICommand SaveCommand => new Command(async () => await SaveAsync());

        /// <summary>
        /// Reads the full lists, not the filtered ones. A checked item hidden by the current search
        /// or loop filter is still saved.
        /// </summary>
        private async Task SaveAsync()
        {
            LogicZone.OutputDevices = Devices.Where(z => z.IsChecked).ToList();
            LogicZone.OutputOnboardModules = OnboardModules.Where(z => z.IsChecked).ToList();
            LogicZone.OutputFanControls = FanControls.Where(z => z.IsChecked).ToList();
            LogicZone.OutputRelays = Relays.Where(z => z.IsChecked).ToList();
            // Subscribers must listen for this sender type and the "LogicZoneEdited" key to
            // receive the edited logic zone.
            MessagingCenter.Send(this, "LogicZoneEdited", LogicZone);
            await NavigationService.NavigateBackAsync();
        }

        public ICommand OutputSelectedCommand => new Command<LogicZoneOutputViewModel>(OnOutputSelected);

        /// <summary>
        /// Taps on unavailable items are ignored. A toggle reruns the availability check, because
        /// checking a device can block a fan control that shares its address, and the reverse.
        /// </summary>
        private void OnOutputSelected(LogicZoneOutputViewModel obj)
        {
            if(obj.Available)
            {
                obj.IsChecked = !obj.IsChecked;
                SetOutputAvailability();
            }
        }

        public ICommand ShowSearchCommand => new Command(ShowSearch);

        private void ShowSearch()
        {
            IsHeaderLayoutVisible = false;
            IsSearchLayoutVisible = true;
        }

        public ICommand HideSearchCommand => new Command(HideSearch);

        /// <summary>
        /// Clearing FilterText raises every filtered list, so the full lists show again when the
        /// search bar closes.
        /// </summary>
        public void HideSearch()
        {
            FilterText = string.Empty;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Builds the loop device list on a worker thread. For each loop in order it fetches the
        /// loop's modules and keeps only those in the Output_Modules category. It skips any module
        /// whose loop and address match the ON or OFF point of any fan control record on the panel.
        /// Fan control records of every FanFunction count here, not only those shown on the fan
        /// tab.
        /// </summary>
        private async Task<List<LogicZoneOutputDeviceViewModel>> GetOutputDevices()
        {
            var devicesViewModel = new List<LogicZoneOutputDeviceViewModel>();
            await Task.Run(() =>
            {
                var outputIds = LogicZone.OutputDevices.Select(z => z.Id).ToList();
                var logicZoneOutputModels = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetOutputsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<LogicZoneOutputModel>; ;
                var fanControls = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<FanControlModel>;
                foreach (var loop in loops) 
                {
                    var modules = DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", new object[] {loop.Id}) as List<ModulesModel>;
                    foreach (var model in modules) 
                    {
                        if (model != null && model.ModulesCategory == ModuleCategory.Output_Modules)
                        {
                            // Addresses are compared as text: a FanONAddress of 12 matches a
                            // DeviceAddress of "12" but not "012".
                            if (!fanControls.Any(f => (f.FanONLoopId == model.LoopId && f.FanONAddress.ToString().Equals(model.DeviceAddress)) ||
                                                      (f.FanOFFLoopId == model.LoopId && f.FanOFFAddress.ToString().Equals(model.DeviceAddress))))
                            {
                                var deviceVM = new LogicZoneOutputDeviceViewModel(model);
                                // Only the first LoopDevice output record pointing at this module
                                // is used to find which logic zone owns it.
                                var output = logicZoneOutputModels.FirstOrDefault(o => o.OutputType == OutputCategoryType.LoopDevice && o.SelectedOutput == model.Id);
                                if (output != null)
                                {
                                    var logicZone = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), BaseDataAccess.GET, new object[] { output.LogicZoneId }) as LogicZoneModel;
                                    if (logicZone != null)
                                    {
                                        deviceVM.LogicZoneNumber = logicZone.LogicZoneNumber;
                                        // Available starts true when the owning zone is this one
                                        // or has no number. SetOutputAvailability later recomputes
                                        // it for every device.
                                        deviceVM.Available = LogicZone.Number == deviceVM.LogicZoneNumber || deviceVM.LogicZoneNumber == null ? true : false;
                                    }
                                }
                                // Checked state comes from the ids the logic zone already holds as
                                // outputs, so earlier choices show up ticked.
                                deviceVM.IsChecked = outputIds.Contains(deviceVM.Id);
                                devicesViewModel.Add(deviceVM);
                            }
                         }
                    }
                }
            });

            return devicesViewModel;
            
        }

        /// <summary>
        /// Onboard outputs get their availability and message only here, from the owning logic
        /// zone. SetOutputAvailability never changes them afterwards.
        /// </summary>
        private async Task<List<LogicZoneOutputOnboardModuleListViewModel>> GetOutputOnboardModules()
        {
            var muduleViewModels = new List<LogicZoneOutputOnboardModuleListViewModel>();
            await Task.Run(() =>
            {
                
                var modules = (List<OnboardOutputModel>)DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardOutputByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id });
                var outputIds = LogicZone.OutputOnboardModules.Select(z => z.Id).ToList();
                var logicZoneOutputModels = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetOutputsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<LogicZoneOutputModel>;

                foreach (var model in modules)
                {
                    // Keeps every onboard output except a programmable relay marked supervisory.
                    if(model.OnboardOutputTypeId != OnBoardOutput.ProgRelay || !model.IsSupervisory)
                    {
                        var moduleVM = new LogicZoneOutputOnboardModuleListViewModel(model);
                        moduleVM.IsChecked = outputIds.Contains(moduleVM.Id);

                        var output = logicZoneOutputModels.FirstOrDefault(o => o.OutputType == OutputCategoryType.OnboardOutput && o.SelectedOutput == model.Id);
                        if (output != null)
                        {
                            var logicZone = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), BaseDataAccess.GET, new object[] { output.LogicZoneId }) as LogicZoneModel;
                            if (logicZone != null)
                            {
                                moduleVM.LogicZoneNumber = logicZone.LogicZoneNumber;
                                moduleVM.Available = moduleVM.LogicZoneNumber == LogicZone.Number || moduleVM.LogicZoneNumber == null ? true : false;
                                // An output held by another zone shows "Assigned to Logic Zone N",
                                // where N is that zone's number.
                                moduleVM.AvailabilityMessage = moduleVM.Available ? string.Empty : $"Assigned to Logic Zone {moduleVM.LogicZoneNumber}";
                            }
                        }
                        muduleViewModels.Add(moduleVM);
                    }
                }
            });

            return muduleViewModels;
        }

        /// <summary>
        /// Lists panel fan controls with FanFunction.FanControl. For each one it turns the start,
        /// stop, status and fault loop ids into loop numbers through loops, leaving a number unset
        /// when the loop is not on this panel. It records which zone owns the fan but leaves
        /// Available to SetOutputAvailability.
        /// </summary>
        private async Task<List<LogicZoneOutputFanControlViewModel>> GetOutputFanControls()
        {
            var fanControls = new List<LogicZoneOutputFanControlViewModel>();
            await Task.Run(() =>
            {
                var outputIds = LogicZone.OutputFanControls.Select(z => z.Id).ToList();
                var outputModels = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetOutputsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<LogicZoneOutputModel>;
                var fanControlModels = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<FanControlModel>;
                if (fanControlModels.Any())
                    fanControlModels = fanControlModels.Where(s => s.FanFunction == FanFunction.FanControl)
                                                       .ToList();
                
                foreach (var fc in fanControlModels)
                {
                    var fanControlVM = new LogicZoneOutputFanControlViewModel(fc);
                    var startLoop = loops.FirstOrDefault(l => l.Id == fc.FanONLoopId);
                    if(startLoop != null)
                    {
                        fanControlVM.StartLoopNumber = startLoop.LoopNumber;
                    }

                    var stopLoop = loops.FirstOrDefault(l => l.Id == fc.FanOFFLoopId);
                    if (stopLoop != null)
                    {
                        fanControlVM.StopLoopNumber = stopLoop.LoopNumber;
                    }

                    var fbLoop = loops.FirstOrDefault(l => l.Id == fc.FanFBLoopId);
                    if (fbLoop != null)
                    {
                        fanControlVM.StatusLoopNumber = fbLoop.LoopNumber;
                    }

                    var faultLoop = loops.FirstOrDefault(l => l.Id == fc.FanFaultLoopId);
                    if (faultLoop != null)
                    {
                        fanControlVM.FaultLoopNumber = faultLoop.LoopNumber;
                    }

                    // Only the first FanControl output record for this fan decides its owning
                    // zone.
                    var output = outputModels.FirstOrDefault(o => o.OutputType == OutputCategoryType.FanControl && o.SelectedOutput == fc.Id);
                    if (output != null)
                    {
                        var logicZone = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), BaseDataAccess.GET, new object[] { output.LogicZoneId }) as LogicZoneModel;
                        if (logicZone != null)
                        {
                            fanControlVM.LogicZoneNumber = logicZone.LogicZoneNumber;
                        }
                    }
                 
                    // IsChecked is set before the test below, because an already-selected fan must
                    // be kept even when its points are incomplete.
                    fanControlVM.IsChecked = outputIds.Contains(fanControlVM.Id);
                    // A fan control is listed only when its start, stop and status points all have
                    // a non-zero loop and address. Fault is not required. A fan already selected on
                    // this logic zone is always listed, so it is kept after save.
                    if(fanControlVM.StartAddress > 0 && fanControlVM.StartLoopId > 0 && fanControlVM.StopAddress > 0 && fanControlVM.StopLoopId > 0 
                                && fanControlVM.StatusAddress > 0 && fanControlVM.StatusLoopId > 0 || fanControlVM.IsChecked)
                        fanControls.Add(fanControlVM);
                }
            });

            return fanControls; 
        }

        /// <summary>
        /// Returns an empty list unless the panel, fetched again by id, reports a relay card
        /// fitted. A null panel counts as no card.
        /// </summary>
        private async Task<List<LogicZoneOutputRelayViewModel>> GetRelays()
        {
            var relayViewModels = new List<LogicZoneOutputRelayViewModel>();
            await Task.Run(() =>
            {
                var panel = DataPersistence.PersistenceInstance.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.GET, new object[] { PanelDetails.PanelPlutoModel.Id }) as PanelModel;
                var isRelayCardFitted = panel?.IsRelayCardFitted ?? false;
                if (isRelayCardFitted)
                {
                    var models = (List<RelayModel>)DataPersistence.PersistenceInstance.PerformOperation<RelayDataAccess>(typeof(RelayDataAccess), "GetRelaysByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id });
                    var outputIds = LogicZone.OutputRelays.Select(z => z.Id).ToList();
                    var logicZoneOutputModels = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetOutputsByPanelId", new object[] { PanelDetails.PanelPlutoModel.Id }) as List<LogicZoneOutputModel>;
                    foreach (var model in models) 
                    {
                        var relayVM = new LogicZoneOutputRelayViewModel(model);
                        relayVM.IsChecked = outputIds.Contains(relayVM.Id);
                        // Relay ownership is looked up among RelayIOCardOutput records, using the
                        // first match.
                        var output = logicZoneOutputModels.FirstOrDefault(o => o.OutputType == OutputCategoryType.RelayIOCardOutput && o.SelectedOutput == model.Id);
                        if (output != null)
                        {
                            var logicZone = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), BaseDataAccess.GET, new object[] { output.LogicZoneId }) as LogicZoneModel;
                            if (logicZone != null)
                            {
                                relayVM.LogicZoneNumber = logicZone.LogicZoneNumber;
                                relayVM.Available = relayVM.LogicZoneNumber == LogicZone.Number || relayVM.LogicZoneNumber == null ? true : false;
                                relayVM.AvailabilityMessage = relayVM.Available ? string.Empty : $"Assigned to Logic Zone {relayVM.LogicZoneNumber}";
                            }
                        }
                        relayViewModels.Add(relayVM);
                    }
                }
            });
           
            return relayViewModels;

        }

        /// <summary>
        /// Runs two passes, fan controls first and then devices. Each pass reads only the other
        /// list's LogicZoneNumber, IsChecked, loop and address values, never its Available flag, so
        /// the pass order does not change the result. Onboard outputs and relays are not touched.
        /// </summary>
        private void SetOutputAvailability()
        {
            FanControls.ForEach(fan_Control =>
            {
                //Fan assigned to other Logic zone
                if(fan_Control.LogicZoneNumber != null && fan_Control.LogicZoneNumber != LogicZone.Number)
                {
                    fan_Control.Available = false;
                    fan_Control.AvailabilityMessage = $"Assigned to Logic Zone {fan_Control.LogicZoneNumber}";
                }
                else
                {
                    // A start device blocks the fan when it is owned by another zone or is checked
                    // on this one. && binds tighter than ||, so IsChecked alone is enough. For
                    // example, a fan starting at loop id 3, address 5 is blocked by a checked
                    // device with LoopId 3 and Address "5".
                    var startDevice = Devices.FirstOrDefault(d => d.LoopId == fan_Control.StartLoopId && d.Address.Equals(fan_Control.StartAddress.ToString()) && (d.LogicZoneNumber != null && d.LogicZoneNumber != LogicZone.Number || d.IsChecked));
                    var stopDevice = Devices.FirstOrDefault(d => d.LoopId == fan_Control.StopLoopId && d.Address.Equals(fan_Control.StopAddress.ToString()) && (d.LogicZoneNumber != null && d.LogicZoneNumber != LogicZone.Number || d.IsChecked));
                    //Given fan is available
                    fan_Control.Available = startDevice == null && stopDevice == null;
                    // The start point is tested before the stop point, so when both clash only the
                    // start message is shown.
                    if (startDevice != null)
                    {
                        fan_Control.Available = false;
                        // A device checked here but not yet owned has a null LogicZoneNumber, so
                        // the message falls back to this zone's number.
                        fan_Control.AvailabilityMessage = $"Start point is assigned to LogicZone {startDevice.LogicZoneNumber ?? LogicZone.Number}";
                    }
                    else if (stopDevice != null)
                    {
                        fan_Control.Available = false;
                        fan_Control.AvailabilityMessage = $"Stop point is assigned to LogicZone {stopDevice.LogicZoneNumber ?? LogicZone.Number}";
                    }
                    else
                    {
                        fan_Control.Available = true;
                        fan_Control.AvailabilityMessage = string.Empty;
                    }
                }
            });

            Devices.ForEach(d =>
            {
                //Device assigned to other Logic zone
                if (d.LogicZoneNumber != null && d.LogicZoneNumber != LogicZone.Number)
                {
                    d.Available = false;
                    d.AvailabilityMessage = $"Assigned to Logic Zone {d.LogicZoneNumber}";
                }
                else
                {
                    // A device is blocked by a fan control that another zone owns or that is
                    // checked here, when the device sits on that fan's start or stop point. Status
                    // and fault points are not considered. Only the first such fan is named in the
                    // message.
                    var fanControl = FanControls.FirstOrDefault(fc => (fc.LogicZoneNumber != null && fc.LogicZoneNumber != LogicZone.Number || fc.IsChecked) &&
                                                    ((d.LoopId == fc.StartLoopId && d.Address.Equals(fc.StartAddress.ToString())) || 
                                                     (d.LoopId == fc.StopLoopId && d.Address.Equals(fc.StopAddress.ToString()))));
                    if (fanControl != null)
                    {
                        d.Available = false;
                        d.AvailabilityMessage = $"Assigned to Fan Control {fanControl.FanNumber}";
                    }
                    else
                    {
                        // Clears any earlier block, so unticking a fan frees its start and stop
                        // devices on the next pass.
                        d.Available = true;
                        d.AvailabilityMessage = string.Empty;
                    }
                }
            });
        }

        #endregion
    }
}
