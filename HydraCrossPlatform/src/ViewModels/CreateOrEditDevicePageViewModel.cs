/*
 * Drives a page that creates or edits one device on a panel loop. InitializeAsync loads master
 * device rows, zones, patterns and the sensor and module type lists, then sets SelectedLoop and
 * SelectedType. Their setters chain into AddDeviceTypeList, UpdateDeviceAddressList and
 * ShowOrHideDeviceParameters to narrow the free addresses and show the controls and alarm bounds
 * that fit the base type. Those setters read lists only InitializeAsync fills, so it must run
 * first. SaveDeviceCommandAsync checks the input, copies the fields onto SelectedDevice, stores
 * zone, pattern and device through DatabaseUtility, navigates back and announces DeviceAdded or
 * DeviceEdited. Panels with a Pluto model take separate setup, address and save paths.
 */
#region Using Directives

using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;


#endregion

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Inherits RaisePropertyChanged, IsBusy, DialogService and NavigationService from
    /// ViewModelBase. Most bindable properties raise a change notice from their setter, and the
    /// alarm setters also read IsBusy to decide whether a stored value overrides the one written.
    /// </summary>
    public class CreateOrEditDevicePageViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Backing field for SelectedDevice; its getter replaces null with a fresh empty device, so
        /// reads through the property never see null.
        /// </summary>
        private DeviceDetailsViewModel selectedDevice;
        private ObservableCollection<string> deviceTypeList;
        /// <summary>
        /// Addresses the picker offers. UpdateDeviceAddressList and the Pluto paths replace it with
        /// new collections rather than editing the existing one.
        /// </summary>
        private ObservableCollection<int> deviceAddressList;
        private string selectedType;
        private int selectedDeviceAddress;
        private string deviceLabel;
        private string assignedZone;
        private string assignedPattern;
        private string assignedLevel;
        private string assignedMode;
        /// <summary>
        /// The two arrow flags are always set as opposites, in UpArrowCommandAsync,
        /// DownArrowCommandAsync and InitializeAsync, so only one arrow shows at a time.
        /// </summary>
        private bool isUpArrowVisible;
        private ObservableCollection<string> deviceZoneList;
        private ObservableCollection<string> devicePatternsList;
        private ObservableCollection<string> deviceActionList;
        private ObservableCollection<string> deviceLevelList;
        private ObservableCollection<string> deviceModeList;
        private ObservableCollection<string> loopList;
        private bool autoScroll;
        private bool isPatternNoVisible = true;
        private bool isMonitorVisible;
        /// <summary>
        /// Slider bounds for the four alarm values. They start at 0 to 110, and
        /// ShowOrHideDeviceParameters replaces them with the master row's DXMinAV to DXMaxAV for
        /// detector base types.
        /// </summary>
        private int dAlarmMinimum;
        private int dAlarmMaximum = 110;
        private int dPreAlarmMinimum;
        private int dPreAlarmMaximum = 110;
        private int nPreAlarmMinimum;
        private int nPreAlarmMaximum = 110;
        private int nAlarmMinimum;
        private int nAlarmMaximum = 110;
        private bool isDownArrowVisible = true;
        private bool isInputDeviceGridVisible;
        private bool isOutputModuleGridVisible;
        private bool isInputModuleGridVisible;
        private string assignedAction;
        private bool isLatchingChecked;
        private bool isSounderChecked;
        private bool isSilenceChecked;
        private bool isEvacuationChecked;
        private string detectionMode;
        /// <summary>
        /// Day and night alarm values bound to the sliders; their setters keep each pre-alarm from
        /// passing its alarm.
        /// </summary>
        private int dPreAlarm;
        private int dAlarm;
        private bool isPulseChecked;
        private bool isMonitorChecked;
        private string headerText = string.Empty;
        /// <summary>
        /// Full address list captured on the first DeviceAddressList read (1 to 99 and 101 to 199).
        /// UpdateDeviceAddressList always filters from this list, so replacing the picker list must
        /// not touch it.
        /// </summary>
        private ObservableCollection<int> backUpDeviceAddressList;
        private PanelSiteViewModel panelDetails;
        /// <summary>
        /// Rows of the master device table, cast to MasterDeviceTypes wherever they are read; null
        /// until InitializeAsync loads them.
        /// </summary>
        private List<BaseDataModel> masterDeviceTableDetails;
        private List<BaseDataModel> zoneDetails;
        private string settingsText = string.Empty;
        private int nPreAlarm;
        private int nAlarm;
        private bool canExecSave;
        private string selectedLoop;
        private bool deviceAddressEnabled;
        private bool isActionEnabled = true;
        private bool isActionVisible = true;
        private bool isLatchingVisible = true;
        private bool isLatchingEnabled = true;
        private bool isDetectionModeVisible = true;
        private bool isDetectionModeEnabled = true;
        private bool isDaySettingsVisible = true;
        private bool isNightSettingsVisible = true;
        private bool isSounderEnabled = true;
        private bool isSounderVisible = true;
        private bool isSilenceEnabled = true;
        private bool isSilenceVisible = true;
        private bool isEvacuationEnabled = true;
        private bool isEvacuationVisible = true;
        private bool isPulseEnabled = true;
        private bool isPulseVisible = true;
        private bool isMonitorEnabled = true;
        private bool isLevelEnabled = true;
        private bool isLevelVisible = true;
        private bool isModeEnabled = true;
        private bool isModeVisible = true;

        /// <summary>
        /// Whether the selected loop may take more sensors or more modules. The SelectedLoop setter
        /// decides both, and AddDeviceTypeList reads them to choose which type groups to offer.
        /// </summary>
        private bool canConfigureInputDevices;
        private bool canConfigureOutputDevices;

        /// <summary>
        /// Type names split into the sensor group (addresses 1 to 100) and the module group (101
        /// and up). NotSameTypeAsPrevious, UpdateDeviceAddressList and the SelectedLoop setter test
        /// membership here; both are null until InitializeAsync loads them.
        /// </summary>
        private ObservableCollection<string> SensorTypes;
        private ObservableCollection<string> ModuleTypes;

        private string saveDeviceDetails = AppResources.savedevicedetails;

        /// <summary>
        /// The alarm slider minimum and maximum last applied. ShowOrHideDeviceParameters compares
        /// the old minimum with the new maximum to choose the order in which it writes the bounds.
        /// </summary>
        private int deviceMinSliderValue;
        private int deviceMaxSliderValue = 110;

        private string createSaveButtonText = AppResources.createproj;

        private List<BaseDataModel> patternDetails;

        /// <summary>
        /// Colour text bound to the address picker. SaveDeviceCommandAsync switches it when no
        /// address is chosen, and every write to SelectedDeviceAddress sets it back.
        /// </summary>
        private string selectedDeviceAddressTextColor = "#9D9D9D";
        #endregion

        #region Public Properties
        public string SaveDeviceDetails
        {
            get { return saveDeviceDetails; }
            set
            {
                saveDeviceDetails = value;
                RaisePropertyChanged((() => SaveDeviceDetails));
            }
        }

        /// <summary>
        /// Each read builds a new Command around BackCommandAsync; the other command properties
        /// below follow the same pattern.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return new Command(BackCommandAsync);
            }
        }

        public ICommand DownArrowCommand
        {
            get
            {
                return new Command(DownArrowCommandAsync);
            }
        }

        public ICommand UpArrowCommand
        {
            get
            {
                return new Command(UpArrowCommandAsync);
            }
        }

        /// <summary>
        /// The Command is built without a CanExecute delegate; readiness to save is published
        /// separately through CanExecSave.
        /// </summary>
        public ICommand SaveDeviceCommand
        {
            get
            {
                return new Command(SaveDeviceCommandAsync);
            }
        }

        /// <summary>
        /// Validates the page, then writes its fields into SelectedDevice and persists it. The
        /// address and type guard comes first, then the day and night alarm order checks for
        /// non-output devices, then the Pluto hand-off. Off the UI thread it resolves the loop,
        /// loads zones and finds or creates the pattern; after that the zone and device are stored
        /// and the page closes.
        /// </summary>
        private async void SaveDeviceCommandAsync()
        {
            // Same rule as EnableOrDisableSave: an address above zero and a chosen type are both
            // required. A new device keeps the default 0 until an address is picked, because the
            // address setter never stores -1.
            if (SelectedDeviceAddress <= 0 || SelectedType == null)
            {
                SelectedDeviceAddressTextColor = "#ff5252";
                await DialogService.ShowAlertAsync("Please select device Address to proceed ahead", "Select Device Address", "OK");
                return;
            }

            // Day values are checked before night values, and output modules skip both checks.
            // Equal pre-alarm and alarm values pass; only a pre-alarm above its alarm stops the
            // save.
            if (DPreAlarm > DAlarm && SelectedDevice.DeviceModel.DeviceCategory != DevCategory.OutputModules)
            {
                // The alert is queued on the main thread and not awaited, so the save returns at
                // once while the alert is still open; the inner return only ends the lambda.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DialogService.ShowAlertAsync("The Pre Alarm value of Day Settings should be less than the Alarm value. ", "Warning", "OK");
                    return;
                });
                return;
            }

            if (NPreAlarm > NAlarm && SelectedDevice.DeviceModel.DeviceCategory != DevCategory.OutputModules)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DialogService.ShowAlertAsync("The Pre Alarm value of Night Settings should be less than the Alarm value. ", "Warning", "OK");
                    return;
                });
                return;
            }
            // Pluto panels are saved by SavePlutoDeviceAsync, which sets and clears IsBusy itself;
            // nothing below runs for them.
            if (IsPlutoDevice)
            {
                await SavePlutoDeviceAsync();
                return;
            }
            // The alarm setters also read IsBusy: while it is true and the type equals the stored
            // type, they keep the stored values instead of the ones written.
            IsBusy = true;
            LoopDetailsModel loopSelected = null;
            List<BaseDataModel> listOfZones = null;
            List<BaseDataModel> listOfPatterns = null;
            int patternID = 0;
            // The loop lookup, zone load and pattern lookup run on a worker thread; the captured
            // locals carry the results back after the await.
            await Task.Run(() =>
            {
                // First throws when no loop has the SelectedLoop name.
                loopSelected = PanelDetails.ListofLoops.First((loop) => { return loop.LoopName == SelectedLoop; });


                listOfZones = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);


                listOfPatterns = DatabaseUtility.GetAllPatterns(PanelDetails.Id);

                // Takes the Id of the stored pattern whose 'Pattern N' text matches
                // AssignedPattern. Otherwise it saves a new pattern for the panel and uses the id
                // that PerformPatternSaveOperations returns. For 'Pattern 3', removing 'Pattern'
                // and trimming leaves 3.
                patternID = listOfPatterns != null && listOfPatterns.Count > 0 && listOfPatterns.Any((pattern) => ("Pattern " + ((PatternDetailsModel)pattern).PatternNumber) == AssignedPattern) ? listOfPatterns.First((pattern) => ("Pattern " + ((PatternDetailsModel)pattern).PatternNumber) == AssignedPattern).Id :
                    DatabaseUtility.PerformPatternSaveOperations(new PatternDetailsModel() { PanelID = PanelDetails.Id, PatternNumber = int.Parse(AssignedPattern.Replace("Pattern", "").Trim()), ListOfDevices = new List<DeviceDetailModel>(), ListOfZones = new List<ZoneDetailsModel>() });
            });

            // Links the device to the chosen loop object and that loop back to this panel, so the
            // stored device carries its loop and panel.
            SelectedDevice.DeviceModel.LoopDetails = loopSelected;
            SelectedDevice.DeviceModel.LoopID = loopSelected.Id;
            SelectedDevice.DeviceModel.LoopDetails.PanelID = PanelDetails.Id;
            SelectedDevice.DeviceModel.LoopDetails.panelDetails = (PanelDetailsModel)PanelDetails;
            // The address is stored as text; SetDeviceAddress turns 7 into '7'.
            SelectedDevice.DeviceModel.DeviceAddress = SetDeviceAddress(SelectedDeviceAddress);
            SelectedDevice.MDeviceType = SelectedType;
            // A blank label is stored as 'Unassigned Label'. UpdateDeviceDefaults treats any label
            // containing 'unassigned' as generated and shows it as empty.
            SelectedDevice.DeviceDescription = string.IsNullOrWhiteSpace(DeviceLabel) ? "Unassigned Label" : DeviceLabel;
            // A device without zone details gets an empty ZoneDetailsModel to write the chosen
            // zone into.
            if (SelectedDevice.DeviceModel.ZoneDetails == null) SelectedDevice.DeviceModel.ZoneDetails = new ZoneDetailsModel();
            // Takes the zone number from the text before the first '|'. For 'Zone 4 | Lobby' that
            // is 'Zone 4 ', which becomes 4; text with no number there makes int.Parse throw.
            SelectedDevice.DeviceModel.ZoneDetails.ZoneNumber = int.Parse(AssignedZone.Split('|')[0].Replace("Zone", "").Trim());
            // Id of the stored zone with the same number, or 0 when the list is null or has no
            // match.
            int zoneID = listOfZones?.FirstOrDefault(z => ((ZoneDetailsModel)z).ZoneNumber == SelectedDevice.DeviceModel.ZoneDetails.ZoneNumber)?.Id ?? 0;

            // The description is the trimmed text after the first '|'; with no '|' the whole text
            // is used untrimmed. 'Zone 4 | Lobby' gives 'Lobby'.
            SelectedDevice.DeviceModel.ZoneDetails.ZoneDescription = AssignedZone.Split('|').Count() > 1 ? AssignedZone.Split('|')[1].Trim() : AssignedZone.Split('|')[0];
            SelectedDevice.DeviceModel.ZoneDetails.PanelID = PanelDetails.Id;
            // A zone number not yet stored for the panel is saved now, and the returned id is used
            // for both the zone and the device.
            if (zoneID == 0) zoneID = DatabaseUtility.SaveZoneDetails(SelectedDevice.DeviceModel.ZoneDetails);
            SelectedDevice.DeviceModel.ZoneDetails.Id = zoneID;
            SelectedDevice.DeviceModel.ZoneID = zoneID;
            SelectedDevice.DeviceModel.DPreAlarm = DPreAlarm;
            SelectedDevice.DeviceModel.DFullAlarm = DAlarm;
            SelectedDevice.DeviceModel.NPreAlarm = NPreAlarm;
            SelectedDevice.DeviceModel.NFullAlarm = NAlarm;
            // Only output modules keep a pattern id; every other category stores 0.
            SelectedDevice.DeviceModel.PatternID = SelectedDevice.DeviceModel.DeviceCategory == DevCategory.OutputModules ? patternID : 0;
            SelectedDevice.DeviceModel.IsSounder = IsSounderChecked;
            SelectedDevice.DeviceModel.IsSilenceable = IsSilenceChecked;
            // 'Level 2' becomes 2 and 'Mode 17' becomes 17. Both pick lists hold these text forms,
            // and UpdateDeviceDefaults sets AssignedLevel and AssignedMode in the same form.
            SelectedDevice.DeviceModel.level = int.Parse(AssignedLevel.Replace("Level", "").Trim());
            SelectedDevice.DeviceModel.Mode = int.Parse(AssignedMode.Replace("Mode", "").Trim());
            SelectedDevice.DeviceModel.IsEvacuable = IsEvacuationChecked;
            SelectedDevice.DeviceModel.IsPulseable = IsPulseChecked;
            SelectedDevice.DeviceModel.IsMonitored = IsMonitorChecked;
            SelectedDevice.DeviceModel.IsLatched = IsLatchingChecked;
            if (SelectedDevice.DeviceModel.DeviceCategory != DevCategory.OutputModules)
            {
                SelectedDevice.DeviceModel.PatternNumber = 0;
            }

            // PerformDeviceCUDOperation takes a list by ref, so the single device is wrapped in
            // one; the same list is what the message sends.
            List<DeviceDetailsViewModel> listOfDevices = new List<DeviceDetailsViewModel>();
            listOfDevices.Add(SelectedDevice);
            // An Id of 0 or less means the device has never been stored, so it is saved; otherwise
            // it is updated.
            if (SelectedDevice.DeviceModel.Id <= 0)
            {
                await Task.Run(() =>
                {
                    DatabaseUtility.PerformDeviceCUDOperation(ref listOfDevices, DatabaseUtility.DatabaseOperation.Save);
                });
                // Navigation back is awaited before the message is sent, so listeners receive the
                // device after this page has left.
                await NavigationService.NavigateBackAsync();

                MessagingCenter.Send<List<DeviceDetailsViewModel>>(listOfDevices, "DeviceAdded");
            }
            else
            {
                await Task.Run(() =>
                {
                    DatabaseUtility.PerformDeviceCUDOperation(ref listOfDevices, DatabaseUtility.DatabaseOperation.Update);
                });
                await NavigationService.NavigateBackAsync();

                MessagingCenter.Send<List<DeviceDetailsViewModel>>(listOfDevices, "DeviceEdited");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Lets a tap on the drop-down image open the picker passed as the command parameter;
        /// parameters of any other type are ignored.
        /// </summary>
        public ICommand PickerDDLImageClicked
        {
            get
            {
                return new Command(PickerDDLImageClickedAsync);
            }
        }

        /// <summary>
        /// Focus returns whether the picker took focus. When it does, the picker is unfocused and
        /// focused again, so each tap issues a fresh focus request, which is what opens a
        /// Xamarin.Forms picker.
        /// </summary>
        private void PickerDDLImageClickedAsync(object obj)
        {
            if (obj is NoBorderPicker)
            {
                var genericPicker = (NoBorderPicker)obj;
                if (genericPicker.Focus())
                {
                    genericPicker.Unfocus();
                }
                genericPicker.Focus();
            }

        }

        /// <summary>
        /// Formats the picked address as plain decimal text: 7 gives '7'. The stored DeviceAddress
        /// is a string that later code reads back with int.Parse.
        /// </summary>
        private string SetDeviceAddress(int count)
        {
            return $"{count}";
        }

        /// <summary>
        /// Collapses the extra settings: down arrow shown, both grids hidden, scrolling off and the
        /// toggle text set back. The SelectedType setter also calls this, so each type change
        /// starts collapsed.
        /// </summary>
        private void UpArrowCommandAsync(object obj)
        {
            IsDownArrowVisible = true;
            IsUpArrowVisible = false;
            IsInputDeviceGridVisible = false;
            IsOutputModuleGridVisible = false;
            AutoScroll = false;
            SettingsText = AppResources.moresettings;

        }

        /// <summary>
        /// Toggles the extra settings. It does nothing until a type from DeviceTypeList is chosen.
        /// Expanding shows the grid for that type's base type and turns AutoScroll on; collapsing
        /// defers to UpArrowCommandAsync.
        /// </summary>
        private void DownArrowCommandAsync(object obj)
        {
            if (DeviceTypeList == null || !DeviceTypeList.Contains(SelectedType)) return;
            if (IsDownArrowVisible)
            {
                IsDownArrowVisible = false;
                IsUpArrowVisible = true;

                ShowOrHideMoreDeviceDetails(true);

                SettingsText = AppResources.lesssettings;

                AutoScroll = true;
            }
            else if (IsUpArrowVisible)
            {
                UpArrowCommandAsync(null);
            }
        }

        /// <summary>
        /// With show false both grids are hidden. Otherwise the first master row whose DType equals
        /// SelectedType picks the grid: detector base types show the input grid and output base
        /// types the output grid. A type with no row, or another base type, leaves both grids as
        /// they were.
        /// </summary>
        private void ShowOrHideMoreDeviceDetails(bool show)
        {
            if (!show)
            {
                IsInputDeviceGridVisible = false;
                IsOutputModuleGridVisible = false;
                return;
            }
            else
            {
                var deviceFound = MasterDeviceTableDetails.Where(d => ((MasterDeviceTypes)d).DType == SelectedType);
                if (deviceFound != null && deviceFound.Any())
                {
                    switch (((MasterDeviceTypes)deviceFound.First()).BaseType)
                    {
                        case nameof(BaseType.OPT):
                        case nameof(BaseType.TMP):
                        case nameof(BaseType.MLT):
                        case nameof(BaseType.MCP):
                        case nameof(BaseType.AirBeam):
                        case nameof(BaseType.IsolatorBaseFbType2):
                            IsInputDeviceGridVisible = true;
                            IsOutputModuleGridVisible = false;
                            break;

                        case nameof(BaseType.RLY):
                        case nameof(BaseType.MON):
                        case nameof(BaseType.IO):
                        case nameof(BaseType.AnalogueModule):
                            IsInputDeviceGridVisible = false;
                            IsOutputModuleGridVisible = true;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Never returns null: a null field, including one set from a navigation value that was not
        /// a DeviceDetailsViewModel, is replaced with a new device around an empty
        /// DeviceDetailModel.
        /// </summary>
        public DeviceDetailsViewModel SelectedDevice
        {
            get
            {
                if (selectedDevice == null)
                {
                    selectedDevice = new DeviceDetailsViewModel(new DeviceDetailModel());
                }
                return selectedDevice;
            }
            set
            {
                selectedDevice = value;
                RaisePropertyChanged((() => SelectedDevice));
            }
        }

        public string HeaderText
        {
            get
            {
                return headerText;
            }
            set
            {
                headerText = value;
                RaisePropertyChanged((() => HeaderText));
            }
        }

        public string CreateSaveButtonText
        {
            get
            {
                return createSaveButtonText;
            }
            set
            {
                createSaveButtonText = value;
                RaisePropertyChanged((() => CreateSaveButtonText));
            }
        }

        public ObservableCollection<string> DeviceTypeList
        {
            get
            {
                if (deviceTypeList == null)
                {
                    deviceTypeList = new ObservableCollection<string>();
                }
                return deviceTypeList;
            }
            set
            {
                deviceTypeList = value;
                RaisePropertyChanged((() => DeviceTypeList));
            }
        }

        /// <summary>
        /// Fills DeviceTypeList only when it is empty, sensors first and then modules, each group
        /// only if the loop allows it; the 'Choose Module Type' entry is skipped. The SelectedLoop
        /// setter empties the list before calling this, so a loop change refills it.
        /// </summary>
        private void AddDeviceTypeList()
        {
            if (DeviceTypeList.Count > 0) return;
            if (canConfigureInputDevices)
            {
                foreach (var sensor in SensorTypes)
                {
                    DeviceTypeList.Add(sensor);
                }
            }
            if (canConfigureOutputDevices)
            {
                foreach (var module in ModuleTypes)
                {
                    if (module != "Choose Module Type")
                        DeviceTypeList.Add(module);
                }
            }
        }
        /// <summary>
        /// For Pluto panels the value is simply stored. Otherwise a new value sets pattern
        /// visibility, rebuilds the offered addresses when the type moves between the sensor and
        /// module groups, collapses the extra settings and applies the type's parameters. An
        /// unchanged value only writes the address back. Save readiness is recomputed in every
        /// case.
        /// </summary>
        public string SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                if (IsPlutoDevice)
                {
                    selectedType = value;
                    RaisePropertyChanged(() => SelectedType);
                    EnableOrDisableSave();
                    return;
                }
                if (selectedType != value)
                {
                    // Computed before selectedType is overwritten, because it compares the new
                    // value with the old one.
                    var notSameTypeAsPrevious = NotSameTypeAsPrevious(value, selectedType);
                    selectedType = value;
                    // Pattern numbers apply to module types only.
                    if (ModuleTypes.Contains(selectedType))
                    {
                        IsPatternNoVisible = true;
                    }
                    else
                    {
                        IsPatternNoVisible = false;
                    }
                    // On a group change the address list is rebuilt, and the device's stored
                    // address is picked again when the new list still offers it. A new device's
                    // DeviceAddress of '-1' never matches.
                    if (PanelDetails != null && notSameTypeAsPrevious)
                    {
                        UpdateDeviceAddressList();
                        if (DeviceAddressList.Any((a) => a == int.Parse(SelectedDevice.DeviceModel.DeviceAddress)) && SelectedDeviceAddress != int.Parse(SelectedDevice.DeviceModel.DeviceAddress))
                        {
                            SelectedDeviceAddress = int.Parse(SelectedDevice.DeviceModel.DeviceAddress);
                        }
                        else if (!DeviceAddressList.Any((a) => a == int.Parse(SelectedDevice.DeviceModel.DeviceAddress)))
                        {
                            // The SelectedDeviceAddress setter does not store -1; this write
                            // re-runs EnableOrDisableSave and resets the address colour.
                            SelectedDeviceAddress = -1;
                        }
                    }
                    else if (SelectedDeviceAddress != -1)
                    {
                        // Writes the current address back through the setter. -1 is not stored and
                        // the old value equals the field, so no change notice follows, but the
                        // save check and address colour are refreshed.
                        var temp = SelectedDeviceAddress;
                        SelectedDeviceAddress = -1;
                        SelectedDeviceAddress = temp;
                    }
                    UpArrowCommandAsync(null);
                    ShowOrHideDeviceParameters(value);
                    RaisePropertyChanged((() => SelectedType));
                }
                else
                {
                    // Same refresh as above, for an unchanged type.
                    if (SelectedDeviceAddress != -1)
                    {
                        var temp = SelectedDeviceAddress;
                        SelectedDeviceAddress = -1;
                        SelectedDeviceAddress = temp;
                    }
                }
                EnableOrDisableSave();
            }
        }

        /// <summary>
        /// Sets which options show and fills the checkbox and alarm values from the master row of
        /// the given type. Detector types restore stored alarms when the type is the stored one and
        /// otherwise use the row's defaults. Output types restore stored flags only for a stored
        /// device that keeps its type. A type with no master row changes nothing.
        /// </summary>
        private void ShowOrHideDeviceParameters(string value)
        {
            var deviceFound = MasterDeviceTableDetails.FirstOrDefault(d => ((MasterDeviceTypes)d).DType == value);
            if (deviceFound != null)
            {
                switch (((MasterDeviceTypes)deviceFound).BaseType)
                {
                    case nameof(BaseType.OPT):
                    case nameof(BaseType.TMP):
                    case nameof(BaseType.MLT):
                    case nameof(BaseType.IsolatorBaseFbType2):
                        IsActionVisible = false;
                        IsLatchingVisible = false;
                        IsDetectionModeVisible = false;
                        IsDaySettingsVisible = true;
                        IsNightSettingsVisible = true;
                        IsPatternNoVisible = false;
                        IsLatchingChecked = SelectedDevice.DeviceModel.IsLatched;

                        // Orders the writes so a minimum never sits above its maximum in between,
                        // given a row with DXMinAV at or below DXMaxAV. Old 0 to 110, new 20 to
                        // 60: maximum first (0 to 60, then 20 to 60). Old 80 to 110, new 20 to 60:
                        // minimum first (20 to 110, then 20 to 60).
                        if (deviceMinSliderValue > ((MasterDeviceTypes)deviceFound).DXMaxAV)
                        {
                            // Chained assignments run right to left, so deviceMinSliderValue is
                            // updated first and the four public minimums after it.
                            NAlarmMinimum = DAlarmMinimum = NPreAlarmMinimum = DPreAlarmMinimum = deviceMinSliderValue = ((MasterDeviceTypes)deviceFound).DXMinAV;
                            NAlarmMaximum = DAlarmMaximum = NPreAlarmMaximum = DPreAlarmMaximum = deviceMaxSliderValue = ((MasterDeviceTypes)deviceFound).DXMaxAV;
                        }
                        else
                        {
                            NAlarmMaximum = DAlarmMaximum = NPreAlarmMaximum = DPreAlarmMaximum = deviceMaxSliderValue = ((MasterDeviceTypes)deviceFound).DXMaxAV;
                            NAlarmMinimum = DAlarmMinimum = NPreAlarmMinimum = DPreAlarmMinimum = deviceMinSliderValue = ((MasterDeviceTypes)deviceFound).DXMinAV;
                        }

                        // Reopening a stored device with its own type restores its four values;
                        // any other type gets the row's DXPreAlarm and DXFullAlarm for day and
                        // night alike. Pre-alarms are written before alarms, and each pre-alarm
                        // write may raise its alarm to stay above it.
                        if (SelectedType == SelectedDevice.MDeviceType && !string.IsNullOrWhiteSpace(SelectedDevice.MDeviceType))
                        {
                            DPreAlarm = SelectedDevice.DeviceModel.DPreAlarm;
                            NPreAlarm = SelectedDevice.DeviceModel.NPreAlarm;
                            DAlarm = SelectedDevice.DeviceModel.DFullAlarm;
                            NAlarm = SelectedDevice.DeviceModel.NFullAlarm;
                        }
                        else
                        {
                            DPreAlarm = ((MasterDeviceTypes)deviceFound).DXPreAlarm;
                            NPreAlarm = ((MasterDeviceTypes)deviceFound).DXPreAlarm;
                            DAlarm = ((MasterDeviceTypes)deviceFound).DXFullAlarm;
                            NAlarm = ((MasterDeviceTypes)deviceFound).DXFullAlarm;
                        }
                        break;
                    // Call points and beams show latching only; day, night, action, detection mode
                    // and pattern options are hidden and no alarm values are set.
                    case nameof(BaseType.MCP):
                    case nameof(BaseType.AirBeam):
                        IsActionVisible = false;
                        IsLatchingVisible = true;
                        IsDetectionModeVisible = false;
                        IsDaySettingsVisible = false;
                        IsNightSettingsVisible = false;
                        IsPatternNoVisible = false;
                        IsLatchingChecked = SelectedDevice.DeviceModel.IsLatched;
                        break;
                    // Output base types share the visibility set in
                    // ShowOrHideOutputModuleParameters and differ only in checkbox defaults. A
                    // relay ticks a flag only when the device is stored (address above 0), keeps
                    // its stored type and has that flag set; otherwise every box starts unticked.
                    case nameof(BaseType.RLY):
                        ShowOrHideOutputModuleParameters();
                        // A new device's DeviceAddress is '-1', so int.Parse succeeds and the
                        // address test fails; text that is not a number would throw here.
                        IsSounderChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsSounder;
                        IsSilenceChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsSilenceable;
                        IsEvacuationChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsEvacuable;
                        IsMonitorChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsMonitored;
                        IsPulseChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsPulseable;
                        IsMonitorEnabled = true;
                        break;
                    // A monitor module starts with every box ticked unless it is a stored device
                    // keeping its type, in which case the stored flags are used.
                    case nameof(BaseType.MON):
                        ShowOrHideOutputModuleParameters();
                        IsSounderChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsSounder;
                        IsSilenceChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsSilenceable;
                        IsEvacuationChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsEvacuable;
                        IsMonitorChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsMonitored;
                        IsPulseChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsPulseable;
                        IsMonitorEnabled = true;
                        break;
                    // An IO module starts with only Monitor ticked for a new device or a changed
                    // type, and uses the stored flags otherwise.
                    case nameof(BaseType.IO):
                        ShowOrHideOutputModuleParameters();
                        IsSounderChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsSounder;
                        IsSilenceChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsSilenceable;
                        IsEvacuationChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsEvacuable;
                        IsMonitorChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsMonitored;
                        IsPulseChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsPulseable;
                        IsMonitorEnabled = true;
                        break;
                    // Same defaults as IO, but the Monitor box is disabled.
                    case nameof(BaseType.AnalogueModule):
                        ShowOrHideOutputModuleParameters();
                        IsSounderChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsSounder;
                        IsSilenceChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsSilenceable;
                        IsEvacuationChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsEvacuable;
                        IsMonitorChecked = !(int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType) || SelectedDevice.DeviceModel.IsMonitored;
                        IsPulseChecked = int.Parse(SelectedDevice.DeviceModel.DeviceAddress) > 0 && SelectedType == SelectedDevice.MDeviceType && SelectedDevice.DeviceModel.IsPulseable;
                        IsMonitorEnabled = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Common visibility for every output base type: pattern, sounder, silence, evacuation,
        /// pulse and monitor shown; mode and level hidden.
        /// </summary>
        private void ShowOrHideOutputModuleParameters()
        {
            IsPatternNoVisible = true;
            IsSounderVisible = true;
            IsSilenceVisible = true;
            IsEvacuationVisible = true;
            IsPulseVisible = true;
            IsModeVisible = false;
            IsMonitorVisible = true;
            IsLevelVisible = false;
        }

        /// <summary>
        /// True unless both types are sensors or both are modules. Null to a sensor type gives
        /// true; one sensor to another gives false; a type in neither list gives true against
        /// anything. The parameter named selectedType is the previous value and hides the field.
        /// </summary>
        private bool NotSameTypeAsPrevious(string value, string selectedType)
        {
            return (!(SensorTypes.Contains(value) && SensorTypes.Contains(selectedType)) && !(ModuleTypes.Contains(value) && ModuleTypes.Contains(selectedType)));

        }

        /// <summary>
        /// Rebuilds the offered addresses for SelectedType in SelectedLoop from
        /// backUpDeviceAddressList. Sensors get 1 to 100 and modules 101 and up, minus addresses
        /// other devices of the loop hold; the device's own address stays when it is in its own
        /// loop. For a type in neither group only the final sort runs.
        /// </summary>
        private void UpdateDeviceAddressList()
        {
            // Deferred query of the addresses held in the selected loop; it is evaluated again for
            // each candidate address tested below.
            var occupiedAddressList = from loop in PanelDetails.ListofLoops
                                      where loop != null && loop.ListofDevices != null && loop.LoopName == SelectedLoop
                                      from device in loop.ListofDevices
                                      select new
                                      {
                                          loop = loop,
                                          device = device
                                      } into a
                                      where a.device != null && a.device.DeviceModel.DeviceAddress != null
                                      select int.Parse(a.device.DeviceModel.DeviceAddress);

            if (SensorTypes.Contains(SelectedType))
            {
                // Example: a loop with devices at 3 and 105 and a new sensor leaves 1, 2 and 4 to
                // 99, since the backup list has no 100. Editing the device at 3 in that loop keeps
                // 3.
                var sensorAddress = backUpDeviceAddressList.Where(address => address > 0 && address < 101 &&
                        (!occupiedAddressList.Contains(address) || (address == int.Parse(SelectedDevice.DeviceModel.DeviceAddress) && SelectedLoop == SelectedDevice.DeviceModel.LoopDetails.LoopName)));
                DeviceAddressList = ObservableCollectionUtil.ToObservableCollection(sensorAddress.ToList());
            }
            else if (ModuleTypes.Contains(SelectedType))
            {
                var moduleAddress = backUpDeviceAddressList.Where(address => address >= 101 &&
                        (!occupiedAddressList.Contains(address) || (address == int.Parse(SelectedDevice.DeviceModel.DeviceAddress) && SelectedLoop == SelectedDevice.DeviceModel.LoopDetails.LoopName)));
                DeviceAddressList = ObservableCollectionUtil.ToObservableCollection(moduleAddress.ToList());
            }
            // Removes duplicates and sorts ascending, whichever branch ran.
            DeviceAddressList = ObservableCollectionUtil.ToObservableCollection((from v in DeviceAddressList.Distinct()
                                                                                 orderby v
                                                                                 select v)
                                                                                 .ToList());
        }
        /// <summary>
        /// The first read builds 1 to 99 and 101 to 199 (100 and 200 excluded) when no address is
        /// selected yet, and keeps the same collection as backUpDeviceAddressList. Later lists are
        /// assigned as new collections, so the backup keeps the full range.
        /// </summary>
        public ObservableCollection<int> DeviceAddressList
        {
            get
            {
                if (deviceAddressList == null)
                {
                    deviceAddressList = new ObservableCollection<int>();
                    if (SelectedDeviceAddress <= 0)
                    {
                        for (int i = 1; i < 100; i++)
                        {
                            deviceAddressList.Add(i);
                        }
                        for (int i = 101; i < 200; i++)
                        {
                            deviceAddressList.Add(i);
                        }
                        backUpDeviceAddressList = deviceAddressList;
                    }
                }
                return deviceAddressList;
            }
            set
            {
                deviceAddressList = value;
                RaisePropertyChanged((() => DeviceAddressList));
            }
        }
        /// <summary>
        /// Stores any value other than -1 that differs from the current one and notifies only then.
        /// Every write, -1 included, re-runs EnableOrDisableSave and resets the address colour.
        /// </summary>
        public int SelectedDeviceAddress
        {
            get
            {
                return selectedDeviceAddress;
            }
            set
            {
                if (value != -1 && selectedDeviceAddress != value)
                {
                    selectedDeviceAddress = value;
                    RaisePropertyChanged((() => SelectedDeviceAddress));
                }
                EnableOrDisableSave();
                SelectedDeviceAddressTextColor = "#606060";
            }
        }

        public string SelectedDeviceAddressTextColor
        {
            get
            {
                return selectedDeviceAddressTextColor;
            }
            set
            {
                selectedDeviceAddressTextColor = value;
                RaisePropertyChanged((() => SelectedDeviceAddressTextColor));
            }
        }

        /// <summary>
        /// CanExecSave is true only with an address above 0 and a non-null type, the same test
        /// SaveDeviceCommandAsync starts with.
        /// </summary>
        private void EnableOrDisableSave()
        {
            if (SelectedDeviceAddress <= 0 || SelectedType == null)
            {
                CanExecSave = false;
            }
            else
            {
                CanExecSave = true;
            }
        }

        public string DeviceLabel
        {
            get
            {
                return deviceLabel;
            }
            set
            {
                deviceLabel = value;
                RaisePropertyChanged((() => DeviceLabel));
            }
        }
        public ObservableCollection<string> DeviceZoneList
        {
            get
            {
                if (deviceZoneList == null)
                {
                    deviceZoneList = new ObservableCollection<string>();
                }
                return deviceZoneList;
            }
            set
            {
                deviceZoneList = value;
                RaisePropertyChanged((() => DeviceZoneList));
            }
        }
        /// <summary>
        /// Formatted zone text; SaveDeviceCommandAsync parses the zone number and description back
        /// out of it, so the zone number must come before any '|'.
        /// </summary>
        public string AssignedZone
        {
            get
            {
                return assignedZone;
            }
            set
            {
                assignedZone = value;
                RaisePropertyChanged((() => AssignedZone));
            }
        }

        public bool IsPatternNoVisible
        {
            get
            {
                return isPatternNoVisible;
            }
            set
            {
                isPatternNoVisible = value;
                RaisePropertyChanged((() => IsPatternNoVisible));
            }
        }
        public ObservableCollection<string> DevicePatternsList
        {
            get
            {
                if (devicePatternsList == null)
                {
                    devicePatternsList = new ObservableCollection<string>();
                }
                return devicePatternsList;
            }
            set
            {
                devicePatternsList = value;
            }
        }
        public bool IsDownArrowVisible
        {
            get
            {
                return isDownArrowVisible;
            }
            set
            {
                isDownArrowVisible = value;
                RaisePropertyChanged((() => IsDownArrowVisible));
            }
        }
        public bool IsUpArrowVisible
        {
            get
            {
                return isUpArrowVisible;
            }
            set
            {
                isUpArrowVisible = value;
                RaisePropertyChanged((() => IsUpArrowVisible));
            }
        }
        public bool AutoScroll
        {
            get
            {
                return autoScroll;
            }
            set
            {
                autoScroll = value;
                RaisePropertyChanged((() => AutoScroll));
            }
        }

        /// <summary>
        /// Text of the form 'Pattern N', matched against stored patterns and parsed at save.
        /// </summary>
        public string AssignedPattern
        {
            get
            {
                return assignedPattern;
            }
            set
            {
                assignedPattern = value;
                RaisePropertyChanged((() => AssignedPattern));
            }
        }


        public bool IsInputDeviceGridVisible
        {
            get
            {
                return isInputDeviceGridVisible;
            }
            set
            {
                isInputDeviceGridVisible = value;
                RaisePropertyChanged((() => IsInputDeviceGridVisible));
            }
        }

        /// <summary>
        /// The first read fills two DeviceAction names and sets AssignedAction; later reads return
        /// the same list.
        /// </summary>
        public ObservableCollection<string> DeviceActionList
        {
            get
            {
                if (deviceActionList == null)
                {
                    deviceActionList = new ObservableCollection<string>();
                    deviceActionList.Add(DeviceAction.Pre_Evac.ToString());
                    deviceActionList.Add(DeviceAction.Evac.ToString());
                    AssignedAction = "Fire";
                }
                return deviceActionList;
            }
            set
            {
                deviceActionList = value;
            }
        }

        public string AssignedAction
        {
            get
            {
                return assignedAction;
            }
            set
            {
                assignedAction = value;
                RaisePropertyChanged((() => AssignedAction));
            }
        }

        public bool IsLatchingChecked
        {
            get
            {
                return isLatchingChecked;
            }
            set
            {
                isLatchingChecked = value;
                RaisePropertyChanged((() => IsLatchingChecked));
            }
        }

        public string DetectionMode
        {
            get
            {
                return detectionMode;
            }
            set
            {
                detectionMode = value;
                RaisePropertyChanged((() => DetectionMode));
            }
        }

        /// <summary>
        /// Accepts a different value at or above DPreAlarmMinimum. While IsBusy with the stored
        /// type, the stored DPreAlarm is kept instead. DAlarm is then raised to value + 1, capped
        /// at DAlarmMaximum, when the value passes DAlarm or sits one below the maximum.
        /// </summary>
        public int DPreAlarm
        {
            get
            {
                return dPreAlarm;
            }
            set
            {
                try
                {
                    if (dPreAlarm != value && value >= DPreAlarmMinimum)
                    {
                        if (SelectedType == SelectedDevice.MDeviceType && !string.IsNullOrWhiteSpace(SelectedDevice.MDeviceType) && IsBusy)
                        {
                            dPreAlarm = SelectedDevice.DeviceModel.DPreAlarm;
                        }
                        else
                        {
                            dPreAlarm = value;
                        }
                        // The field is already written, so DAlarm's check against DPreAlarm sees
                        // the new value. With DAlarm 50 and maximum 110: pre-alarm 60 sets DAlarm
                        // 61, 109 sets it to 110, and 110 fails value + 1 ≤ 110 and sets 110.
                        if (value > DAlarm || (value + 1 == DAlarmMaximum))
                        {
                            DAlarm = (value + 1) <= DAlarmMaximum ? (value + 1) : value;
                        }
                        RaisePropertyChanged(() => DPreAlarm);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged with its stack trace and not rethrown, so the setter
                    // simply returns.
                    DependencyService.Get<ILogger>().Error("CreateOrEditDevicePageViewModel", "DPreAlarm exception: " + ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Accepts a different value up to DAlarmMaximum. It is stored only when not below
        /// DPreAlarm, and while IsBusy with the stored type the stored DFullAlarm wins. The change
        /// notice is raised even when the value is refused, so bindings read back the kept value:
        /// with DPreAlarm 40, writing 30 keeps the old alarm.
        /// </summary>
        public int DAlarm
        {
            get
            {
                return dAlarm;
            }
            set
            {
                try
                {
                    if (dAlarm != value && value <= DAlarmMaximum)
                    {
                        if (value >= DPreAlarm)
                        {
                            if (SelectedType == SelectedDevice.MDeviceType && !string.IsNullOrWhiteSpace(SelectedDevice.MDeviceType) && IsBusy)
                            {
                                dAlarm = SelectedDevice.DeviceModel.DFullAlarm;
                            }
                            else
                            {
                                dAlarm = value;
                            }
                        }

                        RaisePropertyChanged(() => DAlarm);
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error("CreateOrEditDevicePageViewModel", "DAlarm exception: " + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Night pre-alarm follows the same rules as DPreAlarm, against NAlarm, NPreAlarmMinimum
        /// and NAlarmMaximum.
        /// </summary>
        public int NPreAlarm
        {
            get
            {
                return nPreAlarm;
            }
            set
            {
                try
                {
                    if (nPreAlarm != value && value >= NPreAlarmMinimum)
                    {
                        if (SelectedType == SelectedDevice.MDeviceType && !string.IsNullOrWhiteSpace(SelectedDevice.MDeviceType) && IsBusy)
                        {
                            nPreAlarm = SelectedDevice.DeviceModel.NPreAlarm;
                        }
                        else
                        {
                            nPreAlarm = value;
                        }
                        if (value > NAlarm || (value + 1 == NAlarmMaximum))
                        {
                            NAlarm = (value + 1) <= NAlarmMaximum ? (value + 1) : value;
                        }

                        RaisePropertyChanged(() => NPreAlarm);
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error("CreateOrEditDevicePageViewModel", "NPreAlarm exception: " + ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Night alarm follows the same rules as DAlarm, against NPreAlarm and NAlarmMaximum.
        /// </summary>
        public int NAlarm
        {
            get
            {
                return nAlarm;
            }
            set
            {
                try
                {
                    if (nAlarm != value && value <= NAlarmMaximum)
                    {
                        if (value >= NPreAlarm)
                        {
                            if (SelectedType == SelectedDevice.MDeviceType && !string.IsNullOrWhiteSpace(SelectedDevice.MDeviceType) && IsBusy)
                            {
                                nAlarm = SelectedDevice.DeviceModel.NFullAlarm;
                            }
                            else
                            {
                                nAlarm = value;
                            }
                        }

                        RaisePropertyChanged(() => NAlarm);
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<ILogger>().Error("CreateOrEditDevicePageViewModel", "NAlarm exception: " + ex.StackTrace);
                }
            }
        }

        public bool IsOutputModuleGridVisible
        {
            get
            {
                return isOutputModuleGridVisible;
            }
            set
            {
                isOutputModuleGridVisible = value;
                RaisePropertyChanged((() => IsOutputModuleGridVisible));
            }
        }

        public bool IsSounderChecked
        {
            get
            {
                return isSounderChecked;
            }
            set
            {
                isSounderChecked = value;
                RaisePropertyChanged((() => IsSounderChecked));
            }
        }
        public bool IsSilenceChecked
        {
            get
            {
                return isSilenceChecked;
            }
            set
            {
                isSilenceChecked = value;
                RaisePropertyChanged((() => IsSilenceChecked));
            }
        }

        public bool IsEvacuationChecked
        {
            get
            {
                return isEvacuationChecked;
            }
            set
            {
                isEvacuationChecked = value;
                RaisePropertyChanged((() => IsEvacuationChecked));
            }
        }

        public bool IsPulseChecked
        {
            get
            {
                return isPulseChecked;
            }
            set
            {
                isPulseChecked = value;
                RaisePropertyChanged((() => IsPulseChecked));
            }
        }

        public bool IsMonitorChecked
        {
            get
            {
                return isMonitorChecked;
            }
            set
            {
                isMonitorChecked = value;
                RaisePropertyChanged((() => IsMonitorChecked));
            }
        }

        /// <summary>
        /// Offers 'Level 1' to 'Level 3', built on first read; the save parses the number after
        /// 'Level'.
        /// </summary>
        public ObservableCollection<string> DeviceLevelList
        {
            get
            {
                if (deviceLevelList == null)
                {
                    deviceLevelList = new ObservableCollection<string>();
                    deviceLevelList.Add("Level 1");
                    deviceLevelList.Add("Level 2");
                    deviceLevelList.Add("Level 3");
                }
                return deviceLevelList;
            }
            set
            {
                deviceLevelList = value;
                RaisePropertyChanged((() => DeviceLevelList));
            }
        }

        public string AssignedLevel
        {
            get
            {
                return assignedLevel;
            }
            set
            {
                assignedLevel = value;
                RaisePropertyChanged((() => AssignedLevel));
            }
        }

        /// <summary>
        /// Loop names offered. Non-Pluto setup adds loops one by one; the new Pluto path replaces
        /// the whole list.
        /// </summary>
        public ObservableCollection<string> LoopList
        {
            get
            {
                if (loopList == null)
                {
                    loopList = new ObservableCollection<string>();
                }
                return loopList;
            }
            set
            {
                loopList = value;
                RaisePropertyChanged((() => LoopList));
            }
        }

        /// <summary>
        /// Offers 'Mode 1' to 'Mode 32', built on first read; the save parses the number after
        /// 'Mode'.
        /// </summary>
        public ObservableCollection<string> DeviceModeList
        {
            get
            {
                if (deviceModeList == null)
                {
                    deviceModeList = new ObservableCollection<string>();
                    for (int i = 1; i <= 32; i++)
                    {
                        deviceModeList.Add("Mode " + i);
                    }
                }
                return deviceModeList;
            }
            set
            {
                deviceModeList = value;
                RaisePropertyChanged((() => DeviceModeList));
            }
        }

        public string AssignedMode
        {
            get
            {
                return assignedMode;
            }
            set
            {
                assignedMode = value;
                RaisePropertyChanged((() => AssignedMode));
            }
        }


        public bool IsInputModuleGridVisible
        {
            get
            {
                return isInputModuleGridVisible;
            }
            set
            {
                isInputModuleGridVisible = value;
                RaisePropertyChanged((() => IsInputModuleGridVisible));
            }
        }


        /// <summary>
        /// Never returns null: a missing panel becomes an empty PanelSiteViewModel. The setter
        /// raises no change notice.
        /// </summary>
        public PanelSiteViewModel PanelDetails
        {
            get
            {
                if (panelDetails == null)
                {
                    panelDetails = new PanelSiteViewModel();
                }
                return panelDetails;
            }
            set
            {
                panelDetails = value;
            }
        }

        public string SettingsText
        {
            get
            {
                return settingsText;
            }
            set
            {
                settingsText = value;
                RaisePropertyChanged((() => SettingsText));
            }
        }

        /// <summary>
        /// Not created lazily: null until InitializeAsync assigns it, so ShowOrHideDeviceParameters
        /// and ShowOrHideMoreDeviceDetails need that call first.
        /// </summary>
        public List<BaseDataModel> MasterDeviceTableDetails
        {
            get
            {
                return masterDeviceTableDetails;
            }
            set
            {
                masterDeviceTableDetails = value;
            }
        }

        /// <summary>
        /// Never returns null, which lets InitializeAsync add default zones when the database gave
        /// back none or null.
        /// </summary>
        public List<BaseDataModel> ZoneDetails
        {
            get
            {
                if (zoneDetails == null)
                {
                    zoneDetails = new List<BaseDataModel>();
                }
                return zoneDetails;
            }
            set
            {
                zoneDetails = value;
            }


        }
        /// <summary>
        /// Same lazy creation as ZoneDetails, used for the default patterns.
        /// </summary>
        public List<BaseDataModel> PatternDetails
        {
            get
            {
                if (patternDetails == null)
                {
                    patternDetails = new List<BaseDataModel>();
                }
                return patternDetails;
            }
            set
            {
                patternDetails = value;
            }


        }

        public bool CanExecSave
        {
            get
            {
                return canExecSave;
            }
            set
            {
                canExecSave = value;
                RaisePropertyChanged((() => CanExecSave));
            }
        }
        /// <summary>
        /// A loop change recomputes which type groups the loop can still take, refills the type
        /// list and rebuilds the addresses; Pluto panels take a shorter path.
        /// </summary>
        public string SelectedLoop
        {
            get
            {
                return selectedLoop;
            }
            set
            {
                // Pluto loops only reload the free addresses for the new loop.
                if (IsPlutoDevice)
                {
                    if (selectedLoop != value)
                    {
                        selectedLoop = value;
                        ShowFreePlutoAddresses();
                        RaisePropertyChanged(() => SelectedLoop);
                    }
                    return;
                }
                // Moving from one loop to another empties the type list and clears type and
                // address. On the first set from InitializeAsync the old loop is null, so nothing
                // is cleared.
                if (selectedLoop != value && value != null && selectedLoop != null)
                {
                    DeviceTypeList = new ObservableCollection<string>();
                    if (SelectedDevice.DeviceModel.DeviceAddress == "-1" || value != selectedLoop)
                    {
                        SelectedDeviceAddress = -1;
                        // Runs the full SelectedType setter with null, which rebuilds addresses
                        // and collapses the settings.
                        SelectedType = null;
                    }
                }
                if (selectedLoop != value)
                {
                    // Recorded before the field changes: true when the edited device is stored in
                    // the loop being selected.
                    var wasDeviceInSelectedLoop = value == SelectedDevice.DeviceModel.LoopDetails.LoopName;
                    selectedLoop = value;
                    // First throws when no loop has that name.
                    LoopDetailsViewModel selectedLoopDetails = PanelDetails.ListofLoops.First((loop) => { return loop.LoopName == value; });
                    var allSensorsInLoop = from device in selectedLoopDetails.ListofDevices
                                           where int.Parse(device.DeviceModel.DeviceAddress) > 0 && int.Parse(device.DeviceModel.DeviceAddress) < 101
                                           select device;
                    // Sensor types are offered while the loop holds fewer than 99 devices at
                    // addresses 1 to 100, or when the chosen type is a sensor, or when the edited
                    // device is a sensor stored in this loop. With 99 such devices and none of the
                    // other cases, they are not offered.
                    if (allSensorsInLoop != null && allSensorsInLoop.Count() < 99 ||
                        (SensorTypes.Contains(SelectedType) || (SensorTypes.Contains(SelectedDevice.MDeviceType) && wasDeviceInSelectedLoop)))
                    {
                        canConfigureInputDevices = true;
                    }
                    else
                    {
                        canConfigureInputDevices = false;
                    }
                    var allModulesInLoop = from device in selectedLoopDetails.ListofDevices
                                           where int.Parse(device.DeviceModel.DeviceAddress) >= 101
                                           select device;

                    // Same rule for modules, counted at addresses 101 and up.
                    if (allModulesInLoop != null && allModulesInLoop.Count() < 99 ||
                        ModuleTypes.Contains(SelectedType) || (ModuleTypes.Contains(SelectedDevice.MDeviceType) && wasDeviceInSelectedLoop))
                    {
                        canConfigureOutputDevices = true;
                    }
                    else
                    {
                        canConfigureOutputDevices = false;
                    }
                    // Refills the type list for the permissions just set, then rebuilds the
                    // addresses for the current type.
                    AddDeviceTypeList();
                    UpdateDeviceAddressList();
                    RaisePropertyChanged((() => SelectedLoop));
                }
            }
        }

        /// <summary>
        /// True when the device's stored type is in the module list.
        /// </summary>
        private bool IsOutputTypeInEditMode()
        {
            if (ModuleTypes.Contains(SelectedDevice.MDeviceType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the device's stored type is in the sensor list.
        /// </summary>
        private bool IsInputTypeInEditMode()
        {
            if (SensorTypes.Contains(SelectedDevice.MDeviceType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enabled for new devices only: InitializeAsync enables it when the stored address is 0 or
        /// less, and the Pluto path when the device is new.
        /// </summary>
        public bool DeviceAddressEnabled
        {
            get
            {
                return deviceAddressEnabled;
            }
            set
            {
                deviceAddressEnabled = value;
                RaisePropertyChanged((() => DeviceAddressEnabled));
            }
        }

        public bool IsActionEnabled
        {
            get
            {
                return isActionEnabled;
            }
            set
            {
                isActionEnabled = value;
                RaisePropertyChanged((() => IsActionEnabled));
            }
        }

        public bool IsActionVisible
        {
            get
            {
                return isActionVisible;
            }
            set
            {
                isActionVisible = value;
                RaisePropertyChanged((() => IsActionVisible));
            }
        }
        public bool IsLatchingVisible
        {
            get
            {
                return isLatchingVisible;
            }
            set
            {
                isLatchingVisible = value;
                RaisePropertyChanged((() => IsLatchingVisible));
            }
        }
        public bool IsLatchingEnabled
        {
            get
            {
                return isLatchingEnabled;
            }
            set
            {
                isLatchingEnabled = value;
                RaisePropertyChanged((() => IsLatchingEnabled));
            }
        }

        public bool IsDetectionModeVisible
        {
            get
            {
                return isDetectionModeVisible;
            }
            set
            {
                isDetectionModeVisible = value;
                RaisePropertyChanged((() => IsDetectionModeVisible));
            }
        }

        public bool IsDetectionModeEnabled
        {
            get
            {
                return isDetectionModeEnabled;
            }
            set
            {
                isDetectionModeEnabled = value;
                RaisePropertyChanged((() => IsDetectionModeEnabled));
            }
        }

        public bool IsDaySettingsVisible
        {
            get
            {
                return isDaySettingsVisible;
            }
            set
            {
                isDaySettingsVisible = value;
                RaisePropertyChanged((() => IsDaySettingsVisible));
            }
        }

        public bool IsNightSettingsVisible
        {
            get
            {
                return isNightSettingsVisible;
            }
            set
            {
                isNightSettingsVisible = value;
                RaisePropertyChanged((() => IsNightSettingsVisible));
            }
        }

        public bool IsSounderEnabled
        {
            get
            {
                return isSounderEnabled;
            }
            set
            {
                isSounderEnabled = value;
                RaisePropertyChanged((() => IsSounderEnabled));
            }
        }
        public bool IsSounderVisible
        {
            get
            {
                return isSounderVisible;
            }
            set
            {
                isSounderVisible = value;
                RaisePropertyChanged((() => IsSounderVisible));
            }
        }

        public bool IsSilenceEnabled
        {
            get
            {
                return isSilenceEnabled;
            }
            set
            {
                isSilenceEnabled = value;
                RaisePropertyChanged((() => IsSilenceEnabled));
            }
        }
        public bool IsSilenceVisible
        {
            get
            {
                return isSilenceVisible;
            }
            set
            {
                isSilenceVisible = value;
                RaisePropertyChanged((() => IsSilenceVisible));
            }
        }

        public bool IsEvacuationEnabled
        {
            get
            {
                return isEvacuationEnabled;
            }
            set
            {
                isEvacuationEnabled = value;
                RaisePropertyChanged((() => IsEvacuationEnabled));
            }
        }
        public bool IsPulseEnabled
        {
            get
            {
                return isPulseEnabled;
            }
            set
            {
                isPulseEnabled = value;
                RaisePropertyChanged((() => IsPulseEnabled));
            }
        }
        public bool IsPulseVisible
        {
            get
            {
                return isPulseVisible;
            }
            set
            {
                isPulseVisible = value;
                RaisePropertyChanged((() => IsPulseVisible));
            }
        }
        public bool IsMonitorEnabled
        {
            get
            {
                return isMonitorEnabled;
            }
            set
            {
                isMonitorEnabled = value;
                RaisePropertyChanged((() => IsMonitorEnabled));
            }
        }
        public bool IsMonitorVisible
        {
            get
            {
                return isMonitorVisible;
            }
            set
            {
                isMonitorVisible = value;
                RaisePropertyChanged((() => IsMonitorVisible));
            }
        }

        public bool IsLevelEnabled
        {
            get
            {
                return isLevelEnabled;
            }
            set
            {
                isLevelEnabled = value;
                RaisePropertyChanged((() => IsLevelEnabled));
            }
        }

        public bool IsLevelVisible
        {
            get
            {
                return isLevelVisible;
            }
            set
            {
                isLevelVisible = value;
                RaisePropertyChanged((() => IsLevelVisible));
            }
        }
        public bool IsModeEnabled
        {
            get
            {
                return isModeEnabled;
            }
            set
            {
                isModeEnabled = value;
                RaisePropertyChanged((() => IsModeEnabled));
            }
        }

        public bool IsModeVisible
        {
            get
            {
                return isModeVisible;
            }
            set
            {
                isModeVisible = value;
                RaisePropertyChanged((() => IsModeVisible));
            }
        }
        public bool IsEvacuationVisible
        {
            get
            {
                return isEvacuationVisible;
            }
            set
            {
                isEvacuationVisible = value;
                RaisePropertyChanged((() => IsEvacuationVisible));
            }
        }


        /// <summary>
        /// Each bound setter below notifies only on an actual change; ShowOrHideDeviceParameters
        /// writes all four minimums and maximums together.
        /// </summary>
        public int DAlarmMinimum
        {
            get
            {
                return dAlarmMinimum;
            }
            set
            {
                if (dAlarmMinimum != value)
                {
                    dAlarmMinimum = value;
                    RaisePropertyChanged((() => DAlarmMinimum));
                }
            }
        }
        public int DAlarmMaximum
        {
            get
            {
                return dAlarmMaximum;
            }
            set
            {
                if (dAlarmMaximum != value)
                {
                    dAlarmMaximum = value;
                    RaisePropertyChanged((() => DAlarmMaximum));
                }
            }
        }

        public int DPreAlarmMinimum
        {
            get
            {
                return dPreAlarmMinimum;
            }
            set
            {
                if (dPreAlarmMinimum != value)
                {
                    dPreAlarmMinimum = value;
                    RaisePropertyChanged((() => DPreAlarmMinimum));
                }
            }
        }
        public int DPreAlarmMaximum
        {
            get
            {
                return dPreAlarmMaximum;
            }
            set
            {
                if (dPreAlarmMaximum != value)
                {
                    dPreAlarmMaximum = value;
                    RaisePropertyChanged((() => DPreAlarmMaximum));
                }
            }
        }
        public int NPreAlarmMinimum
        {
            get
            {
                return nPreAlarmMinimum;
            }
            set
            {
                if (nPreAlarmMinimum != value)
                {
                    nPreAlarmMinimum = value;
                    RaisePropertyChanged((() => NPreAlarmMinimum));
                }
            }
        }
        public int NPreAlarmMaximum
        {
            get
            {
                return nPreAlarmMaximum;
            }
            set
            {
                if (nPreAlarmMaximum != value)
                {
                    nPreAlarmMaximum = value;
                    RaisePropertyChanged((() => NPreAlarmMaximum));
                }
            }
        }
        public int NAlarmMinimum
        {
            get
            {
                return nAlarmMinimum;
            }
            set
            {
                if (nAlarmMinimum != value)
                {
                    nAlarmMinimum = value;
                    RaisePropertyChanged((() => NAlarmMinimum));
                }
            }
        }
        public int NAlarmMaximum
        {
            get
            {
                return nAlarmMaximum;
            }
            set
            {
                if (nAlarmMaximum != value)
                {
                    nAlarmMaximum = value;
                    RaisePropertyChanged((() => NAlarmMaximum));
                }
            }
        }


        #endregion

        #region Command Functions
        /// <summary>
        /// Leaves the page without saving; no message is sent.
        /// </summary>
        private async void BackCommandAsync()
        {
            await NavigationService.NavigateBackAsync();
        }

        #endregion

        #region Over-ridden Methods
        /// <summary>
        /// Expects the panel as navigationData and the device as navigationData2. For non-Pluto
        /// panels it marks the device new or stored by its address, lists loops, zones and
        /// patterns, selects the loop and then applies defaults.
        /// </summary>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            IsDownArrowVisible = true;
            IsInputDeviceGridVisible = false;
            IsInputModuleGridVisible = false;
            IsOutputModuleGridVisible = false;
            IsPatternNoVisible = false;
            IsUpArrowVisible = false;
            SettingsText = AppResources.moresettings;
            // These lists feed every setter that runs below, so they are loaded before
            // SelectedDevice and the loop and type assignments.
            MasterDeviceTableDetails = DatabaseUtility.GetAllMasterDeviceTableDetails();
            // A value of another type leaves the field null, and the PanelDetails getter then
            // supplies an empty panel.
            PanelDetails = navigationData as PanelSiteViewModel;
            ZoneDetails = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);
            PatternDetails = DatabaseUtility.GetAllPatterns(panelDetails.Id);
            SensorTypes = DatabaseUtility.GetDeviceSensorTypes();
            ModuleTypes = DatabaseUtility.GetDeviceModuleTypes();
            SelectedDevice = navigationData2 as DeviceDetailsViewModel;
            // Pluto panels skip the rest of the setup after InitializePlutoDevice.
            if (IsPlutoDevice)
            {
                InitializePlutoDevice(SelectedDevice);
                return;
            }
            // A device without an address gets '-1', so every later int.Parse of it succeeds and
            // it counts as new.
            if (SelectedDevice.DeviceModel.DeviceAddress == null)
            {
                SelectedDevice.DeviceModel.DeviceAddress = "-1";
            }
            int count = 0;
            // count stays 0 when the text is not a number; 0 or less marks a new device.
            int.TryParse(SelectedDevice.DeviceModel.DeviceAddress, out count);
            DeviceAddressEnabled = count <= 0;
            // A loop is listed when it has no device list, fewer than 198 devices, or is the loop
            // the device is stored in.
            foreach (LoopDetailsViewModel item in PanelDetails.ListofLoops)
            {
                if (item.ListofDevices == null || item.ListofDevices.Count < 198 ||
                    ((SelectedDevice.DeviceModel.LoopDetails != null) && SelectedDevice.DeviceModel.LoopDetails.LoopName == item.LoopName))
                {
                    LoopList.Add(item.LoopName);
                }
            }
            // For a new device count is -1 or 0, which the address setter leaves unstored, so no
            // address is preselected.
            SelectedDeviceAddress = count;
            HeaderText = count <= 0 ? "New Device" : "Edit Device";
            CreateSaveButtonText = count <= 0 ? AppResources.createproj : AppResources.save;
            // Set after LoopList is filled: a new device starts on the first listed loop, and with
            // no loop listed LoopList[0] throws; a stored one starts on its own loop. The
            // SelectedLoop setter then fills types and addresses.
            SelectedLoop = count <= 0 ? LoopList[0] : SelectedDevice.DeviceModel.LoopDetails.LoopName;
            // With no stored zones, zones 1 to 5 are offered; UpdateDeviceDefaults later needs
            // zone number 1 to exist.
            if (ZoneDetails == null || ZoneDetails.Count <= 0)
            {
                for (int i = 1; i <= 5; i++)
                {
                    ZoneDetails.Add(new ZoneDetailsModel() { ZoneNumber = i, ZoneDescription = "Zone " + i });
                }
            }
            foreach (var zone in ZoneDetails.Distinct())
            {
                // Zone number 161 is left out of the list.
                if (((ZoneDetailsModel)zone).ZoneNumber != 161)
                {
                    DeviceZoneList.Add(DatabaseUtility.FormatZoneDesciption((ZoneDetailsModel)zone));
                }
            }

            // Patterns 1 to 5 are offered when none are stored; this method does not save them.
            if (PatternDetails == null || PatternDetails.Count <= 0)
            {
                for (int i = 1; i <= 5; i++)
                {
                    PatternDetails.Add(new PatternDetailsModel() { PatternNumber = i, PatternName = "Pattern " + i });
                }
            }
            foreach (var pattern in PatternDetails.Distinct())
            {
                DevicePatternsList.Add("Pattern " + ((PatternDetailsModel)pattern).PatternNumber);
            }

            // Runs last, so the defaults it writes pass through setters that already have loops,
            // types and addresses.
            UpdateDeviceDefaults(count <= 0 ? true : false);
        }

        /// <summary>
        /// Fills in device values: a new device takes everything from the first OPT master row,
        /// while a stored one keeps its values and only zero alarms, levels and modes are filled
        /// in. It then pushes the results into the page fields.
        /// </summary>
        private void UpdateDeviceDefaults(bool isNew)
        {
            // The pattern shown defaults to 'Pattern 1'; a stored device shows the number of the
            // pattern whose Id equals its PatternID when one exists.
            var patternListForPanel = DatabaseUtility.GetAllPatterns(PanelDetails.Id);
            var selectedPattern = "Pattern 1";
            if (!isNew && patternListForPanel.Any((pattern) => ((PatternDetailsModel)pattern).Id == SelectedDevice.DeviceModel.PatternID))
            {
                selectedPattern = "Pattern " + ((PatternDetailsModel)patternListForPanel.First((pattern) => ((PatternDetailsModel)pattern).Id == SelectedDevice.DeviceModel.PatternID)).PatternNumber;
            }

            if (MasterDeviceTableDetails != null && MasterDeviceTableDetails.Any())
            {
                // The first master row with base type OPT supplies every default for a new device;
                // First throws when the table has none.
                var defaultSensorModel = MasterDeviceTableDetails.Where((device) => ((MasterDeviceTypes)device).BaseType == nameof(BaseType.OPT)).First() as MasterDeviceTypes;
                SelectedDevice.DeviceModel.AppVersion = isNew ? defaultSensorModel.AppVersion : SelectedDevice.DeviceModel.AppVersion;
                SelectedDevice.BaseType = isNew ? Enum.Parse<BaseType>(defaultSensorModel.BaseType) : SelectedDevice.BaseType;
                SelectedDevice.DeviceModel.CreatedTimeStamp = isNew ? DateTime.Now : SelectedDevice.DeviceModel.CreatedTimeStamp;
                SelectedDevice.DeviceModel.DeviceCategory = isNew ? defaultSensorModel.DeviceCategory : SelectedDevice.DeviceModel.DeviceCategory;
                SelectedDevice.DeviceModel.DeviceType = isNew ? defaultSensorModel.DType : SelectedDevice.DeviceModel.DeviceType;
                // A new device, or a stored one whose value is 0, takes DXFullAlarm from the OPT
                // row when its base type is OPT, otherwise from the first row of its own base
                // type. The three alarm values below follow the same rule, and night values use
                // the day defaults.
                SelectedDevice.DeviceModel.DFullAlarm = (isNew || SelectedDevice.DeviceModel.DFullAlarm == 0 ? (SelectedDevice.BaseType.ToString() == defaultSensorModel.BaseType ?
                    defaultSensorModel.DXFullAlarm : (((MasterDeviceTypes)MasterDeviceTableDetails.Where((device) => ((MasterDeviceTypes)device).BaseType == SelectedDevice.BaseType.ToString()).First()).DXFullAlarm)) : SelectedDevice.DeviceModel.DFullAlarm);

                SelectedDevice.DeviceModel.DPreAlarm = (isNew || SelectedDevice.DeviceModel.DPreAlarm == 0 ? (SelectedDevice.BaseType.ToString() == defaultSensorModel.BaseType ?
                    defaultSensorModel.DXPreAlarm : (((MasterDeviceTypes)MasterDeviceTableDetails.Where((device) => ((MasterDeviceTypes)device).BaseType == SelectedDevice.BaseType.ToString()).First()).DXPreAlarm)) : SelectedDevice.DeviceModel.DPreAlarm);

                // Zone 1 is the default zone; First throws when ZoneDetails has no zone 1.
                var defaultZone = DatabaseUtility.FormatZoneDesciption((ZoneDetailsModel)ZoneDetails.Where((zone) => ((ZoneDetailsModel)zone).ZoneNumber == 1).First());

                // New devices, and stored ones without a zone number above 0, show zone 1.
                SelectedDevice.FormattedZoneDescription = isNew || SelectedDevice.DeviceModel.ZoneDetails == null || SelectedDevice.DeviceModel.ZoneDetails.ZoneNumber <= 0 ? defaultZone : DatabaseUtility.FormatZoneDesciption(SelectedDevice.DeviceModel.ZoneDetails);

                SelectedDevice.DeviceModel.IsSilenceable = isNew ? defaultSensorModel.DXSilenceable : SelectedDevice.DeviceModel.IsSilenceable;

                SelectedDevice.DeviceModel.LastModifiedTimeStamp = isNew ? DateTime.Now : SelectedDevice.DeviceModel.LastModifiedTimeStamp;

                // Level and mode fall back to the OPT row's values when the device is new or the
                // value is not above 0.
                SelectedDevice.DeviceModel.level = isNew || SelectedDevice.DeviceModel.level <= 0 ? defaultSensorModel.level : SelectedDevice.DeviceModel.level;

                SelectedDevice.DeviceModel.Mode = isNew || SelectedDevice.DeviceModel.Mode <= 0 ? defaultSensorModel.Mode : SelectedDevice.DeviceModel.Mode;

                SelectedDevice.DeviceModel.NFullAlarm = (isNew || SelectedDevice.DeviceModel.NFullAlarm == 0 ? (SelectedDevice.BaseType.ToString() == defaultSensorModel.BaseType ?
                    defaultSensorModel.DXFullAlarm : (((MasterDeviceTypes)MasterDeviceTableDetails.Where((device) => ((MasterDeviceTypes)device).BaseType == SelectedDevice.BaseType.ToString()).First()).DXFullAlarm)) : SelectedDevice.DeviceModel.NFullAlarm);

                SelectedDevice.DeviceModel.NPreAlarm = (isNew || SelectedDevice.DeviceModel.NPreAlarm == 0 ? (SelectedDevice.BaseType.ToString() == defaultSensorModel.BaseType ?
                    defaultSensorModel.DXPreAlarm : (((MasterDeviceTypes)MasterDeviceTableDetails.Where((device) => ((MasterDeviceTypes)device).BaseType == SelectedDevice.BaseType.ToString()).First()).DXPreAlarm)) : SelectedDevice.DeviceModel.NPreAlarm);

                SelectedDevice.DeviceModel.PatternID = SelectedDevice.DeviceModel.PatternID;

            }

            // Runs the SelectedType setter with the stored type, which picks addresses, shows the
            // type's options and fills the alarm sliders from the values set above.
            SelectedType = SelectedDevice.MDeviceType;

            // Labels that are blank or contain 'unassigned' in any case are shown empty; saving an
            // empty label stores 'Unassigned Label' again.
            var wasAnAutoGeneratedLabel = string.IsNullOrWhiteSpace(SelectedDevice.DeviceDescription) || SelectedDevice.DeviceDescription.ToLower().Contains("unassigned");
            DeviceLabel = wasAnAutoGeneratedLabel ? string.Empty : SelectedDevice.DeviceDescription;

            AssignedZone = SelectedDevice.FormattedZoneDescription;

            AssignedPattern = selectedPattern;

            IsSounderChecked = SelectedDevice.DeviceModel.IsSounder;
            IsSilenceChecked = SelectedDevice.DeviceModel.IsSilenceable;

            // A level or mode of 0 is shown as 1, the first list entry.
            AssignedLevel = "Level " + (SelectedDevice.DeviceModel.level == 0 ? 1 : SelectedDevice.DeviceModel.level);
            AssignedMode = "Mode " + (SelectedDevice.DeviceModel.Mode == 0 ? 1 : SelectedDevice.DeviceModel.Mode);
        }

        #endregion

        /// <summary>
        /// The Pluto device types stored as detectors, as a read panel stores them; the others are
        /// modules.
        /// </summary>
        private static readonly DeviceType[] PlutoDetectorTypes = { DeviceType.Optical_Smoke, DeviceType.Heat_Sensor, DeviceType.Multi_Sensor, DeviceType.ION_Smoke_Sensor, DeviceType.Beam_Sensor, DeviceType.Duct_Sensor };

        /// <summary>
        /// The Pluto device types a new device can be given, by the type text the panel shows.
        /// </summary>
        private readonly Dictionary<string, DeviceType> plutoDeviceTypes = new Dictionary<string, DeviceType>();

        /// <summary>
        /// Whether the device is one of a Pluto panel: a stored detector or module, or a new one
        /// the Pluto panel's page hands over.
        /// </summary>
        private bool IsPlutoDevice => PanelDetails?.PanelPlutoModel != null;

        /// <summary>
        /// Whether the Pluto device is a new one, not yet stored as a detector or module.
        /// </summary>
        private bool IsNewPlutoDevice => string.IsNullOrEmpty(SelectedDevice.DetectorDeviceModel.DeviceAddress) && string.IsNullOrEmpty(SelectedDevice.ModulesDeviceModel.DeviceAddress);

        /// <summary>
        /// Shows a device of a Pluto panel: a stored one with its loop, type and address as they
        /// are, a new one with the panel's loops, the Pluto device types and the free addresses of
        /// its loop; its label and its zone out of the panel's zones in the Pluto store.
        /// </summary>
        private void InitializePlutoDevice(DeviceDetailsViewModel device)
        {
            SelectedDevice = device;
            // New or edit is decided by whether either Pluto model already has an address.
            HeaderText = IsNewPlutoDevice ? "New Device" : "Edit Device";
            CreateSaveButtonText = IsNewPlutoDevice ? AppResources.createproj : AppResources.save;
            // A stored device with a detector address is a detector; otherwise its module model
            // carries the loop.
            bool isDetector = !string.IsNullOrEmpty(device.DetectorDeviceModel.DeviceAddress);
            // None of the non-Pluto options apply: action, level, mode, pattern, latching, the
            // output flags and detection mode are all hidden.
            IsActionVisible = IsLevelVisible = IsModeVisible = IsPatternNoVisible = false;
            IsLatchingVisible = IsSounderVisible = IsSilenceVisible = IsEvacuationVisible = IsPulseVisible = IsMonitorVisible = IsDetectionModeVisible = false;
            if (IsNewPlutoDevice)
            {
                // Builds the type picker from every DeviceType except UNASSIGNED, keyed by the
                // type text a DeviceDetailsViewModel shows for it; SavePlutoDeviceAsync maps the
                // picked text back through this dictionary. Types that share a text keep the last
                // one.
                foreach (DeviceType type in Enum.GetValues(typeof(DeviceType)).Cast<DeviceType>().Where(t => t != DeviceType.UNASSIGNED))
                {
                    plutoDeviceTypes[new DeviceDetailsViewModel(new ModulesModel()) { PlutoModulesBaseType = type }.MDeviceType] = type;
                }
                // The picker shows the dictionary's keys.
                DeviceTypeList = new ObservableCollection<string>(plutoDeviceTypes.Keys);
                LoopList = new ObservableCollection<string>(PanelDetails.ListofLoops.Select(l => l.LoopName));
                DeviceAddressEnabled = true;
                // Goes through the SelectedLoop setter, which lists the loop's free addresses and
                // clears the address choice.
                SelectedLoop = device.DetectorDeviceModel.LoopDetails.LoopDescription;
            }
            else
            {
                // Edit mode fixes loop, type and address to the stored ones. Each list holds a
                // single entry, and the backing fields are written directly to skip setter side
                // effects, with change notices raised by hand.
                var loop = isDetector ? device.DetectorDeviceModel.LoopDetails : device.ModulesDeviceModel.LoopDetails;
                LoopList.Add(loop.LoopDescription);
                selectedLoop = loop.LoopDescription;
                RaisePropertyChanged(() => SelectedLoop);
                DeviceTypeList.Add(device.MDeviceType);
                selectedType = device.MDeviceType;
                RaisePropertyChanged(() => SelectedType);
                DeviceAddressList = new ObservableCollection<int> { int.Parse(device.DeviceAddress) };
                SelectedDeviceAddress = int.Parse(device.DeviceAddress);
                DeviceAddressEnabled = false;
            }
            // Zones come from the Pluto store for the panel's model and type variant, formatted
            // with the flag false, the same form SavePlutoDeviceAsync compares against.
            foreach (var zone in DatabaseUtility.GetAllZoneDetails(PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant))
            {
                DeviceZoneList.Add(DatabaseUtility.FormatZoneDesciption((Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel)zone, false));
            }
            // A new device starts on the first zone, or on null when there is none.
            AssignedZone = IsNewPlutoDevice ? DeviceZoneList.FirstOrDefault() : device.FormattedZoneDescription;
            var wasAnAutoGeneratedLabel = string.IsNullOrWhiteSpace(device.DeviceDescription) || device.DeviceDescription.ToLower().Contains("unassigned");
            DeviceLabel = wasAnAutoGeneratedLabel ? string.Empty : device.DeviceDescription;
        }

        /// <summary>
        /// Offers the addresses (1 to 199) that no detector or module of the selected loop holds
        /// in the Pluto store.
        /// </summary>
        private void ShowFreePlutoAddresses()
        {
            // First throws when no loop has the selected name.
            var loop = PanelDetails.ListofLoops.First(l => l.LoopName == SelectedLoop).LoopPlutoModel;
            // Each stored device gives its detector address, or its module address when it is not
            // a detector; both are parsed as integers.
            var usedAddresses = DatabaseUtility.GetListOfDevices(loop).Select(d => int.Parse((d as DetectorsModel)?.DeviceAddress ?? ((ModulesModel)d).DeviceAddress));
            // Example: with addresses 1, 2 and 5 in use, the list is 3, 4 and 6 to 199.
            DeviceAddressList = new ObservableCollection<int>(Enumerable.Range(1, 199).Except(usedAddresses));
            // Clears the choice on the field, so the setter's colour reset is skipped, and the
            // check that follows leaves Save disabled until an address is picked.
            selectedDeviceAddress = 0;
            RaisePropertyChanged(() => SelectedDeviceAddress);
            EnableOrDisableSave();
        }

        /// <summary>
        /// Saves the label and zone of a Pluto panel's device to the Pluto store; a new device is
        /// stored as a detector or module of the selected loop at the selected address.
        /// </summary>
        private async Task SavePlutoDeviceAsync()
        {
            IsBusy = true;
            // Captured before the models get addresses below, because IsNewPlutoDevice turns false
            // as soon as one does, and both the save operation and the message depend on the
            // original answer.
            bool isNew = IsNewPlutoDevice;
            if (isNew)
            {
                var loop = PanelDetails.ListofLoops.First(l => l.LoopName == SelectedLoop).LoopPlutoModel;
                // Maps the picked type text back to its DeviceType; text not built by
                // InitializePlutoDevice throws.
                var type = plutoDeviceTypes[SelectedType];
                // Detector types get a new detector model, every other type a module model, both
                // on the selected loop at the chosen address.
                if (PlutoDetectorTypes.Contains(type))
                    SelectedDevice.DetectorDeviceModel = new DetectorsModel { LoopId = loop.Id, LoopDetails = loop, DeviceAddress = SetDeviceAddress(SelectedDeviceAddress) };
                else
                    SelectedDevice.ModulesDeviceModel = new ModulesModel { LoopId = loop.Id, LoopDetails = loop, DeviceAddress = SetDeviceAddress(SelectedDeviceAddress) };
                SelectedDevice.PlutoModulesBaseType = type;
            }
            // Finds the stored zone whose formatted text equals AssignedZone; with no match the
            // device's zone is left as it was.
            var zone = DatabaseUtility.GetAllZoneDetails(PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant).Cast<Honeywell.EVVOTRO.Tools.PlutoModels.Model.ZoneModel>()
                .FirstOrDefault(z => DatabaseUtility.FormatZoneDesciption(z, false) == AssignedZone);
            SelectedDevice.DeviceDescription = string.IsNullOrWhiteSpace(DeviceLabel) ? "Unassigned Label" : DeviceLabel;
            if (zone != null)
            {
                // The zone id goes on whichever model carries the address: the module model when
                // the detector has none.
                if (string.IsNullOrEmpty(SelectedDevice.DetectorDeviceModel.DeviceAddress))
                    SelectedDevice.ModulesDeviceModel.ZoneId = zone.Id;
                else
                    SelectedDevice.DetectorDeviceModel.ZoneId = zone.Id;
                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(SelectedDevice, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant, zone);
            }
            List<DeviceDetailsViewModel> listOfDevices = new List<DeviceDetailsViewModel> { SelectedDevice };
            await Task.Run(() =>
            {
                // Saves a new device or updates a stored one, passing the panel's type variant.
                DatabaseUtility.PerformDeviceCUDOperation(ref listOfDevices, isNew ? DatabaseUtility.DatabaseOperation.Save : DatabaseUtility.DatabaseOperation.Update, PanelDetails.PanelTypeVariant);
            });
            await NavigationService.NavigateBackAsync();

            // Listeners get the same message names as from the non-Pluto save.
            MessagingCenter.Send<List<DeviceDetailsViewModel>>(listOfDevices, isNew ? "DeviceAdded" : "DeviceEdited");
            IsBusy = false;
        }

        #region Default Constructor

        /// <summary>
        /// Does nothing; all state is set up in InitializeAsync.
        /// </summary>
        public CreateOrEditDevicePageViewModel()
        {
        }

        #endregion
    }
}
