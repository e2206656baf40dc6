/*
 * Backs the panel details page's edit and selection actions. Saving an onboard input or output
 * finds the matching module in the panel model by id, copies the page's picker and checkbox values
 * onto it, and persists it with an "Update" operation. It then switches the page flags back to the
 * module list. The remaining handlers cover program zone editing, quick labelling, selecting all
 * devices in a loop group, reopening a picker, and deleting the selected devices. Deleting also
 * keeps the device counts, logic zones and fan controls in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Xamarin.Forms;
using HydraCrossPlatform.ViewModels.UIModels;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Pluto Panel Details Page ViewModel
    /// </summary>
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Save input updated details
        /// </summary>
        public void SaveInputCommandAsync()
        {
            // With no selected input, nothing is saved, but the page still returns to the module
            // list below.
            if (this.SelectedOnboardInputModules != null)
            {
                // The module is looked up by id in the panel model's own list, so the edits below
                // change that shared object before it is persisted.
                var inputModule = PanelDetails.PanelPlutoModel.OnBoardInput.Where(i => i.Id == SelectedOnboardInputModules.PanelOnBoardInput.Id).FirstOrDefault();
                if (inputModule != null)
                {
                    // The action is chosen by comparing against each enum's description text. Text
                    // that matches no action leaves the stored action unchanged.
                    if (AssignedInputAction == OnboardIOAction.Silence.GetDescription())
                    {
                        inputModule.Action = OnboardIOAction.Silence;
                    }
                    else if (AssignedInputAction == OnboardIOAction.Evacuation.GetDescription())
                    {
                        inputModule.Action = OnboardIOAction.Evacuation;
                    }
                    else if (AssignedInputAction == OnboardIOAction.NoAction.GetDescription())
                    {
                        inputModule.Action = OnboardIOAction.NoAction;
                    }
                    else if (AssignedInputAction == OnboardIOAction.Bridge.GetDescription())
                    {
                        inputModule.Action = OnboardIOAction.Bridge;
                    }
                    else
                    {
                        // The other actions the picker offers (Fire, Fault, Fire Trip Latching,
                        // Isolated Read Only).
                        foreach (OnboardIOAction action in Enum.GetValues(typeof(OnboardIOAction)))
                        {
                            if (AssignedInputAction == action.GetDescription())
                            {
                                inputModule.Action = action;
                            }
                        }
                    }

                    // The zone text is either a bare description or has a prefix before " | ".
                    // Either way, only the description is matched against the panel's zones.
                    ZoneModel selectedZone;
                    if (AssignedZone.Contains(" | "))
                    {
                        // For example, "3 | Lobby" has "|" at index 2, so Substring(4) yields
                        // "Lobby".
                        int index = AssignedZone.IndexOf("|", StringComparison.Ordinal);
                        string zoneDescription = AssignedZone.Substring(index + 2);
                        selectedZone = (ZoneModel)ListOfZonesForPanel.FirstOrDefault(zn => ((ZoneModel)zn).ZoneDescription == zoneDescription);
                    }
                    else
                    {
                        selectedZone = (ZoneModel)ListOfZonesForPanel.FirstOrDefault(zn => ((ZoneModel)zn).ZoneDescription == AssignedZone);
                    }

                    // If no zone description matches, the module keeps its current zone id.
                    if (selectedZone != null)
                    {
                        inputModule.ZoneId = selectedZone.Id;
                    }

                    // The update is dispatched by operation name, so the string must match an
                    // operation the data access type provides.
                    DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(
                        typeof(OnBoardIODataAccess),
                        "Update",
                        new object[] { inputModule });
                }
            }

            // These flags hide the input detail view and show the module list with its header and
            // footer again.
            this.DeviceInfoName = "Onboard Module Settings";
            InputModulesdetailsPageVisible = false;
            this.IsIOModulesPageVisible = true;
            this.IsHeaderInfoLayoutVisible = true;
            this.IsHeaderLayoutVisible = false;
            this.IsIOModulesPageNotVisibleForFooter = true;
        }

        /// <summary>
        /// Save output updated details
        /// </summary>
        public void SaveOutputCommandAsync()
        {
            if (this.SelectedOnboardOutputModules != null)
            {
                // The output is found by id in the panel model's list and edited in place before
                // it is persisted.
                var outputmod = PanelDetails.PanelPlutoModel.OnBoardOutput.Where(i => i.Id == SelectedOnboardOutputModules.PanelOnBoardOutput.Id).FirstOrDefault();
                if (outputmod != null)
                {
                    outputmod.Evac = IsEvacuationChecked;
                    outputmod.Silence = IsSilenceChecked;
                    outputmod.Pulse = IsPulseChecked;
                    outputmod.IsSupervisory = IsSupervisoryChecked;
                    // Fire trip latching is stored as false whenever its option is hidden,
                    // whatever the checkbox holds.
                    outputmod.IsFireTripLatching = IsFireTripLatchingVisible && this.IsFireTripLatchingChecked;
                    // A programmable relay that is supervisory cannot stay in a logic zone. Any
                    // logic zone outputs pointing at this onboard output are removed, and its
                    // logic zone settings are reset.
                    if (outputmod.OnboardOutputTypeId == OnBoardOutput.ProgRelay && outputmod.IsSupervisory && outputmod.LogicZone_No > 0)
                    {
                        var progZoneIds = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(
                            typeof(LogicZoneDataAccess),
                            "GetZonesByPanelIdApp",
                            new object[] { this.PanelDetails.PanelPlutoModel.Id }) as List<BaseDataModel>;
                        // Each logic zone's outputs are flattened, and only onboard outputs whose
                        // SelectedOutput equals this module's id are kept, giving the output ids
                        // to delete.
                        var output = progZoneIds.Select(lz => lz as LogicZoneModel).SelectMany(lz => lz.Outputs).Where(o => o.OutputType == OutputCategoryType.OnboardOutput && o.SelectedOutput == outputmod.Id).Select(o => o.Id).ToArray();
                        if (output.Length > 0)
                        {
                            DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(
                                typeof(LogicZoneDataAccess),
                                "DeleteLogicZoneOutput",
                                new object[] { output });
                        }

                        // Silence and fire trip latching are cleared here after being copied from
                        // the checkboxes above, so this case overrides the user's choices.
                        outputmod.Silence = false;
                        outputmod.IsFireTripLatching = false;
                        outputmod.LogicZone_No = 0;
                    }

                    DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(
                        typeof(OnBoardIODataAccess),
                        "Update",
                        new object[] { outputmod });
                }
            }

            // These flags mirror the input save and return the page to the module list.
            this.DeviceInfoName = "Onboard Module Settings";
            this.OutputModulesdetailsPageVisible = false;
            this.IsIOModulesPageVisible = true;
            this.IsHeaderInfoLayoutVisible = true;
            this.IsHeaderLayoutVisible = false;
            this.IsIOModulesPageNotVisibleForFooter = true;
        }

        #region Methods

        /// <summary>
        /// Reloads the zone view model first so the zone list passed on is current. Then it fetches
        /// any existing program zone mappings for the selected output before navigating.
        /// </summary>
        private async Task EditprogzoneCommandasync(object sender)
       {
            await this.PopupZoneViewModel();
            var progzoneMapIds = DataPersistence.PersistenceInstance.PerformOperation<ProgZoneMapModel>(
                typeof(ProgZoneDataAccess),
                "GetProgZoneByOnBoardModuleId",
                new object[] { this.SelectedOnboardOutputModules.PanelOnBoardOutput.Id });

            // The target view model receives the output module and the panel type variant as its
            // navigation parameter.
            var navigationParameter = new List<object> { this.SelectedOnboardOutputModules.PanelOnBoardOutput,
                PanelDetails.PanelTypeVariant };

            // Get assigned progzone model ids if existing.
            await NavigationService.NavigateToAsync(typeof(AssignProgZonesToModulesViewModel), navigationParameter, this.ListOfZones, progzoneMapIds);
       }

        /// <summary>
        /// Shows the loading indicator around navigation to the labelling page and clears the
        /// device filters first.
        /// </summary>
        private async Task QuickLabelCommandAsync()
        {
            await Task.Run(() => IsLoadingText = true);
            Filters.Clear();
            IsDevFilterVisible = false;
            await NavigationService.NavigateToAsync(typeof(LabelDevicesViewModel), PanelDetails, true, null);
            await Task.Run(() => IsLoadingText = false);
        }

        /// <summary>
        /// Gets the command which is invoked when select from the select image
        /// </summary>
        public ICommand LoopSelectCommand => new Command(async (obj) =>
        {
            await this.LoopSelectCommandAsync(obj);
        });

        /// <summary>
        /// Toggles selection of every device in a loop group and recounts the selection.
        /// </summary>
        private async Task LoopSelectCommandAsync(object obj)
        {
            MoreDevicesUIViewModel deviceSet = null;
            // A collapsed group is refreshed first so its devices are loaded before they are
            // selected.
            if (!((MoreDevicesUIViewModel)obj).Expanded)
            {
                await this.RefreshDeviceView((MoreDevicesUIViewModel)obj);
            }

            // The group is looked up again by Title in the current list because the refresh may
            // have replaced the item. If it is missing, nothing changes.
            deviceSet = this.ListOfViewDevices.FirstOrDefault(item => item.Title == ((MoreDevicesUIViewModel)obj).Title);
            if (deviceSet == null)
            {
                return;
            }

            // Each device takes the group's new state, so a second tap deselects the whole group.
            deviceSet.IsGroupSelected = !deviceSet.IsGroupSelected;
            foreach (var device in deviceSet)
            {
                device.IsDeviceSelected = deviceSet.IsGroupSelected;
            }

            // The count covers only this group's devices, not selections in other groups.
            this.SelectedDeviceCount = deviceSet.Where(d => d.IsDeviceSelected).Count();
            this.IsSelectedDevicesLayoutVisible = this.SelectedDeviceCount >= 0;
        }

        /// <summary>
        /// Gets the command which is invoked when select from the select image
        /// </summary>
        public ICommand PickerDDLImageClicked => new Command(PickerDDLImageClickedAsync);

        /// <summary>
        /// Handles taps on the picker's arrow image.
        /// </summary>
        private void PickerDDLImageClickedAsync(object obj)
        {
            if (obj is HydraCrossPlatform.Controls.NoBorderPicker)
            {
                HydraCrossPlatform.Controls.NoBorderPicker picker = (HydraCrossPlatform.Controls.NoBorderPicker)obj;

                // If focusing succeeds, the picker is unfocused and then focused again, so a tap
                // opens it even when it already had focus.
                if (picker.Focus())
                {
                    picker.Unfocus();
                }

                picker.Focus();
            }
        }

        /// <summary>
        /// Asks for confirmation and then deletes every selected device across all groups. It
        /// refuses when any of them is assigned to fan control.
        /// </summary>
        private async Task DeleteDevicesCommandAsync()
        {
            try
            {
                bool answer = false;
                // Only the wording of the prompt changes between one device and several.
                if (SelectedDeviceCount == 1)
                {
                    answer = await DialogService.ConfirmAlertAsync("Do you want to delete the selected device?", "Delete Device", "DELETE", "CANCEL");
                }
                else
                {
                    answer = await DialogService.ConfirmAlertAsync("Do you want to delete the selected devices?", "Delete Devices", "DELETE", "CANCEL");
                }

            if (answer)
            {
                this.IsLoadingText = true;
                // Each group is flattened into (group, device) pairs so selected devices from all
                // groups end up in one list. Null groups are skipped.
                var listOfDevicesToDelete = ListOfViewDevices
                    .Where((moreDevicesUIViewModel) => moreDevicesUIViewModel != null)
                    .SelectMany<MoreDevicesUIViewModel, DeviceDetailsViewModel, (MoreDevicesUIViewModel viewModel, DeviceDetailsViewModel device)>(
                        (moreDevicesUIViewModel) => moreDevicesUIViewModel,
                        (moreDevicesUIViewModel, device) => (moreDevicesUIViewModel, device))
                    .Where(a => a.device.IsDeviceSelected)
                    .Select(a => a.device).ToList();

                // Dont Delete Modules assigned to Fan Control
                if (listOfDevicesToDelete.Any(d => (d.ModulesDeviceModel?.FanEvent ?? 0) > 0))
                {
                    this.IsLoadingText = false;
                    await this.DialogService.ShowAlertAsync("Modules assigned to Fan Control can not be deleted", "Error", "Ok");
                    return;
                }

                // For example, with 5 selected and 3 deleted, the count becomes 2.
                SelectedDeviceCount = SelectedDeviceCount - listOfDevicesToDelete.Count;
                // The list is passed by ref, so the database helper may replace it before it is
                // used below.
                DatabaseUtility.PerformDeviceCUDOperation(ref listOfDevicesToDelete, DatabaseUtility.DatabaseOperation.Delete, PanelDetails.PanelTypeVariant);

                // Logic zones and fan controls are updated only after the database delete, using
                // the same list.
                await UpdateLogicZonesAndFanControlsForDeletedModules(listOfDevicesToDelete);

                // Once the data is consistent, the deleted devices are removed from the grouped
                // view and selection mode is closed.
                RemoveListOfDevices(listOfDevicesToDelete, false, this.ListOfViewDevices);
                this.IsLoadingText = true;
                this.CloseSelectCommandAsync();
                // The panel's device total drops by the number deleted, and the device list is
                // then rebuilt from the data.
                this.PanelDetails.NoOfDevices = this.PanelDetails.NoOfDevices - listOfDevicesToDelete.Count;
                await this.PopupDevices();
                // Filters are cleared so the rebuilt list shows every remaining device.
                this.IsDevFilterVisible = false;
                this.Filters.Clear();
                this.FilterText = string.Empty;
                this.IsLoadingText = false;
            }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged. The exception is then rethrown to the caller.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "DeleteDevicesCommandAsync exception: " + ex.StackTrace);
                throw;
            }
        }
        #endregion
    }
}
