/*
 * Loads a panel's zones and builds their list rows, switches the page between the Zones and Prg
 * Zones tabs, and copies programmable-zone maps between output modules. Zone records are read on a
 * worker thread, and the sorted rows are published on the UI thread. A zone edit returns through a
 * MessagingCenter message that triggers a reload. Copy keeps a module's map in shared fields and
 * sets a flag, and a later paste re-keys that map to the chosen module and saves it, so copy must
 * come first. The other members are bindable flags, whose setters also notify the computed
 * properties that depend on them, and command properties.
 */
using Acr.UserDialogs;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.PopupControl;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.StoreReview;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {

        #region Zone
        /// <summary>
        /// Pluto zone selected command
        /// </summary>
        /// <value>The zone item selected command.</value>
        public ICommand ZoneItemSelectedCommand
        {
            // A new command is built on every read of this getter; it forwards the tapped zone row
            // to OnZoneItemSelected and awaits it inside the async lambda.
            get { return new Command<ZoneDetailsViewModel>(async (obj) => { await OnZoneItemSelected(obj); }); }
        }

        /// <summary>
        /// Zone header layout height configuration
        /// </summary>
        public GridLength ZoneHeaderHight
        {
            get { return zoneHeaderHight; }
            set
            {
                zoneHeaderHight = value;
                RaisePropertyChanged(() => ZoneHeaderHight);
            }
        }

        /// <summary>
        /// set visibility for 1st bar option
        /// </summary>
        public bool ZoneBarVisibility
        {
            get
            {
                return zoneBarVisibility;
            }

            set
            {
                zoneBarVisibility = value;
                RaisePropertyChanged(() => ZoneBarVisibility);
            }
        }

        public Font ZoneListFont
        {
            get
            {
                return zoneListFont;
            }
            set
            {
                zoneListFont = value;
                // The change notice is raised by the property-name string, so this string must
                // stay equal to the property name or bound views stop updating.
                OnPropertyChanged("ZoneListFont");
            }
        }

        /// <summary>
        /// Gets the zones.
        /// </summary>
        /// <returns>The zones.</returns>
        async Task GetZones()
        {
            // Resets the list to a bold 14-point system font and shows the zone bar and list
            // before reloading; UpdateZone reaches here after a zone edit, so the refreshed list
            // appears in this state.
            ZoneListFont = (Font.SystemFontOfSize(14)).WithAttributes(FontAttributes.Bold);
            ZoneBarVisibility = true;
            IsZonesListPageVisible = true;
            await PopupZoneViewModel();

        }

        /// <summary>
        /// Loads the zone list of the panel
        /// </summary>
        /// <returns>The zone view model.</returns>
        async Task PopupZoneViewModel()
        {
            // The two lists have names that differ only in case: the lower-case one collects row
            // view models, and the upper-case one receives the raw records from storage.
            List<ZoneDetailsViewModel> listOfZonesForPanel = new List<ZoneDetailsViewModel>(); ;
            List<BaseDataModel> ListOfZonesForPanel = new List<BaseDataModel>();
            // Storage reads and row building run on a worker thread; only the final
            // ObservableCollection swap is posted back to the UI thread.
            await Task.Run(() =>
            {
                // The persistence layer dispatches by method name, so the string must match a
                // method on ZoneDataAccess; the result is cast to List<BaseDataModel>, and each
                // element is cast to ZoneModel below.
                ListOfZonesForPanel = (List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess),
                    "GetZonesByPanelIdApp", new object[] {
                        PanelDetails.PanelPlutoModel.Id });
                // Zone numbers in this list are passed as a flag to FormatZoneDesciption, so those
                // zones get a differently formatted full name.
                List<int> listOfFanControlFlags = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetDuctDectorZonesNumbersByPanelId",
                    new object[] { PanelDetails.PanelPlutoModel.Id }) as List<int>;
                // Records with an Id of zero or less are skipped before any zone-number check.
                foreach (var listzone in ListOfZonesForPanel.Where(a => a.Id > 0))
                {
                    // Zone number 0 and the value held in maxZonePlus are left out, so only the
                    // other numbered zones become rows.
                    if (((ZoneModel)listzone).ZoneNumber != maxZonePlus && ((ZoneModel)listzone).ZoneNumber != 0)
                    {
                        var zoneDetailsPlutoModel = new ZoneDetailsViewModel((ZoneModel)listzone);
                        zoneDetailsPlutoModel.ZoneDetailsPlutoModel.ZoneNumber = ((ZoneModel)listzone).ZoneNumber;
                        zoneDetailsPlutoModel.ZoneDetailsPlutoModel.ZoneDescription = ((ZoneModel)listzone).ZoneDescription;
                        zoneDetailsPlutoModel.ZoneFullName = DatabaseUtility.FormatZoneDesciption((ZoneModel)listzone, listOfFanControlFlags.Contains(((ZoneModel)listzone).ZoneNumber));
                        zoneDetailsPlutoModel.ZoneDetailsPlutoModel.Detectors = ((ZoneModel)listzone).Detectors;
                        zoneDetailsPlutoModel.ZoneDetailsPlutoModel.Modules = ((ZoneModel)listzone).Modules;
                        // A null Detectors or Modules list counts as zero. For example, 3
                        // detectors and null modules give 3, shown as "3 Devices"; exactly one
                        // device uses the singular "1 Device".
                        int Deviceconut = ((((ZoneModel)listzone).Detectors == null) ? 0 : ((ZoneModel)listzone).Detectors.Count)
                            + ((((ZoneModel)listzone).Modules == null) ? 0 : ((ZoneModel)listzone).Modules.Count);
                        zoneDetailsPlutoModel.DeviceCount = Deviceconut;
                        if (Deviceconut == 0)
                            zoneDetailsPlutoModel.DeviceCountText = "0 Devices";
                        else if (Deviceconut == 1)
                            zoneDetailsPlutoModel.DeviceCountText = "1 Device";
                        else
                            zoneDetailsPlutoModel.DeviceCountText = Deviceconut + " Devices";
                        zoneDetailsPlutoModel.ZoneDetailsPlutoModel.PanelId = ((ZoneModel)listzone).PanelId;
                        zoneDetailsPlutoModel.ZoneDetailsPlutoModel.Id = ((ZoneModel)listzone).Id;
                        listOfZonesForPanel.Add(zoneDetailsPlutoModel);

                    }
                }
                // The collection swap is queued on the UI thread, not run inline, so when the
                // awaited Task.Run completes the new ListOfZones may not be assigned yet; code
                // that reads ListOfZones right after awaiting this method can still see the
                // previous list.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Rows are sorted by zone number here, so zones read as 5, 2, 9 display as 2,
                    // 5, 9; the count text is built from the same collection, e.g. 12 rows give
                    // "12 zones".
                    listOfZonesForPanel = listOfZonesForPanel.OrderBy(d => d.ZoneDetailsPlutoModel.ZoneNumber).ToList();
                    ListOfZones = new ObservableCollection<ZoneDetailsViewModel>(listOfZonesForPanel);
                    ZoneListcount = ListOfZones.Count().ToString() + " zones";
                });
            });
        }

        /// <summary>
        /// Gets the device view model.
        /// </summary>
        /// <returns>The device view model.</returns>
        /// <param name="listDeviceModel">List device model.</param>
        private ObservableCollection<DeviceDetailsViewModel> GetDeviceViewModel(List<DeviceDetailModel> listDeviceModel)
        {
            List<DeviceDetailsViewModel> listDevice = new List<DeviceDetailsViewModel>();
            // Builds one row per device in input order, and a null list throws at this foreach. A
            // device without ZoneDetails gets an empty zone description, and DatabaseUtility then
            // fills the formatted zone label from the panel's id and variant.
            foreach (var deviceModel in listDeviceModel)
            {
                var viewModel = new DeviceDetailsViewModel(deviceModel);
                viewModel.SelectedType = deviceModel.DeviceType;
                viewModel.Zone = deviceModel.ZoneDetails != null ? deviceModel.ZoneDetails.ZoneDescription : "";
                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(viewModel, panelDetails.PanelPlutoModel.Id, panelDetails.PanelTypeVariant);
                listDevice.Add(viewModel);
            }
            return listDevice.ToObservableCollection();
        }

        /// <summary>
        /// Gets all devices.
        /// </summary>
        /// <returns>The all devices.</returns>
        private ObservableCollection<DeviceDetailsViewModel> GetAllDevices()
        {
            // Flattens every zone's devices into one list, with zones in ListOfZones order and
            // detectors before modules within each zone. It reads ListOfZones as last published by
            // PopupZoneViewModel, so devices of zones filtered out there (number 0 or maxZonePlus)
            // are not included.
            List<BaseDataModel> listOfDevices = new List<BaseDataModel>();
            List<DeviceDetailsViewModel> listOfAllDeviceModels = new List<DeviceDetailsViewModel>();
            foreach (ZoneDetailsViewModel zoneViewModel in ListOfZones)
            {
                // Null and empty lists are both skipped, so a zone without devices adds nothing.
                if (zoneViewModel.ZoneDetailsPlutoModel.Detectors != null && zoneViewModel.ZoneDetailsPlutoModel.Detectors.Count > 0)
                {
                    listOfDevices.AddRange(zoneViewModel.ZoneDetailsPlutoModel.Detectors);
                }

                if (zoneViewModel.ZoneDetailsPlutoModel.Modules != null && zoneViewModel.ZoneDetailsPlutoModel.Modules.Count > 0)
                {
                    listOfDevices.AddRange(zoneViewModel.ZoneDetailsPlutoModel.Modules);
                }
            }

            foreach (BaseDataModel deviceModel in listOfDevices)
            {
                // Each detector or module is only wrapped as a DeviceDetailsViewModel; unlike
                // GetDeviceViewModel, no type or zone label is filled in.
                listOfAllDeviceModels.Add(new DeviceDetailsViewModel(deviceModel));
            }

            return listOfAllDeviceModels.ToObservableCollection();
        }

        #endregion
        #region TabCommand
        /// <summary>
        /// Layout flags are set first and the zone list is reloaded. SetBarDisable then hides the
        /// other pages before the zones page and list are made visible. IsLoadingText is set at the
        /// start and cleared at the end of the whole sequence.
        /// </summary>
        public async Task ZonesTabCommandAsync()
        {
            IsHeaderLayoutVisible = true;
            IsSelectedDevicesLayoutVisible = false;
            IsMoreButtonEnabled = false;
            MoreIconImage = "Moreverticaldisabled.png";
            IsLoadingText = true;
            IsSearchImageVisible = false;
            IsAddButtonEnabled = true;
            // A 70-unit header row leaves room for the zone header; the Prg Zones tab reduces it
            // to a single unit.
            ZoneHeaderHight = new GridLength(70);
            await PopupZoneViewModel();
            SetBarDisable();
            ZoneListFont = (Font.SystemFontOfSize(14)).WithAttributes(FontAttributes.Bold);
            ZoneBarVisibility = true;
            IsZonesListPageVisible = true;
            IsZonesPageVisible = true;
            SegmentcontrolSelectedItem = 0;
            InputModulesdetailsPageVisible = false;
            OutputModulesdetailsPageVisible = false;
            IsIOModulesPageVisible = false;
            IsHeaderInfoLayoutVisible = false;
            IsHeaderLayoutVisible = true;
            IsSearchLayoutVisible = false;
            IsLogZonePageVisible = false;
            IsLoadingText = false;
        }
        public ICommand ProgZoneTabCommand
        {
            get { return new Command(async () => await ProgZoneTabCommandAsync()); }
        }

        public async Task ProgZoneTabCommandAsync()
        {
            try
            {
                IsLoadingText = true;
                IsProgZonePageVisible = true;
                // Devices load before zones, and both finish before the filters are cleared and
                // the page flags switch, so the Prg Zones page opens with unfiltered, current
                // data.
                await PopupDevices();
                await PopupZoneViewModel();
                ProgZoneFilters.Clear();
                IsFilterVisible = false;
                IsHeaderLayoutVisible = true;
                IsSelectedDevicesLayoutVisible = false;
                IsMoreButtonEnabled = false;
                MoreIconImage = "Moreverticaldisabled.png";
                IsSearchImageVisible = false;
                IsAddButtonEnabled = false;
                IsDevicePageVisible = false;
                IsZonesPageVisible = false;
                IsEventsPageVisible = false;
                IsLogZonePageVisible = false;
                IsDeviceGridVisible = false;
                IsAddImageVisible = false;
                IsRefreshImageVisible = false;
                // Both bar indicators are hidden, and the zone header row is reduced to one
                // absolute unit of height on this page.
                Bar1Visibility = Bar2Visibility = false;
                ZoneHeaderHight = new GridLength(1, GridUnitType.Absolute);
                IsLoadingText = false;
                InputModulesdetailsPageVisible = false;
                OutputModulesdetailsPageVisible = false;
                IsIOModulesPageVisible = false;
                IsHeaderInfoLayoutVisible = false;
                IsHeaderLayoutVisible = true;
                IsSearchLayoutVisible = false;
                FilterText = string.Empty;
                IsLoadingText = false;
            }
            catch (Exception ex)
            {
                // A failure in either load or in the flag changes is logged with its stack trace
                // and sent to App Center Crashes, and the loading flag is cleared so the indicator
                // does not stay on.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "LogicsTabCommandAsync exception: " + ex.StackTrace);
                Crashes.TrackError(ex);
                IsLoadingText = false;
            }
        }
        public ICommand MoreInfoProgZoneCommand
        {
            get { return new Command<DeviceDetailsViewModel>(MoreInfoProgZoneCommandAsync); }
        }
        /// <summary>
        /// Opens the menu for a tapped output-module row. The module becomes ProgZoneModule, and
        /// its programmable-zone map is read fresh from storage on the calling thread. The menu
        /// offers Copy while nothing is held and Paste once a copy exists.
        /// </summary>
        private void MoreInfoProgZoneCommandAsync(DeviceDetailsViewModel value)
        {

            ProgZoneModule = value;
            ProgZoneModule.ListOfProgZonesTypes = new ObservableCollection<ProgZoneMapModel>((List<ProgZoneMapModel>)DataPersistence.PersistenceInstance.PerformOperation<ProgZoneMapModel>(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", new object[] { value.ModulesDeviceModel.Id }));
            if (!isProgzoneCopied)
            {
                // Outside iOS the menu is a native popup anchored on the tapped control, which
                // must be a Xamarin.Forms View or the cast throws; iOS shows an action sheet with
                // a cancel button instead.
                if (Device.RuntimePlatform != Device.iOS)
                {
                    var menuOptions = new Dictionary<string, Action>();
                    menuOptions.Add("Copy Prg Zones", CopyProgZonesCommand);
                    View view = (View)value.SelectedControl;
                    DependencyService.Get<INativePopup>().DisplayNativePopup(view, menuOptions);
                }
                else
                {
                    UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                       .Add("Copy Prg Zones", CopyProgZonesCommand)
                       .SetCancel());
                }
            }
            else
            {
                // Same platform split as the copy branch, with Paste as the only action.
                if (Device.RuntimePlatform != Device.iOS)
                {
                    var menuOptions = new Dictionary<string, Action>();
                    menuOptions.Add("Paste Prg Zones", PasteProgZonesCommand);
                    View view = (View)value.SelectedControl;
                    DependencyService.Get<INativePopup>().DisplayNativePopup(view, menuOptions);
                }
                else
                {
                    UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                       .Add("Paste Prg Zones", PasteProgZonesCommand)
                       .SetCancel());
                }
            }
        }

        private void CopyProgZonesCommand()
        {
            // Copy requires an assigned map. The check compares against the exact fallback text
            // from GetProgZonesText, trailing space included, so the two strings must change
            // together.
            if (ProgZoneModule.ProgZonesText != "No Prg Zone assigned ")
            {
                isProgzoneCopied = true;
                CopiedProgZoneModule = ProgZoneModule.ProgZonesText;
                CopiedProgZoneModuleHeight = ProgZoneModule.ProgZoneDeviceGridHeight;
                // The module's own collection is stored, not a copy, together with its text and
                // row height; the toast names the source by address, loop and device type.
                CopiedProgZoneMapModel = ProgZoneModule.ListOfProgZonesTypes;
                DialogService.ShowToast("Prg zone copied from M" + ProgZoneModule.DeviceAddress + " L" + ProgZoneModule.LoopNumber.ToString() + " " + ProgZoneModule.MDeviceType);
            }
            else
            {
                DialogService.ShowToast("Prg zone is not assigned to " + ProgZoneModule.DeviceAddress + " L" + ProgZoneModule.LoopNumber.ToString() + " " + ProgZoneModule.MDeviceType);
            }
        }
        private void PasteProgZonesCommand()
        {
            // Clearing the flag first makes the next menu offer Copy again, so each copy can be
            // pasted once.
            isProgzoneCopied = false;
            ProgZoneModule.ProgZonesText = CopiedProgZoneModule;
            ProgZoneModule.ProgZoneDeviceGridHeight = CopiedProgZoneModuleHeight;
            // The target's current list is cleared and then replaced by the copied collection,
            // after every copied item's ModuleID is set to the target module's Id, so the copied
            // entries are now keyed to the target.
            ProgZoneModule.ListOfProgZonesTypes.Clear();
            foreach (var item in CopiedProgZoneMapModel)
            {
                item.ModuleID = ProgZoneModule.ModulesDeviceModel.Id;
            }
            ProgZoneModule.ListOfProgZonesTypes = CopiedProgZoneMapModel;

            // The re-keyed entries are written in one SaveAll call before the success toast is
            // shown.
            DataPersistence.PersistenceInstance.PerformOperation<ProgZoneMapModel>(typeof(ProgZoneDataAccess), "SaveAll", new object[] { CopiedProgZoneMapModel.ToList() });
            DialogService.ShowToast("Prg zone is pasted successfully");
        }

        /// <summary>
        /// Sets the module's ProgZonesText from its programmable zones, one line per kind, and
        /// grows its row by 20 for each line after the first.
        /// </summary>
        private void AssignProgZonesTextandHeight(DeviceDetailsViewModel module)
        {
            module.ProgZonesText = GetProgZonesText(module.ListOfProgZonesTypes);
            // A two-line text, such as a Pulse line and a Delay line, gives 70 + 20 × 2 = 110; the
            // single-line fallback text gives 90.
            module.ProgZoneDeviceGridHeight = 70 + (20 * module.ProgZonesText.Split('\n').Length);
        }

        /// <summary>
        /// Handles "OutPutModuleEdited": the module's programmable zones were just saved.
        /// </summary>
        private void OnOutPutModuleEdited(DeviceDetailsViewModel module)
        {
            // Recomputes text and height from the module's ListOfProgZonesTypes as it stands, so
            // that list must already hold the saved map.
            AssignProgZonesTextandHeight(module);
        }

        /// <summary>
        /// Shows the programmable zones of the selected onboard output, when it is opened and
        /// after "OnBoardOutPutModuleEdited" saved them.
        /// </summary>
        private void OnBoardOutPutModuleEdited(List<ProgZoneMapModel> progZones)
        {
            ProgZonesText = GetProgZonesText(progZones);
            // The base here is 30 instead of the 70 used for module rows, so two lines give 30 +
            // 40 = 70; the results go to the page's own ProgZonesText and
            // ProgZoneDeviceGridHeight, not to a module.
            ProgZoneDeviceGridHeight = 30 + (20 * ProgZonesText.Split('\n').Length);
        }

        /// <summary>
        /// Lists programmable zones by kind, in the words the filter looks for, e.g. "ON : 1, 2" or
        /// "Delay : 4", or "No Prg Zone assigned " for none.
        /// </summary>
        private static string GetProgZonesText(IEnumerable<ProgZoneMapModel> progZones)
        {
            // Grouping keeps the order in which each type first appears, and the zone order within
            // each type. For example, Pulse 3, Delay 4, Pulse 5 gives a "Pulse : 3, 5" line, then
            // a "Delay : 4" line. Types without a label in the switch print their enum name, and a
            // null argument throws from GroupBy.
            var lines = progZones.GroupBy(zone => zone.ProgZonesType).Select(kind => (kind.Key switch
            {
                ProgZoneType.PULSE => "Pulse",
                ProgZoneType.DELAYED => "Delay",
                ProgZoneType.COINCIDENCE => "Coincide",
                ProgZoneType.COINCIDENCEX3 => "Coincidex3",
                ProgZoneType.OFF => "Off",
                _ => kind.Key.ToString()
            }) + " : " + string.Join(", ", kind.Select(zone => zone.ProgZonesNumber)));
            // The query is deferred, so Any and Join each enumerate the input; an empty input
            // yields the fallback text, whose trailing space the copy check relies on.
            return lines.Any() ? string.Join("\n", lines) : "No Prg Zone assigned ";
        }

        /// <summary>
        /// Hides the prog zone, device and event pages and the device grid, and shows the add icon;
        /// ZonesTabCommandAsync calls it after the zone reload so that only the zones page remains.
        /// </summary>
        private void SetBarDisable()
        {
            IsProgZonePageVisible = false;
            IsDevicePageVisible = false;
            IsEventsPageVisible = false;
            IsDeviceGridVisible = false;
            IsAddImageVisible = true;
            IsRefreshImageVisible = false;
        }
        #endregion


        #region Zone
        /// <summary>
        /// Ons the zone item selected async.
        /// </summary>
        /// <returns>The zone item selected async.</returns>
        /// <param name="obj">Object.</param>
        private async Task OnZoneItemSelected(ZoneDetailsViewModel obj)
        {
            // Taps act only while the zones page is shown. The AddButtonDisable check lets the
            // handler continue only when that flag is true, and the flag stays true afterwards.
            if (IsZonesPageVisible)
            {
                if (!AddButtonDisable)
                    return;
                AddButtonDisable = true;
                IsLoadingText = true;
                // The zone editor receives the devices of all listed zones, gathered from the
                // current ListOfZones.
                obj.ListOfAllDevicesViewModel = GetAllDevices();
                // The subscription is made before navigating, so the editor's ZoneDetails message
                // reaches UpdateZone, which removes it again; IsLoadingText is cleared only after
                // navigation completes.
                MessagingCenter.Subscribe<ZoneDetailsViewModel>(this, "ZoneDetails", async (zoneobj) => await UpdateZone(zoneobj));
                await NavigationService.NavigateToAsync(typeof(AddZonePageViewModel), obj, PanelDetails, true);
                IsLoadingText = false;
            }
        }
        /// <summary>
        /// Updates the zone.
        /// </summary>
        /// <returns>The zone.</returns>
        /// <param name="obj">Object.</param>
        private async Task UpdateZone(ZoneDetailsViewModel obj)
        {
            // The handler unsubscribes before the list is reloaded, so a zone opened while the
            // reload runs keeps its own subscription. Each edit has exactly one in effect.
            MessagingCenter.Unsubscribe<ZoneDetailsViewModel>(this, "ZoneDetails");
            // GetZones resets the list font and visibility flags and then reloads the zones
            // through PopupZoneViewModel.
            await GetZones();
        }
        #endregion

        #region  Config Zones

        /// <summary>
        /// Silence
        /// </summary>
        /// <value>The is silence checked.</value>
        public bool IsSilenceChecked
        {
            get { return isSilenceChecked; }
            set
            {
                isSilenceChecked = value;
                RaisePropertyChanged(() => IsSilenceChecked);
            }
        }


        /// <summary>
        /// Fire trip latching
        /// </summary>
        /// <value>The is fire trip latching checked.</value>
        public bool IsFireTripLatchingChecked
        {
            get { return isFireTripLatchingChecked; }
            set
            {
                isFireTripLatchingChecked = value;
                RaisePropertyChanged(() => IsFireTripLatchingChecked);

            }
        }

        public int LogicZoneNumber
        {
            get { return logicZoneNumber; }
            set
            {
                // The setter also raises the four properties computed from this number. For
                // example, 3 with supervisory off gives "Assigned to Logic Zone 3",
                // IsLogicZoneVisible true and IsProgrammableZonesVisible false; a value of 0 or
                // less swaps those two visibilities.
                logicZoneNumber = value;
                RaisePropertyChanged(() => LogicZoneNumber);
                RaisePropertyChanged(() => LogicZoneText);
                RaisePropertyChanged(() => IsAssignedToLogicZone);
                RaisePropertyChanged(() => IsProgrammableZonesVisible);
                RaisePropertyChanged(() => IsLogicZoneVisible);
            }
        }

        public string LogicZoneText
        {
            get { return string.Format("Assigned to Logic Zone {0}", LogicZoneNumber); }
        }

        public bool IsAssignedToLogicZone
        {
            get { return LogicZoneNumber > 0; }
        }

        /// <summary>
        /// With supervisory checked, both the programmable-zone and logic-zone sections are hidden;
        /// otherwise exactly one of them is shown, chosen by IsAssignedToLogicZone.
        /// </summary>
        public bool IsProgrammableZonesVisible
        {
            get { return !IsSupervisoryChecked && !IsAssignedToLogicZone; }
        }

        public bool IsLogicZoneVisible
        {
            get { return !IsSupervisoryChecked && IsAssignedToLogicZone; }
        }

        public bool IsFireTripLatchingVisible
        {
            get
            {
                // True only for the two PLUS panel variants named here, in relay mode, with
                // supervisory off; a null PanelDetails makes both comparisons false, so the result
                // is false.
                return (PanelDetails?.PanelTypeVariant == PanelVariant.MXPTS_PLUS_PANEL ||
                        PanelDetails?.PanelTypeVariant == PanelVariant.MXPTM_PLUS_PANEL) && IsRelayMode && !IsSupervisoryChecked;
            }
        }

        public bool IsULPanel
        {
            get { return isULPanel; }
            set
            {
                isULPanel = value;
                RaisePropertyChanged(() => IsULPanel);
            }
        }


        public bool IsSupervisoryChecked
        {
            get { return isSupervisoryChecked; }
            set
            {

                // Raises every property computed from the supervisory flag, so the fire-trip,
                // programmable-zone and logic-zone sections refresh together.
                isSupervisoryChecked = value;
                RaisePropertyChanged(() => IsSupervisoryChecked);
                RaisePropertyChanged(() => IsFireTripLatchingVisible);
                RaisePropertyChanged(() => IsProgrammableZonesVisible);
                RaisePropertyChanged(() => IsLogicZoneVisible);
            }
        }

        public bool IsEvacuationChecked
        {
            get { return isEvacuationChecked; }
            set
            {
                isEvacuationChecked = value;
                RaisePropertyChanged(() => IsEvacuationChecked);
            }
        }

        public bool IsPulseChecked
        {
            get { return isPulseChecked; }
            set
            {
                isPulseChecked = value;
                RaisePropertyChanged(() => IsPulseChecked);
            }
        }
        #endregion

        #region Save Input
        /// <summary>
        /// Like the other command properties here, each read returns a new Command bound to the
        /// handler.
        /// </summary>
        public ICommand SaveInputCommand
        {
            get { return new Command(SaveInputCommandAsync); }
        }
        #endregion
        #region SaveOutput
        public ICommand SaveOutputCommand
        {
            get { return new Command(SaveOutputCommandAsync); }
        }
        #endregion

        #region IO- Input & Output


        public ICommand Loop1Command
        {

            get { return new Command(DisplayLoop1); }
        }
        public ICommand Loop2Command
        {

            get { return new Command(DisplayLoop2); }
        }
        public ICommand Loop3Command
        {

            get { return new Command(DisplayLoop3); }
        }
        public ICommand Loop4Command
        {

            get { return new Command(DisplayLoop4); }
        }
        public ICommand ItemSelectedCommand
        {
            get { return new Command<object>(async (sender) => { await OnSelectItem(sender); }); }
        }
        public ICommand OnboardInputSelectedCommand
        {
            get { return new Command<object>(OnboardInputSelectedCommandasync); }
        }
        public ICommand OnboardOutputSelectedCommand
        {
            get { return new Command<object>(OnboardOutputSelectedCommandasync); }
        }
        public ICommand OnBoardInputCommand
        {
            get { return new Command(OnBoardInputCommandasync); }
        }
        public ICommand OnBoardOutputCommand
        {
            get { return new Command(OnBoardOutputCommandasync); }
        }
        #endregion
        /// <summary>
        /// Typed with the device communicator's own ICommand, fully qualified because
        /// System.Windows.Input.ICommand is also imported; unlike the other commands, it is a
        /// settable auto-property.
        /// </summary>
        public Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator.ICommand LoadCharactersCommand { get; set; }
        public ICommand EditprogzoneCommand
        {
            get { return new Command<object>(async (sender) => { await EditprogzoneCommandasync(sender); }); }
        }

        public ICommand ProgZoneItemSelectedCommand
        {
            get { return new Command<object>(async (sender) => { await OnProgZoneSelectItem(sender); }); }
        }

        public ICommand CloseSearchCommand
        {
            get { return new Command(CloseSearch); }
        }

        public ICommand SearchCommand
        {
            get { return new Command<object>(SearchCommandAsync); }
        }

        public ICommand CloseSelectCommand
        {
            get { return new Command(CloseSelectCommandAsync); }
        }


        public ICommand DeleteDevicesCommand
        {
            // The RelayCommand's can-execute predicate reads CanDeleteDevice, so delete is enabled
            // only while that property is true.
            get { return new RelayCommand(async () => await DeleteDevicesCommandAsync(), () => CanDeleteDevice, this); }
        }

        public ICommand SelectZoneCommand
        {
            // Uses the same CanDeleteDevice gate as the delete command; SelectZoneHeaderCommand
            // below runs the same handler without that gate.
            get { return new RelayCommand(async (object obj) => await SelectZoneCommandAsync(obj), (object obj) => CanDeleteDevice, this); }
        }

        public ICommand SelectZoneHeaderCommand
        {
            get { return new Command<object>(async (obj) => await SelectZoneCommandAsync(obj)); }
        }

        public ICommand QuickLabelCommand
        {
            get
            {
                return new Command(async () => await QuickLabelCommandAsync());
            }
        }
    }
}
