/*
 * Lets a user set up the fan control groups of one panel, with an entry kept for each of fan
 * numbers 1 to 4. InitializeAsync takes the panel id, loads entries through GetFanControlData,
 * marks an entry as updated when its FanFunction changes, keeps a cloned snapshot of the selected
 * entry and subscribes to "FanControlEdited" messages. Sub-pages are opened with clones and send
 * back edited copies, which replace the selected entry. Changing the selection or going back asks
 * whether to save. SaveFanControlAsync checks the entry against the others and undoes the device
 * settings of the stored record. It then applies the new settings and updates or inserts the
 * record. FanControlViewModels, selectedFanControlIndex and OriginalSelectedFanControl are the
 * state that all of these steps share.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Selection works by position in FanControlViewModels. The selected entry is then found again
    /// by its FanNumber, and that entry is the one edited, reverted and saved.
    /// </summary>
    public class ProgrammableGroupsPageViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// SaveFanControlAsync reads this field directly from inside its worker lambda, so it must
        /// be set before any save runs.
        /// </summary>
        private int panelId;
        /// <summary>
        /// Starts at 0, which is the first entry after sorting. It is written only inside
        /// SetSelectedFanControlIndex, and only once that method has decided whether to save,
        /// revert or keep the current entry.
        /// </summary>
        private int selectedFanControlIndex;
        /// <summary>
        /// A clone of the selected entry, taken when the entry becomes selected. Putting it back
        /// into the list throws away unsaved edits when the user declines to save.
        /// </summary>
        private FanControlViewModel originalSelectedFanControl;

        /// <summary>
        /// After InitializeAsync, the list is ordered by FanNumber and holds at least the entries
        /// for fans 1 to 4.
        /// </summary>
        private List<FanControlViewModel> fanControlViewModels = new List<FanControlViewModel>();
        /// <summary>
        /// The choices offered for SelectedFanFunction. SaveFanControlAsync treats None as "no
        /// device points" and FanControl as "validate and configure devices".
        /// </summary>
        private List<FanFunction> fanControlFunctions = new List<FanFunction> { FanFunction.None, FanFunction.FanControl };
        #endregion

        #region Constructor
        public ProgrammableGroupsPageViewModel()
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// navigationData1 is the panel id when it is an int. Otherwise PanelId keeps its previous
        /// value, which is 0 on a new instance. The other two arguments are ignored.
        /// </summary>
        public override async Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            if (navigationData1 is int)
            {
                var id = (int)navigationData1;
                PanelId = id;
            }

            // The load finishes before any handler is attached, so the FanFunction values set
            // while building entries never mark them as updated.
            FanControlViewModels = await GetFanControlData(PanelId);

            // The handler is attached only to the entries loaded here. Entries put into the list
            // later by a save or a message do not get it.
            FanControlViewModels.ForEach(fc =>
            {
                fc.PropertyChanged += On_FanControlPropertyChanged;
            });

            // Index 0 always exists here because GetFanControlData adds blank entries for fans 1
            // to 4. The clone lets later edits to the live entry leave the snapshot unchanged.
            OriginalSelectedFanControl = FanControlViewModels[SelectedFanControlIndex].Clone() as FanControlViewModel;

            // Subscribing only after the list is built makes sure an incoming edit always has an
            // entry to replace.
            SubscribeAll();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The panel whose fan controls are loaded. Blank entries for missing fan numbers are
        /// stamped with this value.
        /// </summary>
        public int PanelId
        {
            get => panelId;
            set
            {
                panelId = value;
                RaisePropertyChanged(() => PanelId);
            }
        }

        /// <summary>
        /// Every selection-based property is computed from this list, so replacing the list raises
        /// all of them again.
        /// </summary>
        public List<FanControlViewModel> FanControlViewModels
        {
            get => fanControlViewModels;
            set
            {
                fanControlViewModels = value;
                RaisePropertyChanged(() => FanControlViewModels);
                RaisePropertyChanged(() => SelectedFanControlNumber);
                RaisePropertyChanged(() => SelectedFanControl);
                RaisePropertyChanged(() => SelectedFanFunction);
                RaisePropertyChanged(() => IsSaveEnabled);
                RaisePropertyChanged(() => IsFanControlViewVisible);
                RaisePropertyChanged(() => IsSaveEnabled);
                RaisePropertyChanged(() => IsExtraPropetiesVisible);
            }
        }

        /// <summary>
        /// The setter starts SetSelectedFanControlIndex and returns without waiting for it. While a
        /// save prompt is open, the getter still returns the old index. The binding is refreshed
        /// when the method raises SelectedFanControlIndex at its end.
        /// </summary>
        public int SelectedFanControlIndex
        {
            get => selectedFanControlIndex;
            set
            {
                SetSelectedFanControlIndex(value);

            }
        }

        /// <summary>
        /// Chooses one of three outcomes for the entry being left. When a different index is chosen
        /// and the entry is AvailableForSave, the user is asked to save. Otherwise, when the entry
        /// IsUpdated, the snapshot is put back in its place. Otherwise the selection just moves.
        /// Every path except "No" after a validation error ends by raising the derived properties
        /// and taking a new snapshot of the entry now selected.
        /// </summary>
        private async Task SetSelectedFanControlIndex(int index)
        {
            // Example: moving from index 0 to index 2 while fan 1 is AvailableForSave leads to the
            // prompt. Picking index 0 again never reaches the prompt. It falls to the IsUpdated
            // check instead.
            if (selectedFanControlIndex != index && SelectedFanControl.AvailableForSave)
            {
                var message = string.Format("The Fan Control configuration for Programmable Group {0} is not completed. Do you want to save configuration?", SelectedFanControl.FanNumber);
                // The answer "No" goes to the else branch below, which discards the edits.
                if (await DialogService.ConfirmAlertAsync(message, "Confirmation", "Yes, Save", "No"))
                {
                    // AvailableForSave is checked again after the dialog. If it fails, only an
                    // alert is shown and the index stays the same.
                    if (!SelectedFanControl.AvailableForSave)
                    {
                        await DialogService.ShowAlertAsync("Please fill mandatory fields", "Error", "OK");
                    }

                    else
                    {
                        DialogService.ShowLoading();

                        try
                        {
                            // SaveFanControlAsync returns the same instance it was given, with Id
                            // set and IsUpdated cleared.
                            var saved = await SaveFanControlAsync(SelectedFanControl);
                            saved.fanFunction = SelectedFanFunction;

                            // Written back at the old index, because the field still holds the old
                            // index at this point.
                            FanControlViewModels[SelectedFanControlIndex] = saved;

                            // After a successful save, the selection moves only at this point.
                            selectedFanControlIndex = index;
                        }
                        catch (ArgumentException ex)
                        {
                            // An ArgumentException here carries the conflict message from
                            // VerifyFanControl. That check runs before anything is written, so
                            // nothing was stored.
                            DialogService.HideLoading();
                            if (await DialogService.ConfirmAlertAsync(string.Format("Failed to save Fan Control. {0}\n Do you want to exit?", ex.Message), "Error", "Yes", "No"))
                            {
                                // "Yes" moves to the new entry and leaves the unsaved entry in the
                                // list as it is.
                                selectedFanControlIndex = index;
                            }

                            else
                            {
                                // "No" raises the unchanged index so that the bound picker goes
                                // back to the current entry. The return skips the refresh below,
                                // so the existing snapshot stays in use.
                                RaisePropertyChanged(() => SelectedFanControlIndex);
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            //Simply log the error
                            DependencyService.Get<ILogger>().Error("ProgrammableGroupsPageViewModel", "SetSelectedFanControlIndex exception: " + ex.Message + ex.StackTrace);
                            // Any other failure is logged and reported, and the index does not
                            // change. The method still goes on to raise the properties and take a
                            // new snapshot of the same entry.
                            DialogService.HideLoading();
                            await DialogService.ShowAlertAsync("Failed to configure Fan Control", "Error", "OK");
                        }

                        // Reached after a successful save and after either failure path that did
                        // not return.
                        DialogService.HideLoading();
                    }
                }
                else
                {
                    // The user declined to save, so the entry is replaced by the snapshot taken
                    // when it was selected.
                    FanControlViewModels[SelectedFanControlIndex] = OriginalSelectedFanControl;
                    selectedFanControlIndex = index;
                }
            }
            else if (SelectedFanControl.IsUpdated)
            {
                // Reached when the entry has been changed but is not AvailableForSave, or when the
                // same index is chosen again. The unsaved changes are dropped without asking.
                FanControlViewModels[SelectedFanControlIndex] = OriginalSelectedFanControl;
                selectedFanControlIndex = index;
            }
            else
            {
                selectedFanControlIndex = index;
            }

            // All of these are derived from the index, so each one is raised after any branch that
            // changed it.
            RaisePropertyChanged(() => SelectedFanControlIndex);
            RaisePropertyChanged(() => SelectedFanControlNumber);
            RaisePropertyChanged(() => SelectedFanControl);
            RaisePropertyChanged(() => SelectedFanFunction);
            RaisePropertyChanged(() => IsFanControlViewVisible);
            RaisePropertyChanged(() => IsSaveEnabled);
            RaisePropertyChanged(() => IsExtraPropetiesVisible);

            // Taken after the switch, so the snapshot always describes the entry that is now
            // selected.
            OriginalSelectedFanControl = SelectedFanControl.Clone() as FanControlViewModel;
        }

        /// <summary>
        /// Holds the snapshot used for reverting. It is replaced on every selection change and at
        /// initialisation.
        /// </summary>
        public FanControlViewModel OriginalSelectedFanControl
        {
            get => originalSelectedFanControl;
            set
            {
                originalSelectedFanControl = value;
                RaisePropertyChanged(() => OriginalSelectedFanControl);
            }
        }
        /// <summary>
        /// Gives the FanNumber at the selected index, or 0 when the index is past the end. Example:
        /// with fans 1 to 4 in order, index 2 gives 3.
        /// </summary>
        public int SelectedFanControlNumber => FanControlViewModels.Count > SelectedFanControlIndex ? FanControlViewModels[SelectedFanControlIndex].FanNumber : 0;

        /// <summary>
        /// Looks the entry up by number rather than by index, and takes the first match. It returns
        /// null when no entry has that number, for example when the number is 0.
        /// </summary>
        public FanControlViewModel SelectedFanControl => FanControlViewModels.FirstOrDefault(f => f.FanNumber == SelectedFanControlNumber);

        public List<FanFunction> FanControlFunctions
        {
            get => fanControlFunctions;
            set
            {
                fanControlFunctions = value;
                RaisePropertyChanged(() => FanControlFunctions);
            }
        }


        /// <summary>
        /// Reads and writes the FanFunction of the selected entry. With no selection, it reads as
        /// None and ignores writes. Writing the current value again raises nothing.
        /// </summary>
        public FanFunction SelectedFanFunction
        {
            get => SelectedFanControl?.FanFunction ?? FanFunction.None;
            set
            {
                if (SelectedFanControl != null && SelectedFanControl.FanFunction != value)
                {
                    SelectedFanControl.FanFunction = value;
                    // IsFanControlViewVisible and IsSaveEnabled both depend on the function, so
                    // they are raised together with it.
                    RaisePropertyChanged(() => SelectedFanFunction);
                    RaisePropertyChanged(() => IsFanControlViewVisible);
                    RaisePropertyChanged(() => IsSaveEnabled);
                }
            }
        }

        public bool IsFanControlViewVisible => SelectedFanFunction == FanFunction.FanControl;

        /// <summary>
        /// True only when the start and stop points both have a loop and an address. A null
        /// selection gives false.
        /// </summary>
        public bool IsExtraPropetiesVisible =>
            (SelectedFanControl?.FanONLoopId.HasValue ?? false) &&
            (SelectedFanControl?.FanONAddress.HasValue ?? false) &&
            (SelectedFanControl?.FanOFFLoopId.HasValue ?? false) &&
            (SelectedFanControl?.FanOFFAddress.HasValue ?? false);

        /// <summary>
        /// With no selection this is false, so the Save button stays disabled.
        /// </summary>
        public bool IsSaveEnabled => SelectedFanControl?.AvailableForSave ?? false;
        #endregion

        #region Commands
        /// <summary>
        /// A new Command is built on every read of this property. It saves the selected entry and
        /// puts the returned instance back at the selected index.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        DialogService.ShowLoading();
                        // A conflict found by VerifyFanControl comes back as an ArgumentException,
                        // and its message is shown to the user.
                        var saved = await SaveFanControlAsync(SelectedFanControl);
                        FanControlViewModels[SelectedFanControlIndex] = saved;
                        RaisePropertyChanged(() => SelectedFanControl);
                        RaisePropertyChanged(() => IsSaveEnabled);
                        DialogService.HideLoading();
                    }
                    catch (ArgumentException ex)
                    {
                        DialogService.HideLoading();
                        // The return skips the success toast below, and the list entry is not
                        // replaced.
                        await DialogService.ShowAlertAsync(string.Format("Failed to save Fan Control. {0}", ex.Message), "Error", "OK");
                        return;
                    }
                    catch (Exception ex)
                    {
                        //Simply log the error
                        DependencyService.Get<ILogger>().Error("ProgrammableGroupsPageViewModel", "SaveCommand exception: " + ex.Message + ex.StackTrace);
                        // Any other failure is logged with its stack trace, the loading indicator
                        // is hidden and a generic alert is shown.
                        DialogService.HideLoading();
                        await DialogService.ShowAlertAsync("Failed to configure Fan Control", "Error", "OK");
                        return;
                    }

                    // Reached only when the save and the list update succeeded.
                    DialogService.ShowToast("Fan Control is successfully configured");
                });
            }
        }

        /// <summary>
        /// Passes the entry that is selected at the time the command runs.
        /// </summary>
        public ICommand BackCommand => new Command(async () => { await BackAsync(SelectedFanControl); });

        /// <summary>
        /// The four point commands share OpenFanControlPointAsync and differ only in the
        /// FanControlPointType they pass.
        /// </summary>
        public ICommand StartPointCommand => new Command(async () => { await OpenFanControlPointAsync(FanControlPointType.Start); });

        public ICommand StopPointCommand => new Command(async () => { await OpenFanControlPointAsync(FanControlPointType.Stop); });

        public ICommand StatusPointCommand => new Command(async () => { await OpenFanControlPointAsync(FanControlPointType.Status); });

        public ICommand FaultPointCommand => new Command(async () => { await OpenFanControlPointAsync(FanControlPointType.Fault); });

        /// <summary>
        /// The three commands below each open a sub-page for the selected entry only.
        /// </summary>
        public ICommand DuctDetectorZoneCommand => new Command(async () => { await OpenDuctDetectorZoneAsync(); });

        public ICommand FanOperationCommand => new Command(async () => { await OpenFanOperationAsync(); });

        public ICommand FanCBEZoneCommand => new Command(async () => { await OpenCBEZoneAsync(); });
        #endregion

        #region Private Methods
        /// <summary>
        /// Passes clones of every entry, together with the selected fan number and the point type,
        /// so nothing the sub-page changes touches this list directly. Edits come back only through
        /// the "FanControlEdited" message.
        /// </summary>
        private async Task OpenFanControlPointAsync(FanControlPointType pointType)
        {
            await NavigationService.NavigateToAsync(typeof(FanControlPointSetupPageViewModel), 
                FanControlViewModels.Select(fc => fc.Clone() as FanControlViewModel).ToList(), 
                SelectedFanControl.FanNumber, 
                pointType);
        }

        private async Task OpenDuctDetectorZoneAsync()
        {
            // A clone goes to the sub-page. Its result arrives through the subscription set up in
            // SubscribeAll.
            await NavigationService.NavigateToAsync(typeof(FanControlDuctDetectorZonePageViewModel), 
                SelectedFanControl.Clone());
        }

        private async Task OpenFanOperationAsync()
        {
            
            // Same pattern: the operation page works on a clone and reports back by message.
            await NavigationService.NavigateToAsync(typeof(FanControlOperationPageViewModel), 
                SelectedFanControl.Clone());
        }

        private async Task OpenCBEZoneAsync()
        {
            // Same pattern for the CBE zone page.
            await NavigationService.NavigateToAsync(typeof(FanControlCBEZonePageViewModel), 
                SelectedFanControl.Clone());
        }

        /// <summary>
        /// Saves one entry in order. The order is: default the alarm operation; build the stored
        /// model; validate; undo the device settings of the previously stored record; apply the new
        /// settings; update or insert the record. Everything except the final bookkeeping runs on a
        /// worker thread. The instance passed in is changed in place and returned.
        /// </summary>
        private async Task<FanControlViewModel> SaveFanControlAsync(FanControlViewModel fanControl)
        {
            // An unset alarm operation is written back to the entry as None, so the entry and the
            // stored model agree.
            if (!fanControl.FanOperationInAlaram.HasValue)
            {
                fanControl.FanOperationInAlaram = Honeywell.EVVOTRO.Tools.DataAccess.FanOperationInAlaram.None;
            }

            // The result is the Id of the stored record. An exception thrown inside the lambda,
            // including the validation ArgumentException, reaches the caller through this await.
            var result = await Task.Run(() =>
            {
                // With FanFunction None, every point and the duct detector zone are stored as 0.
                // Otherwise unset values become 0. Example: FanFunction None with FanONLoopId 5
                // stores FanONLoopId 0.
                var fanControlModel = new FanControlModel
                {
                    PanelId = fanControl.PanelId,
                    FanNumber = fanControl.FanNumber,
                    FanFunction = fanControl.FanFunction,
                    FanONLoopId = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanONLoopId ?? 0),
                    FanONAddress = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanONAddress ?? 0),
                    FanOFFLoopId = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanOFFLoopId ?? 0),
                    FanOFFAddress = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanOFFAddress ?? 0),
                    FanFBLoopId = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanFBLoopId ?? 0),
                    FanFBAddress = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanFBAddress ?? 0),
                    FanFaultLoopId = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanFaultLoopId ?? 0),
                    FanFaultAddress = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.FanFaultAddress ?? 0),
                    FanOperationInAlaram = fanControl.FanOperationInAlaram ?? Honeywell.EVVOTRO.Tools.DataAccess.FanOperationInAlaram.None,
                    DuctDetectorZone = fanControl.FanFunction == FanFunction.None ? 0 : (fanControl.DuctDetectorZoneNumber ?? 0),
                };

                if (fanControlModel.FanFunction == FanFunction.FanControl)
                {
                    // Validates against the full list, which includes this entry. VerifyFanControl
                    // excludes the entry from the same-role checks by comparing fan numbers.
                    var error = VerifyFanControl(FanControlViewModels, fanControl);

                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        // Thrown before any data access, so a conflict leaves stored data
                        // unchanged.
                        throw new ArgumentException(error);
                    }
                }
                else
                {
                    // With FanFunction None, the point fields of the entry are cleared so that
                    // they match the zeros in the model. The duct detector zone of the entry is
                    // not cleared here.
                    fanControl.FanONLoopId = null;
                    fanControl.FanONAddress = null;
                    fanControl.FanOFFLoopId = null;
                    fanControl.FanOFFAddress = null;
                    fanControl.FanFaultLoopId = null;
                    fanControl.FanFaultAddress = null;
                    fanControl.FanFBLoopId = null;
                    fanControl.FanFBAddress = null;
                }

                //Revert Hidden Fan Control Stuff
                FanCBEZone? oldCBEZone = null;
                // Only a record that already exists can have device settings to undo. The stored
                // copy, read by Id, tells which devices were set before this edit.
                if (fanControl.Id != null)
                {
                    var savedFanControl = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), BaseDataAccess.GET, fanControl.Id.Value) as FanControlModel;
                    if (savedFanControl != null)
                    {
                        // Kept for the LogicZone branch below, which removes zone mappings only
                        // when the record was previously ProgrammableZones or had no stored value.
                        oldCBEZone = savedFanControl.FanCBEZone;
                        // The lifted comparison is false when the loop id is null. The module is
                        // matched by comparing its DeviceAddress string with the stored address as
                        // text. Its fan event is then cleared through UpdateFanEvent.
                        if (savedFanControl?.FanONLoopId > 0)
                        {
                            var startPointAddress = savedFanControl?.FanONAddress;
                            if (startPointAddress != null)
                            {
                                var module = ((List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", savedFanControl.FanONLoopId)).Where(m => m.DeviceAddress.Equals(startPointAddress.ToString())).FirstOrDefault();
                                if (module != null)
                                {
                                    DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "UpdateFanEvent", 0, false, module.Id);
                                }
                            }
                        }

                        // The stop module is found and cleared in the same way as the start
                        // module.
                        if (savedFanControl?.FanOFFLoopId > 0)
                        {
                            var stopPointAddress = savedFanControl?.FanOFFAddress;
                            if (stopPointAddress != null)
                            {
                                var module = ((List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", savedFanControl.FanOFFLoopId)).Where(m => m.DeviceAddress.Equals(stopPointAddress.ToString())).FirstOrDefault();
                                if (module != null)
                                {
                                    DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "UpdateFanEvent", 0, false, module.Id);
                                }
                            }
                        }

                        // The status module returns to the default action, latched, with no fan
                        // event. This is the reverse of what the FanControl branch below sets.
                        if (savedFanControl?.FanFBLoopId > 0)
                        {
                            var statusPointAddress = savedFanControl?.FanFBAddress;
                            if (statusPointAddress != null)
                            {
                                var module = ((List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", savedFanControl.FanFBLoopId)).Where(m => m.DeviceAddress.Equals(statusPointAddress.ToString())).FirstOrDefault();
                                if (module != null)
                                {
                                    module.Action = default(DeviceAction);
                                    module.IsLatched = true;

                                    module.FanEvent = 0;

                                    DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.UPDATE, module);
                                }
                            }
                        }

                        // The fault module is reset in the same way as the status module.
                        if (savedFanControl?.FanFaultLoopId > 0)
                        {
                            var faultPointAddress = savedFanControl?.FanFaultAddress;
                            if (faultPointAddress != null)
                            {
                                var module = ((List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", savedFanControl.FanFaultLoopId)).Where(m => m.DeviceAddress.Equals(faultPointAddress.ToString())).FirstOrDefault();
                                if (module != null)
                                {
                                    module.Action = default(DeviceAction);
                                    module.IsLatched = true;

                                    module.FanEvent = 0;

                                    DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.UPDATE, module);
                                }
                            }
                        }

                        // Detectors are reset only when at most one stored fan control uses this
                        // duct detector zone. A zone shared with another fan control keeps its
                        // detector settings.
                        if (savedFanControl.DuctDetectorZone > 0)
                        {
                            var savedFanControls = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByDuctDetectorZoneNumber", panelId, savedFanControl.DuctDetectorZone) as List<FanControlModel>;

                            if (savedFanControls.Count <= 1)
                            {
                                // The zone id is looked up from the zone number and the panel, and
                                // then the detectors of that zone are fetched by id.
                                var detectors = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetDetectorsByZoneId", (int)DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZoneIdByZoneNumber", savedFanControl.DuctDetectorZone, panelId)) as List<DetectorsModel>;
                                if (detectors.Any())
                                {
                                    foreach (var detector in detectors)
                                    {
                                        detector.Action = default(DeviceAction);
                                        detector.IsLatched = true;
                                    }

                                    DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "UpdateList", detectors);
                                }
                            }
                        }

                        // The stored CBE zone goes back to ProgrammableZones. The code below sets
                        // the real value again when the entry is a FanControl.
                        DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "UpdateCBEZone", FanCBEZone.ProgrammableZones, savedFanControl.Id);
                    }
                }

                //New progZones required for new saved Fan Control
                if (fanControlModel.FanFunction == FanFunction.FanControl)
                {
                    // Logic zones are needed both to decide the CBE zone and to find loop-device
                    // outputs that target the new start and stop modules.
                    var logicZones = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", panelId) as List<BaseDataModel>;

                    // ProgrammableZones is the default for every FanControl entry.
                    fanControl.FanCBEZone = FanCBEZone.ProgrammableZones;

                    fanControlModel.FanCBEZone = FanCBEZone.ProgrammableZones;

                    // The entry switches to LogicZone when an existing record is the target of any
                    // FanControl-type logic zone output. A new record, which has a null Id, always
                    // stays ProgrammableZones.
                    if (fanControl.Id != null && logicZones.Select(b => b as LogicZoneModel).SelectMany(lz => lz.Outputs)
                        .Where(o => o.OutputType == OutputCategoryType.FanControl)
                        .Where(fo => fo.SelectedOutput == fanControl.Id).Any())
                    {
                        fanControlModel.FanCBEZone = FanCBEZone.LogicZone;
                        fanControl.FanCBEZone = FanCBEZone.LogicZone;
                    }

                    // LoopDevice outputs point at module ids. Any such output that targets the new
                    // start or stop module is removed below.
                    var inputs = logicZones.Select(b => b as LogicZoneModel).SelectMany(lz => lz.Outputs).Where(o => o.OutputType == OutputCategoryType.LoopDevice).ToList();
                    // Event values for this fan number. When no row exists, each fan event below
                    // falls back to 0.
                    var fanControlEvent = (DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlEvents") as List<FanControlEventModel>).FirstOrDefault(e => e.FanNumber == fanControl.FanNumber);

                    // The start module gets the fan event from the event row. If a logic zone
                    // output drives that module, the output is deleted and LogicZone_No is set to
                    // 0 before the module is updated.
                    if (fanControl.FanONLoopId != null && fanControl.FanONAddress != null)
                    {
                        var startDeviceAddress = fanControl.FanONAddress;
                        var loopStart = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", fanControl.FanONLoopId);
                        var startModule = loopStart.Where(m => m.DeviceAddress.Equals(startDeviceAddress.ToString())).FirstOrDefault();

                        if (startModule != null)
                        {
                            startModule.FanEvent = fanControlEvent?.FanONEvent ?? 0;

                            var startPointOutput = inputs.FirstOrDefault(o => o.SelectedOutput == startModule.Id);

                            if (startPointOutput != null)
                            {
                                startModule.LogicZone_No = 0;
                                DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "DeleteLogicZoneOutput", new int[] { startPointOutput.Id });
                            }

                            DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.UPDATE, startModule);
                        }
                    }

                    // The stop module is handled like the start module, but with the stop event.
                    if (fanControl.FanOFFLoopId != null && fanControl.FanOFFAddress != null)
                    {
                        var stopDeviceAddress = fanControl.FanOFFAddress;
                        var loopStop = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", fanControl.FanOFFLoopId);
                        var stopModule = loopStop.Where(m => m.DeviceAddress.Equals(stopDeviceAddress.ToString())).FirstOrDefault();

                        if (stopModule != null)
                        {
                            stopModule.FanEvent = fanControlEvent?.FanOFFEvent ?? 0;

                            var stopPointOutput = inputs.FirstOrDefault(o => o.SelectedOutput == stopModule.Id);

                            if (stopPointOutput != null)
                            {
                                stopModule.LogicZone_No = 0;
                                DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "DeleteLogicZoneOutput", new int[] { stopPointOutput.Id });
                            }

                            DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.UPDATE, stopModule);
                        }
                    }

                    // The status module is set to the FanStatus action, unlatched, with the
                    // feedback event.
                    if (fanControl.FanFBLoopId != null && fanControl.FanFBAddress != null)
                    {
                        var statusDeviceAddress = fanControl.FanFBAddress;
                        var loopStatus = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", fanControl.FanFBLoopId);
                        var statusModule = loopStatus.Where(m => m.DeviceAddress.Equals(statusDeviceAddress.ToString())).FirstOrDefault();

                        if (statusModule != null)
                        {
                            statusModule.Action = DeviceAction.FanStatus;
                            statusModule.IsLatched = false;

                            statusModule.FanEvent = fanControlEvent?.FanFBEvent ?? 0;

                            DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.UPDATE, statusModule);
                        }
                    }

                    // The fault module is also set to the FanStatus action and unlatched, with the
                    // fault event.
                    if (fanControl.FanFaultLoopId != null && fanControl.FanFaultAddress != null)
                    {
                        var faultDeviceAddress = fanControl.FanFaultAddress;
                        var loopFault = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", fanControl.FanFaultLoopId);
                        var faultModule = loopFault.Where(m => m.DeviceAddress.Equals(faultDeviceAddress.ToString())).FirstOrDefault();

                        if (faultModule != null)
                        {
                            faultModule.Action = DeviceAction.FanStatus;
                            faultModule.IsLatched = false;

                            faultModule.FanEvent = fanControlEvent?.FanFaultEvent ?? 0;

                            DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), BaseDataAccess.UPDATE, faultModule);
                        }
                    }

                    // The id is used here, while the undo step above worked from the stored zone
                    // number. Every detector in the zone is set to the FanControl action and
                    // unlatched.
                    if (fanControl.DuctDetectorZoneId != null)
                    {
                        var detectors = DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetDetectorsByZoneId", fanControl.DuctDetectorZoneId.Value) as List<DetectorsModel>;
                        if (detectors.Any())
                        {
                            foreach (var detector in detectors)
                            {
                                detector.Action = DeviceAction.FanControl;
                                detector.IsLatched = false;
                            }

                            DataPersistence.PersistenceInstance.PerformOperation<DetectorsDataAccess>(typeof(DetectorsDataAccess), "UpdateList", detectors);
                        }
                    }

                    // Modules are looked up by the loop and address values in the model, which are
                    // 0 where the entry had none. If either module is missing, the zone mappings
                    // are left untouched.
                    if (fanControl.FanCBEZone == FanCBEZone.ProgrammableZones)
                    {
                        var onModule = DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", fanControlModel.FanONLoopId, fanControlModel.FanONAddress.ToString()) as ModulesModel;
                        var offModule = DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", fanControlModel.FanOFFLoopId, fanControlModel.FanOFFAddress.ToString()) as ModulesModel;

                        if (onModule != null && offModule != null)
                        {
                            // The existing mappings of both modules are deleted first, so each
                            // write below replaces them instead of adding to them.
                            DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "DeleteByModuleId", onModule.Id);
                            DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "DeleteByModuleId", offModule.Id);

                            // With no mappings chosen and the entry AvailableForSave, the entry
                            // defaults to one Custom mapping for every zone of the panel, numbered
                            // by ZoneNumber.
                            if (fanControl.ProgZoneMapModels == null || !fanControl.ProgZoneMapModels.Any())
                            {
                                if (fanControl.AvailableForSave)
                                {
                                    var progZones = (DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId) as List<BaseDataModel>)
                                    .Select(z => z as ZoneModel).Select(z => new ProgZoneMapModel { ProgZonesType = ProgZoneType.Custom, ZoneID = z.Id, ProgZonesNumber = z.ZoneNumber }).ToList();

                                    fanControl.ProgZoneMapModels = progZones;
                                }
                            }

                            // The same mapping objects are written twice. Before each write their
                            // ModuleID is set to the start module and then to the stop module, so
                            // both modules end up with the same set.
                            if (fanControl.ProgZoneMapModels != null && fanControl.ProgZoneMapModels.Any())
                            {
                                foreach (var progZone in fanControl.ProgZoneMapModels)
                                {
                                    progZone.ModuleID = onModule.Id;
                                }

                                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, fanControl.ProgZoneMapModels);

                                foreach (var progZone in fanControl.ProgZoneMapModels)
                                {
                                    progZone.ModuleID = offModule.Id;
                                }

                                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), BaseDataAccess.Save_ALL, fanControl.ProgZoneMapModels);
                            }
                        }
                    }
                    else if (fanControl.FanCBEZone == FanCBEZone.LogicZone)
                    {
                        // For a LogicZone entry, the zone mappings are deleted and cleared from
                        // the entry only when the previous zone was ProgrammableZones or none. A
                        // record that was already LogicZone keeps its mappings as they are.
                        var onModule = DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", fanControlModel.FanONLoopId, fanControlModel.FanONAddress.ToString()) as ModulesModel;
                        var offModule = DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModuleByLoopIdAndAdress", fanControlModel.FanOFFLoopId, fanControlModel.FanOFFAddress.ToString()) as ModulesModel;

                        if (onModule != null && offModule != null)
                        {
                            if (oldCBEZone == null || oldCBEZone == FanCBEZone.ProgrammableZones)
                            {
                                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "DeleteByModuleId", onModule.Id);
                                DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "DeleteByModuleId", offModule.Id);

                                fanControl.ProgZoneMapModels = null;
                            }
                        }
                    }
                }
                //Rest of the process

                if (fanControl.Id != null)
                {
                    // An existing record is updated in place and keeps its Id.
                    fanControlModel.Id = fanControl.Id.Value;
                    DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "Update", fanControlModel);
                    return fanControlModel.Id;
                }
                else
                {
                    // A new record is inserted, and the value returned by SAVE is used as its new
                    // Id.
                    return (int)DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), BaseDataAccess.SAVE, fanControlModel);
                }
            });
            // Runs after the worker has finished. Setting the Id means the next save of this entry
            // takes the update path, and clearing IsUpdated stops the prompts until the entry is
            // edited again.
            fanControl.Id = result;
            fanControl.IsUpdated = false;

            // Sent with this type as the sender and no argument. The subscriptions in SubscribeAll
            // expect other sender types with a FanControlViewModel, so this page does not receive
            // its own message.
            Xamarin.Forms.MessagingCenter.Send(this, "FanControlEdited");

            return fanControl;
        }

        /// <summary>
        /// Returns the message for the first conflicting point, checked in the order start, stop,
        /// status, fault, or null when there is none. A point conflicts when a non-None entry uses
        /// the same loop and address for it. That entry is either another fan using it in the same
        /// role, or any entry, this one included, using it in the paired role. Start pairs with
        /// stop, and status pairs with fault.
        /// </summary>
        private string VerifyFanControl(List<FanControlViewModel> fanControls, FanControlViewModel fanControl)
        {
            string error = null;

            // Example: fan 2 has its stop point at loop 3, address 10. Setting fan 1's start point
            // to loop 3, address 10 is a conflict. Giving one fan the same start and stop point is
            // also a conflict, because the cross-role check does not exclude the entry itself.
            bool startPointConflict = fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                                        (
                                                            (fc.FanNumber != fanControl.FanNumber && fc.FanONLoopId == fanControl.FanONLoopId && fc.FanONAddress == fanControl.FanONAddress) ||
                                                            (fc.FanOFFLoopId == fanControl.FanONLoopId && fc.FanOFFAddress == fanControl.FanONAddress)
                                                        )
            );

            // Conflicts are reported only for a point whose loop and address are both set. This
            // way two unset points, which compare as equal nulls, do not block saving.
            if (fanControl.FanONLoopId != null && fanControl.FanONAddress != null && startPointConflict)
            {
                error = "Selected Start Point is not availble.";
                return error;
            }

            // The stop point is checked the same way, paired with the start point of each entry.
            bool stopPointConflict = fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                                           (
                                                               (fc.FanNumber != fanControl.FanNumber && fc.FanOFFLoopId == fanControl.FanOFFLoopId && fc.FanOFFAddress == fanControl.FanOFFAddress) ||
                                                               (fc.FanONLoopId == fanControl.FanOFFLoopId && fc.FanONAddress == fanControl.FanOFFAddress)
                                                           )
            );

            if (fanControl.FanOFFLoopId != null && fanControl.FanOFFAddress != null && stopPointConflict)
            {
                error = "Selected Stop Point is not availble.";
                return error;
            }


            // The status point is checked against other status points and against the fault point
            // of each entry.
            bool statusPointConflict = fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                                            (
                                                                (fc.FanNumber != fanControl.FanNumber && fc.FanFBLoopId == fanControl.FanFBLoopId && fc.FanFBAddress == fanControl.FanFBAddress) ||
                                                                (fc.FanFaultLoopId == fanControl.FanFBLoopId && fc.FanFaultAddress == fanControl.FanFBAddress)
                                                            )
            );

            if (fanControl.FanFBLoopId != null && fanControl.FanFBAddress != null && statusPointConflict)
            {
                error = "Selected Status Point is not availble.";
                return error;
            }

            // The fault point is checked against other fault points and against the status point
            // of each entry.
            bool faultPointConflict = fanControls.Any(fc => fc.FanFunction != FanFunction.None &&
                                                            (
                                                                (fc.FanNumber != fanControl.FanNumber && fc.FanFaultLoopId == fanControl.FanFaultLoopId && fc.FanFaultAddress == fanControl.FanFaultAddress) ||
                                                                (fc.FanFBLoopId == fanControl.FanFaultLoopId && fc.FanFBAddress == fanControl.FanFaultAddress)
                                                            )
            );

            if (fanControl.FanFaultLoopId != null && fanControl.FanFaultAddress != null && faultPointConflict)
            {
                error = "Selected Fault Point is not availble.";
                return error;
            }

            // Reached only when no point conflicts, so the value is null.
            return error;
        }

        /// <summary>
        /// Only a change of FanFunction marks an entry as updated here. Edits from the sub-pages
        /// mark it through FanControlUpdated instead.
        /// </summary>
        private void On_FanControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var fanControl = sender as FanControlViewModel;
            if (fanControl != null && e.PropertyName.Equals("FanFunction"))
            {
                fanControl.IsUpdated = true;
            }
        }

        /// <summary>
        /// The panel's fan controls, loops, zones and logic zones are read on a worker thread. Each
        /// stored record becomes an entry with loop numbers, duct zone details, zone mappings and a
        /// logic zone number resolved. Blank entries are then added for any of fans 1 to 4 that are
        /// missing, and the list is returned sorted by FanNumber.
        /// </summary>
        private async Task<List<FanControlViewModel>> GetFanControlData(int panelId)
        {
            var fanControls = new List<FanControlViewModel>();

            await Task.Run(() =>
            {
                var savedFanControls = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", panelId) as List<FanControlModel>;
                var loops = ((List<BaseDataModel>)DataPersistence.PersistenceInstance.PerformOperation<LoopDataAccess>(typeof(LoopDataAccess), "GetLoopsByPanelId", panelId)).Select(l => l as LoopModel).ToList();
                var zones = (DataPersistence.PersistenceInstance.PerformOperation<ZoneDataAccess>(typeof(ZoneDataAccess), "GetZonesByPanelIdApp", panelId) as List<BaseDataModel>).Select(l => l as ZoneModel).ToList();
                var logicZones = (DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", panelId) as List<BaseDataModel>).Select(l => l as LogicZoneModel).ToList();
                // FanControl-type outputs point at fan control record ids. LoopDevice-type outputs
                // point at module ids, and both kinds are used for the logic zone lookup below.
                var logicZoneOutputsForProgZones = logicZones.SelectMany(lz => lz.Outputs).Where(o => o.OutputType == OutputCategoryType.FanControl).ToList();
                var logicZoneOutputsForInputs = logicZones.SelectMany(lz => lz.Outputs).Where(o => o.OutputType == OutputCategoryType.LoopDevice).ToList();
                
                foreach (var fanControlModel in savedFanControls)
                {
                    var fanControlViewModel = new FanControlViewModel(fanControlModel);

                    if (fanControlViewModel.FanONLoopId != null)
                    {
                        // The loop number is taken from the loop with this id, and stays null when
                        // the panel has no such loop.
                        fanControlViewModel.FanONLoopNumber = loops.FirstOrDefault(l => l.Id == fanControlViewModel.FanONLoopId)?.LoopNumber;
                    }

                    if (fanControlViewModel.FanOFFLoopId != null)
                    {
                        fanControlViewModel.FanOFFLoopNumber = loops.FirstOrDefault(l => l.Id == fanControlViewModel.FanOFFLoopId)?.LoopNumber;
                    }

                    if (fanControlViewModel.FanFBLoopId != null)
                    {
                        fanControlViewModel.FanFBLoopNumber = loops.FirstOrDefault(l => l.Id == fanControlViewModel.FanFBLoopId)?.LoopNumber;
                    }

                    if (fanControlViewModel.FanFaultLoopId != null)
                    {
                        fanControlViewModel.FanFaultLoopNumber = loops.FirstOrDefault(l => l.Id == fanControlViewModel.FanFaultLoopId)?.LoopNumber;
                    }

                    if (fanControlViewModel.DuctDetectorZoneNumber != null)
                    {
                        // The zone id is found from the stored zone number, and then the
                        // description is found from that id. Both stay null when no zone matches.
                        fanControlViewModel.DuctDetectorZoneId = zones.FirstOrDefault(z => z.ZoneNumber == fanControlViewModel.DuctDetectorZoneNumber)?.Id;
                        fanControlViewModel.DuctDetectorZoneDescription = zones.FirstOrDefault(z => z.Id == fanControlViewModel.DuctDetectorZoneId)?.ZoneDescription;
                    }

                    // Kept outside the blocks below so the logic zone lookup can use them. They
                    // stay null when a point is unset or matches no module.
                    ModulesModel startModule = null;
                    ModulesModel stopModule = null;

                    if (fanControlViewModel.FanONLoopId != null && fanControlViewModel.FanONAddress != null)
                    {
                        var startPointLoop = fanControlViewModel.FanONLoopId.Value;
                        var startPointAddress = fanControlViewModel.FanONAddress.Value;

                        var loopStart = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", startPointLoop);
                        // Matches by comparing the DeviceAddress string with the stored address as
                        // text.
                        startModule = loopStart.Where(m => m.DeviceAddress == startPointAddress.ToString()).FirstOrDefault();

                        // Zone mappings are read from the start module, because saving writes the
                        // same set to the start and stop modules. A start address that matches no
                        // module of the loop has none.
                        if (fanControlViewModel.FanCBEZone == FanCBEZone.ProgrammableZones && startModule != null)
                        {
                            var progZones = (List<ProgZoneMapModel>)DataPersistence.PersistenceInstance.PerformOperation<ProgZoneDataAccess>(typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", startModule.Id);
                            fanControlViewModel.ProgZoneMapModels = progZones;
                        }
                    }

                    if (fanControlViewModel.FanOFFLoopId != null && fanControlViewModel.FanOFFAddress != null)
                    {
                        var stopPointLoop = fanControlViewModel.FanOFFLoopId.Value;
                        var stopPointAddress = fanControlViewModel.FanOFFAddress.Value;

                        var loopStop = (List<ModulesModel>)DataPersistence.PersistenceInstance.PerformOperation<ModulesDataAccess>(typeof(ModulesDataAccess), "GetModulesByLoopId", stopPointLoop);
                        // The stop module is needed only for the logic zone lookup. Zone mappings
                        // come from the start module alone.
                        stopModule = loopStop.Where(m => m.DeviceAddress == stopPointAddress.ToString()).FirstOrDefault();
                    }

                    // The logic zone is found through the output that targets this record, or
                    // through an output that targets its start or stop module.
                    if (fanControlViewModel.FanCBEZone == FanCBEZone.LogicZone)
                    {
                        var fanControlOutput = logicZoneOutputsForProgZones.Where(o => o.SelectedOutput == fanControlModel.Id).FirstOrDefault();
                        var startPointOutput = logicZoneOutputsForInputs.Where(o => o.SelectedOutput == startModule?.Id).FirstOrDefault();
                        var stopPointOutput = logicZoneOutputsForInputs.Where(o => o.SelectedOutput == stopModule?.Id).FirstOrDefault();

                        if (fanControlOutput != null || startPointOutput != null || stopPointOutput != null)
                        {
                            // Takes the first logic zone whose id matches the LogicZoneId of any
                            // of the three outputs that were found. Example: with only a
                            // stop-module output in logic zone 7, that zone's LogicZoneNumber is
                            // used.
                            var logicZone = logicZones.FirstOrDefault(lz => lz.Id == fanControlOutput?.LogicZoneId || lz.Id == stopPointOutput?.LogicZoneId || lz.Id == startPointOutput?.LogicZoneId);
                            fanControlViewModel.LogicZoneNumber = logicZone?.LogicZoneNumber;
                        }
                    }

                    fanControls.Add(fanControlViewModel);
                }
            });

            // Fills the gaps among fans 1 to 4. Example: with stored fans 1 and 3, blank entries
            // for 2 and 4 are added, each without an Id, so their first save inserts a record.
            // Stored numbers above 4 are kept as they are.
            for (int fanControlNumber = 1; fanControlNumber <= 4; fanControlNumber++)
            {
                if (!fanControls.Any(f => f.FanNumber == fanControlNumber))
                {
                    var fanControlViewModel = new FanControlViewModel
                    {
                        FanNumber = fanControlNumber,
                        PanelId = PanelId
                    };

                    fanControls.Add(fanControlViewModel);
                }
            }

            // With exactly fans 1 to 4 present, index i holds fan number i + 1.
            return fanControls.OrderBy(fc => fc.FanNumber).ToList();
        }

        /// <summary>
        /// The prompt depends on IsUpdated, unlike the selection change, which depends on
        /// AvailableForSave. The page is left on every path except answering "No" after a
        /// validation error.
        /// </summary>
        private async Task BackAsync(FanControlViewModel selectedFanControl)
        {
            if (selectedFanControl.IsUpdated)
            {
                var message = string.Format("The Fan Control configuration for Programmable Group {0} is not completed. Do you want to save configuration before exiting?", selectedFanControl.FanNumber);
                if (await DialogService.ConfirmAlertAsync(message, "Confirmation", "Yes, Save", "No"))
                {
                    // When mandatory fields are missing, only an alert is shown, and then the page
                    // is still left without saving.
                    if (!selectedFanControl.AvailableForSave)
                    {
                        await DialogService.ShowAlertAsync("Please fill mandatory fields", "Error", "OK");
                    }

                    else
                    {
                        DialogService.ShowLoading();

                        try
                        {
                            // Saves the selected entry. The returned instance is not written back
                            // to the list because the page is being left.
                            var saved = await SaveFanControlAsync(SelectedFanControl);
                        }
                        catch (ArgumentException ex)
                        {
                            DialogService.HideLoading();
                            // "No" keeps the user on the page with the subscriptions still in
                            // place. "Yes" leaves without saving.
                            if (!await DialogService.ConfirmAlertAsync(string.Format("Failed to save Fan Control. {0}\n Do you want to exit?", ex.Message), "Error", "Yes", "No"))
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            //Simply log the error
                            DependencyService.Get<ILogger>().Error("ProgrammableGroupsPageViewModel", "BackAsync exception: " + ex.Message + ex.StackTrace);
                            // Any other failure is logged and reported, and navigation still
                            // continues.
                            DialogService.HideLoading();
                            await DialogService.ShowAlertAsync("Failed to configure Fan Control", "Error", "OK");
                        }

                        DialogService.HideLoading();
                    }
                }
            }

            // Removes the four subscriptions before leaving, so this instance stops receiving
            // edits once it is off screen.
            UnsubscribeAll();
            await NavigationService.NavigateBackAsync();
        }
        #endregion


        #region Subscribe Events
        /// <summary>
        /// Replaces the entry at the given index with the edited copy from a sub-page and marks it
        /// as updated. OriginalSelectedFanControl is left unchanged, so these edits can still be
        /// reverted.
        /// </summary>
        private void FanControlUpdated(FanControlViewModel fanControl, int index)
        {
            fanControl.IsUpdated = true;
            FanControlViewModels[index] = fanControl;
            RaisePropertyChanged(() => SelectedFanControl);
            RaisePropertyChanged(() => IsSaveEnabled);
            RaisePropertyChanged(() => IsExtraPropetiesVisible);
        }


        /// <summary>
        /// Each sub-page is subscribed to by its own sender type. The index used is the one
        /// selected when the message arrives, not the one selected when the sub-page was opened.
        /// </summary>
        private void SubscribeAll()
        {
            MessagingCenter.Subscribe<FanControlPointSetupPageViewModel, FanControlViewModel>(this, "FanControlEdited", (sender, fanControl) => { FanControlUpdated(fanControl, SelectedFanControlIndex); });
            MessagingCenter.Subscribe<FanControlOperationPageViewModel, FanControlViewModel>(this, "FanControlEdited", (sender, fanControl) => { FanControlUpdated(fanControl, SelectedFanControlIndex); });
            MessagingCenter.Subscribe<FanControlDuctDetectorZonePageViewModel, FanControlViewModel>(this, "FanControlEdited", (sender, fanControl) => { FanControlUpdated(fanControl, SelectedFanControlIndex); });
            MessagingCenter.Subscribe<FanControlCBEZonePageViewModel, FanControlViewModel>(this, "FanControlEdited", (sender, fanControl) => { FanControlUpdated(fanControl, SelectedFanControlIndex); });
        }

        /// <summary>
        /// Each unsubscribe must repeat the sender type, argument type and message name of its
        /// subscribe call, or the subscription stays in place.
        /// </summary>
        private void UnsubscribeAll()
        {
            MessagingCenter.Unsubscribe<FanControlPointSetupPageViewModel, FanControlViewModel>(this, "FanControlEdited");
            MessagingCenter.Unsubscribe<FanControlOperationPageViewModel, FanControlViewModel>(this, "FanControlEdited");
            MessagingCenter.Unsubscribe<FanControlDuctDetectorZonePageViewModel, FanControlViewModel>(this, "FanControlEdited");
            MessagingCenter.Unsubscribe<FanControlCBEZonePageViewModel, FanControlViewModel>(this, "FanControlEdited");
        }
        #endregion
    }
}
