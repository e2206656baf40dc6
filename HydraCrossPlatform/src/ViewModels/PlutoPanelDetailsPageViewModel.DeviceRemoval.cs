/*
 * Removes devices from the grouped device lists shown for a panel, runs the change-zone selection
 * mode, and removes logic zone outputs and fan-control references that point at deleted I/O
 * modules. RemoveListOfDevices matches devices by address together with loop description. It
 * removes each match from the group's loop model and from the group itself, then republishes the
 * groups on the main thread. SelectZoneCommandAsync switches into a selection mode and, on a
 * "changezone" request, marks the selected detectors in the panel's loops before navigating to the
 * zone page; CloseSelectCommandAsync leaves that mode.
 * UpdateLogicZonesAndFanControlsForDeletedModules does its persistence calls on a background task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using Acr.UserDialogs;
using HydraCrossPlatform.Localization;
using HydraCrossPlatform.Helpers;
using System.Collections;
using Microsoft.AppCenter.Crashes;
using Plugin.Permissions.Abstractions;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Plugin.StoreReview;
using Newtonsoft.Json;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;


namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// devicesExceptInTheList inverts the match. When it is false, devices found in
        /// listOfDevicesToDelete are removed; when it is true, every addressed device not in the
        /// list is removed. Example: a group holds A, B and C and the list is {B}; false removes B,
        /// true removes A and C. A device with neither a detector nor a module address is never
        /// removed.
        /// </summary>
        private void RemoveListOfDevices(IEnumerable<DeviceDetailsViewModel> listOfDevicesToDelete, bool devicesExceptInTheList, IEnumerable<MoreDevicesUIViewModel> listOfMoreDevicesUIVM)
        {
            // On any exception, removals already made stay in place; the error is logged and
            // tracked instead of being rethrown.
            try
            {

                // The groups are iterated over a snapshot, and the same groups are later wrapped
                // in the new view collection.
                foreach (var item in listOfMoreDevicesUIVM.ToList())
                {
                    // Devices to take out of the group itself are collected here and removed only
                    // in the second pass below, while the loop model list is updated immediately.
                    var tempListOfDevices = new List<DeviceDetailsViewModel>();
                    // A copy of the group is enumerated, so nothing removed from the group during
                    // this pass can disturb the iteration.
                    foreach (var moredevice in item.ToList())
                    {
                        // A detector address takes precedence: when it is set, the module address
                        // is not checked at all. A match needs both the address and the loop
                        // description to be equal; an address alone is not enough.
                        if (moredevice.DetectorDeviceModel.DeviceAddress != null && moredevice.DetectorDeviceModel.DeviceAddress != string.Empty)
                        {
                            // Where plus FirstOrDefault is used only as an existence test for this
                            // device in the deletion list.
                            if (listOfDevicesToDelete.Where(deviceToDel => deviceToDel.DetectorDeviceModel.DeviceAddress == moredevice.DetectorDeviceModel.DeviceAddress && deviceToDel.DetectorDeviceModel.LoopDetails.LoopDescription == moredevice.DetectorDeviceModel.LoopDetails.LoopDescription).FirstOrDefault() != null)
                            {
                                if (!devicesExceptInTheList)
                                {
                                    // Miscobj is cast to LoopDetailsViewModel so its ListofDevices
                                    // stays in step with the group. Any other type makes the cast
                                    // throw, which ends up in the catch below.
                                    tempListOfDevices.Add(moredevice);
                                    /* Removing devices logic from list*/
                                    var devDetails = ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Where(deviceToDel => deviceToDel.DetectorDeviceModel.DeviceAddress == moredevice.DetectorDeviceModel.DeviceAddress && deviceToDel.DetectorDeviceModel.LoopDetails.LoopDescription == moredevice.DetectorDeviceModel.LoopDetails.LoopDescription)
                                   .FirstOrDefault();
                                    if (devDetails != null)
                                    {
                                        ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Remove(devDetails);
                                    }
                                    // This count still includes the device, because the group is
                                    // not changed until the second pass, which recomputes the
                                    // subtitle.
                                    item.SubTitle = "Devices : " + item.Count().ToString();
                                }
                            }
                            else
                            {
                                // Inverted mode: a device absent from the deletion list is the one
                                // removed.
                                if (devicesExceptInTheList)
                                {
                                    tempListOfDevices.Add(moredevice);
                                    var devDetails = ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Where(deviceToDel => deviceToDel.DetectorDeviceModel.DeviceAddress == moredevice.DetectorDeviceModel.DeviceAddress && deviceToDel.DetectorDeviceModel.LoopDetails.LoopDescription == moredevice.DetectorDeviceModel.LoopDetails.LoopDescription)
                                   .FirstOrDefault();
                                    if (devDetails != null)
                                    {
                                        ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Remove(devDetails);
                                    }
                                }
                            }
                        }
                        else if (moredevice.ModulesDeviceModel.DeviceAddress != null && moredevice.ModulesDeviceModel.DeviceAddress != string.Empty)
                        {
                            // Module devices follow the same rules as detectors, using the module
                            // model's address and loop description.
                            if (listOfDevicesToDelete.Where(deviceToDel => deviceToDel.ModulesDeviceModel.DeviceAddress == moredevice.ModulesDeviceModel.DeviceAddress && deviceToDel.ModulesDeviceModel.LoopDetails.LoopDescription == moredevice.ModulesDeviceModel.LoopDetails.LoopDescription).FirstOrDefault() != null)
                            {
                                if (!devicesExceptInTheList)
                                {
                                    tempListOfDevices.Add(moredevice);
                                    var devDetails = ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Where(deviceToDel => deviceToDel.ModulesDeviceModel.DeviceAddress == moredevice.ModulesDeviceModel.DeviceAddress && deviceToDel.ModulesDeviceModel.LoopDetails.LoopDescription == moredevice.ModulesDeviceModel.LoopDetails.LoopDescription)
                                   .FirstOrDefault();
                                    if (devDetails != null)
                                    {
                                        ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Remove(devDetails);
                                    }
                                    item.SubTitle = "Devices : " + item.Count().ToString();
                                }
                            }
                            else
                            {
                                if (devicesExceptInTheList)
                                {
                                    tempListOfDevices.Add(moredevice);
                                    var devDetails = ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Where(deviceToDel => deviceToDel.ModulesDeviceModel.DeviceAddress == moredevice.ModulesDeviceModel.DeviceAddress && deviceToDel.ModulesDeviceModel.LoopDetails.LoopDescription == moredevice.ModulesDeviceModel.LoopDetails.LoopDescription)
                                   .FirstOrDefault();
                                    if (devDetails != null)
                                    {
                                        ((LoopDetailsViewModel)item.Miscobj).ListofDevices.Remove(devDetails);
                                    }
                                }
                            }
                        }
                    }

                    // Second pass: each collected device is found in the group by the same address
                    // and loop rule and removed. Example: a group of 3 with one removal gets the
                    // subtitle "Devices : 2".
                    foreach (var moredevice in tempListOfDevices)
                    {
                        if (moredevice.DetectorDeviceModel.DeviceAddress != null && moredevice.DetectorDeviceModel.DeviceAddress != string.Empty)
                        {
                            var devDetails = item.Where(deviceToDel =>
                            deviceToDel.DetectorDeviceModel.DeviceAddress == moredevice.DetectorDeviceModel.DeviceAddress &&
                            deviceToDel.DetectorDeviceModel.LoopDetails.LoopDescription == moredevice.DetectorDeviceModel.LoopDetails.LoopDescription)
                            .FirstOrDefault();
                            if (devDetails != null)
                            {
                                item.Remove(devDetails);
                                item.SubTitle = "Devices : " + item.Count().ToString();
                            }
                        }
                        else if (moredevice.ModulesDeviceModel.DeviceAddress != null && moredevice.ModulesDeviceModel.DeviceAddress != string.Empty)
                        {
                            var devDetails = item.Where(deviceToDel =>
                            deviceToDel.ModulesDeviceModel.DeviceAddress == moredevice.ModulesDeviceModel.DeviceAddress &&
                            deviceToDel.ModulesDeviceModel.LoopDetails.LoopDescription == moredevice.ModulesDeviceModel.LoopDetails.LoopDescription)
                            .FirstOrDefault();
                            if (devDetails != null)
                            {
                                item.Remove(devDetails);
                                item.SubTitle = "Devices : " + item.Count().ToString();
                            }
                        }
                    }
                    // A group left empty is deselected, so an empty group never stays marked as
                    // selected.
                    if (item.Count == 0)
                        item.IsGroupSelected = false;
                }
                // Bound properties are set on the main thread. The new ObservableCollection gives
                // the view a new instance.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoadingText = true;
                    ListOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>(listOfMoreDevicesUIVM.ToList());
                    if (ListOfViewDevices.Count > 0)
                    {
                        // ListOfDevices is replaced only when at least one group remains; with no
                        // groups it keeps its previous value.
                        ListOfDevices = ListOfViewDevices.ToList();
                    }
                    IsLoadingText = false;
                });
            }
            catch (Exception err)
            {
                // The loading flag is reset here on the calling thread, since the main-thread
                // block may never have been queued.
                IsLoadingText = false;
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "RemoveListOfDevices exception: "+ err.StackTrace);
                Crashes.TrackError(err);
            }
        }

        /// <summary>
        /// The parameter is either a device, which selects it, or the string "changezone", which is
        /// compared through ToString. The first call enters selection mode, and later calls act
        /// inside it.
        /// </summary>
        private async Task SelectZoneCommandAsync(object obj)
        {
            try
            {
                // Entering the mode resets the count. A device passed as the parameter becomes the
                // first selection, so the count starts at 1.
                if (!IsChangeZone)
                {
                    IsChangeZone = true;
                    ChangeZoneText = CLEAR_ZONE_CONST;
                    SelectedDeviceCount = 0;
                    if (obj != null && obj is DeviceDetailsViewModel)
                    {
                        ((DeviceDetailsViewModel)obj).IsDeviceSelected = true;
                        SelectedDeviceCount = 1;
                    }
                }
                else
                {
                    // While the label reads clear-zone, any non-null parameter other than
                    // "changezone" clears every selection and stays in the mode. A null parameter
                    // falls through both checks and does nothing.
                    if (ChangeZoneText == CLEAR_ZONE_CONST && obj != null && obj.ToString() != "changezone")
                    {
                        ClearAllDeviceSelection();
                        SelectedDeviceCount = 0;
                        return;
                    }
                    if (obj != null && obj.ToString() == "changezone")
                    {
                        // Only detector devices are considered for zone change, because modules
                        // are filtered out by the check on the detector's address.
                        var selectedDeviceList = GetListOfDevices(ListOfViewDevices).Where(device => !string.IsNullOrEmpty(device.DetectorDeviceModel.DeviceAddress))
                                                            ?.Where(device => device.IsDeviceSelected);
                        // When no addressed detector is selected, an alert is shown and no
                        // navigation happens.
                        if (selectedDeviceList == null || selectedDeviceList.Count() <= 0)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                UserDialogs.Instance.Alert(StringResources.AppResources.ErrorMessage_ChooseDeviceForChangeZone);
                            });
                            return;
                        }
                        // The selected detectors are located among the DetectorDevices of the
                        // panel's loops. selectedDeviceList is a deferred query, so each Contains
                        // enumerates the filtered sequence again.
                        foreach (var device in PanelDetails.ListofLoops.Where(loop => loop.DetectorDevices.Count > 0 || loop.ModulesDevices.Count > 0)
                            .SelectMany(loop => loop.DetectorDevices, (loop, loopDevice) => new { Loop = loop, Device = loopDevice })
                            .Where(loopDevice => selectedDeviceList.Contains(loopDevice.Device))
                            .Select(loopDevice => loopDevice.Device))
                        {
                            // The flag is set on the loop's device objects, which belong to
                            // PanelDetails, the object handed to the zone page.
                            device.IsDeviceSelected = true;
                        }

                        // PanelDetails is the navigation parameter, so the zone page reads the
                        // selection from the flags set above.
                        await NavigationService.NavigateToAsync(typeof(SelectZonePageViewModel), PanelDetails, null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Leaves change-zone mode: it hides the selection layout, restores the change-zone label
        /// and clears every device selection.
        /// </summary>
        private void CloseSelectCommandAsync()
        {
            IsSelectedDevicesLayoutVisible = false;
            IsChangeZone = false;
            ChangeZoneText = CHANGE_ZONE_CONST;
            ClearAllDeviceSelection();
        }

        /// <summary>
        /// Handles the deletion of module outputs from the applicable zones and fan-controls.
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        private async Task UpdateLogicZonesAndFanControlsForDeletedModules(List<DeviceDetailsViewModel> devices)
        {
            // Only devices whose module model is an I/O module are handled; entries without a
            // module model are skipped.
            var modules = devices.Where(d => d.ModulesDeviceModel != null && d.ModulesDeviceModel.ModulesCategory == ModuleCategory.IO_Modules).Select(d => d.ModulesDeviceModel).ToList();
            // Persistence work runs off the calling thread, and the caller's await completes only
            // after every module is processed.
            await Task.Run(() =>
            {
                foreach (var module in modules)
                {
                    // Zones are re-read for each module, so a deletion made for one module is seen
                    // when the next one is processed.
                    var zonesForPanel = DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "GetZonesByPanelIdApp", PanelDetails.PanelPlutoModel.Id) as List<BaseDataModel>;
                    // Collects output ids, not zone ids: relay I/O card outputs whose
                    // SelectedOutput is this module's Id. Example: a zone output with Id 7
                    // pointing at the module yields {7}.
                    int[] deletableLzList = zonesForPanel.Select(m => m as LogicZoneModel)
                        .SelectMany(lz => lz.Outputs)
                        .Where(o => o.OutputType == OutputCategoryType.RelayIOCardOutput && o.SelectedOutput == module.Id)
                        .Select(o => o.Id).ToArray();

                    // The delete call is skipped when no output refers to the module.
                    if (deletableLzList != null && deletableLzList.Length > 0)
                    {
                        DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "DeleteLogicZoneOutput", deletableLzList);
                    }

                    var fanControlsForPanel = DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", PanelDetails.PanelPlutoModel.Id) as List<FanControlModel>;
                    foreach (FanControlModel fc in fanControlsForPanel)
                    {
                        // Records whether this fan control lost an ON or OFF reference to the
                        // module, which triggers the cleanup of its zone outputs below.
                        var hasUpdatedOnAddress = false;
                        if (fc.FanONLoopId == module.LoopId)
                        {
                            // The numeric address is compared as text against the module's string
                            // address. Example: 12 matches "12" but not "012", and only on the
                            // same loop id.
                            if (fc.FanONAddress.ToString().Equals(module.DeviceAddress))
                            {
                                // Zero loop id and address clear the reference, and the update is
                                // saved at once. A fan control matching both ON and OFF is
                                // therefore saved twice.
                                fc.FanONLoopId = 0;
                                fc.FanONAddress = 0;
                                DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), BaseDataAccess.UPDATE, fc);
                                hasUpdatedOnAddress = true;
                            }
                        }

                        if (fc.FanOFFLoopId == module.LoopId)
                        {
                            if (fc.FanOFFAddress.ToString().Equals(module.DeviceAddress))
                            {
                                fc.FanOFFLoopId = 0;
                                fc.FanOFFAddress = 0;
                                DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), BaseDataAccess.UPDATE, fc);
                                hasUpdatedOnAddress = true;
                            }
                        }

                        // When a fan control lost a reference, the zone outputs of type FanControl
                        // pointing at it are deleted. These use zonesForPanel as fetched above;
                        // they differ in output type from the relay outputs deleted earlier, so
                        // the two deletions do not overlap.
                        if (hasUpdatedOnAddress)
                        {
                            int[] deletableLzList1 = zonesForPanel.Select(m => m as LogicZoneModel)
                                .SelectMany(lz => lz.Outputs)
                                .Where(o => o.OutputType == OutputCategoryType.FanControl && o.SelectedOutput == fc.Id)
                                .Select(o => o.Id).ToArray();
                            if (deletableLzList1 != null && deletableLzList1.Length > 0)
                            {
                                DataPersistence.PersistenceInstance.PerformOperation<LogicZoneDataAccess>(typeof(LogicZoneDataAccess), "DeleteLogicZoneOutput", deletableLzList1);
                            }
                        }
                    }
                }
            });
        }
    }

}
