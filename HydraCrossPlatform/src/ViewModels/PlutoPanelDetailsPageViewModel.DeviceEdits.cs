/*
 * Applies a list of edited devices back into the page's device groups and into the panel's loop
 * model. OnDeviceEdited takes the loop from the first edited device and copies the group-selected
 * flag from the view group to the device group of that loop. It then swaps matching rows in both
 * groups through UpdateMoreDeviceVM, which keeps each row's position, and finally replaces the
 * matching devices inside PanelDetails.ListofLoops. Rows are matched on the detector model or on
 * the module model, whichever carries an address on the first edited device. The shared
 * currentLoopName and IsLoadingText fields are read and set along the way.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using System.Collections.Generic;
using HydraCrossPlatform.ViewModels.UIModels;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        async System.Threading.Tasks.Task OnDeviceEdited(List<DeviceDetailsViewModel> listOfDevices)
        {
            try
            {
                // Work is done only while no loop name is held; if one is already set, the method
                // just closes the selection and clears the loading flag. Once set below, the name
                // is not cleared anywhere in this method.
                if (currentLoopName == null)
                {
                    IsLoadingText = true;
                    // Only the first edited device decides the branch and the loop; an empty list
                    // gives null here, so neither branch runs.
                    var selectedModule = listOfDevices.FirstOrDefault();
                    if (!String.IsNullOrEmpty(selectedModule?.DetectorDeviceModel?.DeviceAddress))
                    {
                        // The loop description doubles as the group title for both lookups below.
                        currentLoopName = selectedModule.DetectorDeviceModel.LoopDetails.LoopDescription;
                        var selectedModuleModel = ListOfDevices
                                                       .Where(devices => devices.Title == currentLoopName)
                                                       .FirstOrDefault();
                        var ViewModuleModel = ListOfViewDevices
                                                      .Where(devices => devices.Title == currentLoopName)
                                                      .FirstOrDefault();

                        // The flag is copied only when the view group exists and holds at least
                        // one row; the device group with the same title is expected to exist,
                        // since it is dereferenced directly.
                        if (ViewModuleModel != null && ViewModuleModel.Count() > 0)
                        {
                            selectedModuleModel.IsGroupSelected = ViewModuleModel.IsGroupSelected;
                        }

                        // Rows must match on both the detector DeviceAddress and Id, so a row with
                        // the same address but another Id is left alone. The query is lazy and is
                        // materialized inside UpdateMoreDeviceVM.
                        var selectDetails = ViewModuleModel.Where(devce => listOfDevices.Any(devyc => devyc.DetectorDeviceModel.DeviceAddress == devce.DetectorDeviceModel.DeviceAddress && devyc.DetectorDeviceModel.Id == devce.DetectorDeviceModel.Id));
                        if (selectDetails != null && selectDetails.Any())
                        {
                            UpdateMoreDeviceVM(listOfDevices, ViewModuleModel, ListOfViewDevices, selectDetails);
                        }
                        selectDetails = selectedModuleModel.Where(devce => listOfDevices.Any(devyc => devyc.DetectorDeviceModel.DeviceAddress == devce.DetectorDeviceModel.DeviceAddress && devyc.DetectorDeviceModel.Id == devce.DetectorDeviceModel.Id));
                        if (selectDetails != null && selectDetails.Any())
                        {
                            UpdateMoreDeviceVM(listOfDevices, selectedModuleModel, ListOfDevices, selectDetails);
                        }
                        // Searches every loop, not just currentLoopName's, skipping null loops and
                        // loops without a device list; each device is paired with its loop and
                        // then the pair is reduced back to the device.
                        var data = PanelDetails.ListofLoops.Where(loop => loop != null && loop.ListofDevices != null)
                           .SelectMany(loop => loop.ListofDevices, (loop, device) => new { loop, device })
                           .Where(a => listOfDevices.Any(devyc => devyc.DetectorDeviceModel.DeviceAddress == a.device.DetectorDeviceModel.DeviceAddress && devyc.DetectorDeviceModel.Id == a.device.DetectorDeviceModel.Id))
                           .Select(a => a.device);
                        if (data != null && data.Any())
                        {
                            // ToList snapshots the matches before the loop lists are changed
                            // below, because the lazy query reads those same lists.
                            foreach (var item in data.ToList())
                            {
                                if (item != null)
                                {
                                    // The target loop is found by comparing LoopName with the
                                    // device's own loop description; First throws if none matches,
                                    // and the catch logs and rethrows.
                                    var loopsdevices = PanelDetails.ListofLoops.Where(lop => lop.LoopName == item.DetectorDeviceModel.LoopDetails.LoopDescription).First();
                                    loopsdevices.ListofDevices.Remove(item);
                                    // Unlike the group update, the replacement is appended, so a
                                    // loop [A, B, C] with B edited becomes [A, C, B']. If the
                                    // edited list holds two entries with the same address and Id,
                                    // the first one is used.
                                    loopsdevices.ListofDevices.Add(listOfDevices.Where(dev => dev.DetectorDeviceModel.DeviceAddress == item.DetectorDeviceModel.DeviceAddress && dev.DetectorDeviceModel.Id == item.DetectorDeviceModel.Id).ToList()[0]);
                                    // The last element is the device just added, so its selection
                                    // mark is cleared.
                                    loopsdevices.ListofDevices[loopsdevices.ListofDevices.Count - 1].IsDeviceSelected = false;
                                }
                            }
                        }
                    }
                    else if (!String.IsNullOrEmpty(selectedModule?.ModulesDeviceModel?.DeviceAddress))
                    {
                        // Same steps as the detector branch, with every match made on the module
                        // model's DeviceAddress and Id.
                        currentLoopName = selectedModule.ModulesDeviceModel.LoopDetails.LoopDescription;
                        var selectedModuleModel = ListOfDevices
                           .Where(devices => devices.Title == currentLoopName)
                           .FirstOrDefault();
                        var ViewModuleModel = ListOfViewDevices
                           .Where(devices => devices.Title == currentLoopName)
                           .FirstOrDefault();

                        if (ViewModuleModel != null && ViewModuleModel.Count() > 0)
                        {
                            selectedModuleModel.IsGroupSelected = ViewModuleModel.IsGroupSelected;
                        }

                        var selectDetails = ViewModuleModel.Where(devce => listOfDevices.Any(devyc => devyc.ModulesDeviceModel.DeviceAddress == devce.ModulesDeviceModel.DeviceAddress && devyc.ModulesDeviceModel.Id == devce.ModulesDeviceModel.Id));
                        if (selectDetails != null && selectDetails.Any())
                        {
                            UpdateMoreDeviceVM(listOfDevices, ViewModuleModel, ListOfViewDevices, selectDetails);
                        }
                        selectDetails = selectedModuleModel.Where(devce => listOfDevices.Any(devyc => devyc.ModulesDeviceModel.DeviceAddress == devce.ModulesDeviceModel.DeviceAddress && devyc.ModulesDeviceModel.Id == devce.ModulesDeviceModel.Id));
                        if (selectDetails != null && selectDetails.Any())
                        {
                            UpdateMoreDeviceVM(listOfDevices, selectedModuleModel, ListOfDevices, selectDetails);
                        }
                        var data = PanelDetails.ListofLoops.Where(loop => loop != null && loop.ListofDevices != null)
                           .SelectMany(loop => loop.ListofDevices, (loop, device) => new { loop, device })
                           .Where(a => listOfDevices.Any(devyc => devyc.ModulesDeviceModel.DeviceAddress == a.device.ModulesDeviceModel.DeviceAddress && devyc.ModulesDeviceModel.Id == a.device.ModulesDeviceModel.Id))
                           .Select(a => a.device);
                        if (data != null && data.Any())
                        {
                            foreach (var item in data.ToList())
                            {
                                if (item != null)
                                {
                                    var loopsdevices = PanelDetails.ListofLoops.Where(lop => lop.LoopName == item.ModulesDeviceModel.LoopDetails.LoopDescription).First();
                                    loopsdevices.ListofDevices.Remove(item);
                                    loopsdevices.ListofDevices.Add(listOfDevices.Where(dev => dev.ModulesDeviceModel.DeviceAddress == item.ModulesDeviceModel.DeviceAddress && dev.ModulesDeviceModel.Id == item.ModulesDeviceModel.Id).ToList()[0]);
                                    loopsdevices.ListofDevices[loopsdevices.ListofDevices.Count - 1].IsDeviceSelected = false;

                                }
                            }
                        }
                    }
                }
                // Reached on both the worked and the skipped path, before the loading flag is
                // cleared.
                CloseSelectCommandAsync();
                IsLoadingText = false;
            }
            catch (Exception ex)
            {
                IsLoadingText = false;
                // Only the stack trace is logged; the bare throw rethrows the same exception with
                // its original stack.
                DependencyService.Get<Honeywell.EVVOTRO.Tools.Logger.DependencyServices.ILogger>().Error("PanelDetailsPageViewModel", "OnDeviceEdited exception: " + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Puts each edited device back in its loop group, at the place of the row it replaces,
        /// matched by DeviceAddress and the detector and module Ids. The groups here are loops, so
        /// a device never moves to another group of ListofViewModels.
        /// </summary>
        private void UpdateMoreDeviceVM(List<DeviceDetailsViewModel> listOfDevices, MoreDevicesUIViewModel moreDeviceViewList, IList<MoreDevicesUIViewModel> ListofViewModels, IEnumerable<DeviceDetailsViewModel> deviceModified)
        {
            // deviceModified is normally a lazy filter over this same group, so it is copied
            // first; otherwise the loop would keep reading the group while removing from it.
            foreach (var device in deviceModified.ToList())
            {
                // The index is taken before removal so the replacement lands in the same slot: in
                // [A, B, C] with B edited, index is 1, removal gives [A, C], and insertion gives
                // [A, B', C].
                var index = moreDeviceViewList.IndexOf(device);
                moreDeviceViewList.Remove(device);
                // This lookup uses the top-level DeviceAddress plus both Ids; First throws if no
                // edited device matches all three.
                var matchingDevice = listOfDevices.First(x => x.DeviceAddress == device.DeviceAddress && x.DetectorDeviceModel.Id == device.DetectorDeviceModel.Id && x.ModulesDeviceModel.Id == device.ModulesDeviceModel.Id);
                matchingDevice.IsDeviceSelected = false;
                moreDeviceViewList.Insert(index, matchingDevice);
            }
        }
    }
}
