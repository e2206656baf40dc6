/*
 * Loads a panel's loops and their detectors and modules from the database into loop view models
 * and grouped list rows, then rebuilds the device list the page shows. PopupDevices reads the
 * loops and merges them into PanelDetails.ListofLoops. For each loop it attaches the devices to
 * the loop model and the loop's row group, works out which output modules can still take a
 * programmable zone, sorts the groups by loop number into ListOfDevices, and then calls
 * UpdateDeviceListContent. UpdateDeviceListContent runs on a worker thread. It makes fresh device
 * view models for every group, refills the loop models and stores the groups in
 * PreFilterDeviceviewModels. When checkbasedeviceslistChanged is set it also rebuilds
 * BasedeviceList, and it publishes ListOfViewDevices on the main thread unless it was called for
 * filtering. PopupOnBoardModules loads the panel's on-board inputs and outputs separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.PlutoModels;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using HydraCrossPlatform.Services;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.PlutoViewModel.UIModels;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Acr.UserDialogs;
using HydraCrossPlatform;
using System.Collections.ObjectModel;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Returns true only when both parts hold: the label is blank or contains "unassigned" in
        /// any letter case, and Filters holds a ConfigStatusFilter whose IsZoneLabelFilter equals
        /// the argument. For example, "Zone UNASSIGNED" with a matching zone-label filter gives
        /// true. A named zone such as "Lobby" gives false whatever the filters are.
        /// </summary>
        private bool IsZoneTobeFiltered(string formattedZoneDescription, bool isZoneLabelFilter)
        {
            return ((string.IsNullOrWhiteSpace(formattedZoneDescription) || formattedZoneDescription.ToLower().Contains("unassigned"))
                && Filters.Any(filter => (filter is ConfigStatusFilter) && ((ConfigStatusFilter)filter).IsZoneLabelFilter == isZoneLabelFilter));
        }

        /// <summary>
        /// Checks the bars in order 1 to 4 and the first visible one wins, so with Bar2 and Bar3
        /// both visible the result is "Loop 2". With no bar visible it returns an empty string.
        /// </summary>
        private string GetLoopName()
        {
            var loopName = string.Empty;

            if (Bar1Visibility)
            {
                loopName = "Loop 1";
            }
            else if (Bar2Visibility)
            {
                loopName = "Loop 2";
            }
            else if (Bar3Visibility)
            {
                loopName = "Loop 3";
            }
            else if (Bar4Visibility)
            {
                loopName = "Loop 4";
            }
            return loopName;
        }

        /// <summary>
        /// Filters are cleared first so the refreshed group shows every device. currentLoopName is
        /// only set once UpdateDeviceListContent has processed at least one group, so it stands for
        /// "a loop has been loaded" before the first group is expanded and refreshed.
        /// </summary>
        private async Task OnDeviceViewChange()
        {
            Filters.Clear();
            if (!string.IsNullOrWhiteSpace(currentLoopName))
            {
                ListOfViewDevices[0].Expanded = true;
                await RefreshDeviceView(ListOfViewDevices[0]);
            }
        }

        /// <summary>
        /// Builds one collapsed MoreDevicesUIViewModel per loop, and it rebuilds the device lists
        /// of the loop models as it goes. Any exception is logged and reported, and the page keeps
        /// its previous lists.
        /// </summary>
        private async Task PopupDevices()
        {
            try
            {
                // Gathers the output modules of every loop so the programmable-zone list can be
                // built once all loops are read.
                List<DeviceDetailsViewModel> progZonesDevices = new List<DeviceDetailsViewModel>();
                var listOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>();
                listOfLoops.Clear();
                listOfLoops = DatabaseUtility.GetListOfLoops(PanelDetails.PanelPlutoModel);

                // This string order puts "Loop 10" before "Loop 2". The numeric order the page
                // shows is set later, when ListOfDevices is sorted.
                foreach (LoopModel loopmodel in listOfLoops.OrderBy(l => ((LoopModel)l).LoopDescription))
                {
                    var loop = new LoopDetailsViewModel(loopmodel);
                    // Loops are matched by name. An unknown loop is added to PanelDetails, while a
                    // known one keeps its existing view model and only takes the database id just
                    // read. Devices below are still attached to the new view model, not to the
                    // existing one.
                    if (!PanelDetails.ListofLoops.Any(l => l.LoopName == loopmodel.LoopDescription))
                    {
                        PanelDetails.ListofLoops.Add(loop);
                    }
                    else
                    {
                        var existingLoopModel = PanelDetails.ListofLoops.Where(l => l.LoopName == loopmodel.LoopDescription)?.ToList();
                        if (existingLoopModel != null && existingLoopModel.Count > 0)
                        {
                            existingLoopModel[0].LoopPlutoModel.Id = loop.LoopPlutoModel.Id; // update DB id
                        } 
                    }

                    var devices = GetDevices(loopmodel);

                    GetFanControls(PanelDetails.PanelPlutoModel.Id);

                    // When devices is null the count is null, so the subtitle reads "Devices : "
                    // with nothing after it.
                    var numberOfDevices = devices?.Count;

                    // The title is the loop name, which is later parsed for its number. The group
                    // starts collapsed, so UpdateDeviceListContent leaves its rows empty.
                    var loopDevices = new MoreDevicesUIViewModel(loop, loop.LoopName, string.Format("Devices : {0}", numberOfDevices), "Loop", false)
                    {
                        Expanded = false
                    };

                    if (devices != null)
                    {
                        // The loop model's lists are emptied before refilling so that a repeated
                        // load does not add the same devices twice.
                        loop.LoopPlutoModel.Detectors.Clear();
                        loop.LoopPlutoModel.Modules.Clear();

                        foreach (BaseDataModel device in devices)
                        {
                            // Each detector is linked back to its loop model and loop id. It is
                            // then placed in three lists: the loop view model, the loop model and
                            // the visible group.
                            if (device is DetectorsModel)
                            {
                                ((DetectorsModel)device).LoopDetails = loop.LoopPlutoModel;
                                ((DetectorsModel)device).LoopId = loop.LoopPlutoModel.Id;
                                var deviceModel = new DeviceDetailsViewModel((DetectorsModel)device);
                                deviceModel.PlutoModulesBaseType = ((DetectorsModel)device).DeviceTypeId;
                                loop.ListofDevices.Add(deviceModel);
                                loop.LoopPlutoModel.Detectors.Add((DetectorsModel)device);
                                loopDevices.Add(deviceModel);
                            }
                            else if (device is ModulesModel)
                            {
                                ((ModulesModel)device).LoopDetails = loop.LoopPlutoModel;
                                ((ModulesModel)device).LoopId = loop.LoopPlutoModel.Id;
                                // Modules follow the same steps as detectors, and they also load
                                // the programmable zones stored for that module id.
                                var deviceModel = new DeviceDetailsViewModel((ModulesModel)device);
                                deviceModel.PlutoModulesBaseType = ((ModulesModel)device).DeviceTypeId;
                                loop.LoopPlutoModel.Modules.Add((ModulesModel)device);
                                deviceModel.ListOfProgZonesTypes = new ObservableCollection<ProgZoneMapModel>((List<ProgZoneMapModel>)DataPersistence.PersistenceInstance.PerformOperation<ProgZoneMapModel>
                                       (typeof(ProgZoneDataAccess), "GetProgZoneByModuleId", ((ModulesModel)device).Id));

                                loop.ListofDevices.Add(deviceModel);
                                // Runs after ListOfProgZonesTypes is set, since the module's zone
                                // list is its input.
                                this.AssignProgZonesTextandHeight(deviceModel);
                                // Only output modules can take a programmable zone, so only they
                                // are collected.
                                if (deviceModel.ModulesDeviceModel.ModulesCategory == ModuleCategory.Output_Modules)
                                {
                                    progZonesDevices.Add(deviceModel);
                                }

                                loopDevices.Add(deviceModel);
                            }
                        }
                    }
                    listOfViewDevices.Add(loopDevices);
                }
                // These bound properties are set on the UI thread. The loop above has finished, so
                // progZonesDevices is complete when the callback runs.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A module counts as free when both FanEvent and LogicZone_No are 0. Any free
                    // module clears the message. Output modules that are all assigned give the
                    // first message, and having no output modules at all gives the second.
                    if (progZonesDevices.Any(m => m.ModulesDeviceModel.FanEvent == 0 && m.ModulesDeviceModel.LogicZone_No == 0))
                    {
                        NoProgZoneListText = string.Empty;
                    }
                    else if (progZonesDevices.Any())
                    {
                        NoProgZoneListText = "No output modules available. All modules are assigned to logic zones or fan controls";
                    }
                    else
                    {
                        NoProgZoneListText = "No output modules added. Please add an output module and come back to this page to assign Programmable Zone";
                    }
                    // The message is shown only when its text is non-empty.
                    NoProgZoneListTextVisible = NoProgZoneListText.Length > 0;
                    // Only free modules are listed, and the dummy property gets the same
                    // collection instance.
                    ListOfProgZonesDevices = ObservableCollectionUtil.ToObservableCollection(progZonesDevices.Where(m => m.ModulesDeviceModel.FanEvent == 0 && m.ModulesDeviceModel.LogicZone_No == 0).ToList());
                    ListOfProgZonesDevicesdummy = ListOfProgZonesDevices;
                });

                if (listOfViewDevices.Count > 0)
                {
                    // Sorts by the number after "Loop", so "Loop 2" (2) comes before "Loop 10"
                    // (10). A title with no number left after "Loop" is removed makes int.Parse
                    // throw, which the catch below handles. With no loops at all, ListOfDevices
                    // keeps its previous content.
                    ListOfDevices = listOfViewDevices.OrderBy(d => int.Parse(d.Title.Replace("Loop", "").Trim())).ToList();
                }
                
                // Setting this flag makes the rebuild below also refresh BasedeviceList. The
                // visible groups are then cleared and rebuilt with filtering off, so the result
                // gets published.
                checkbasedeviceslistChanged = true;
                ListOfViewDevices.Clear();
                await UpdateDeviceListContent(false);
            }
            catch (Exception e)
            {
                // Logs only the stack trace and sends the exception to App Center Crashes.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "PopupDevices exception: " + e.StackTrace);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// The database reads run on the thread pool, while the view-model lists are built on the
        /// calling thread after each read completes.
        /// </summary>
        private async Task PopupOnBoardModules()
        {
            ListOfOnBoardInputDevices.Clear();
            await Task.Run(() =>
            {
                PanelDetails.PanelPlutoModel.OnBoardInput = (List<OnboardInputModel>)DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardInputByPanelId", PanelDetails.PanelPlutoModel.Id);
            });
            foreach (OnboardInputModel input in PanelDetails.PanelPlutoModel.OnBoardInput)
            {
                // An input is skipped only when both hold: the panel is one of these five variants
                // and the input type is ReQRemove. For example, a ReQRemove input on HIS10 is
                // hidden, but the same input on any other variant is listed.
                if(!(PanelDetails.PanelTypeVariant == Honeywell.EVVOTRO.Tools.DataAccess.PanelVariant.HIS4 ||
                    PanelDetails.PanelTypeVariant == Honeywell.EVVOTRO.Tools.DataAccess.PanelVariant.HIS10 ||
                    PanelDetails.PanelTypeVariant == Honeywell.EVVOTRO.Tools.DataAccess.PanelVariant.CLXL ||
                    PanelDetails.PanelTypeVariant == Honeywell.EVVOTRO.Tools.DataAccess.PanelVariant.HIST2 ||
                    PanelDetails.PanelTypeVariant == Honeywell.EVVOTRO.Tools.DataAccess.PanelVariant.HISX2) ||
                    input.OnboardInputTypeId != OnBoardInput.ReQRemove) // hide reqremove input for specific panel
                {
                    OnBoardInputModulesViewModel onBoardInputModel = new OnBoardInputModulesViewModel(input);
                    ListOfOnBoardInputDevices.Add(onBoardInputModel);
                }
            }

            // Every on-board output is listed, with no variant check.
            ListOfOnBoardOutputDevices.Clear();
            await Task.Run(() =>
            {
                PanelDetails.PanelPlutoModel.OnBoardOutput = (List<OnboardOutputModel>)DataPersistence.PersistenceInstance.PerformOperation<OnBoardIODataAccess>(typeof(OnBoardIODataAccess), "GetAppOnBoardOutputByPanelId", PanelDetails.PanelPlutoModel.Id);
            });
            foreach (OnboardOutputModel output in PanelDetails.PanelPlutoModel.OnBoardOutput)
            {
                OnBoardOutputModulesViewModel onBoardOutputModel = new OnBoardOutputModulesViewModel(output);
                ListOfOnBoardOutputDevices.Add(onBoardOutputModel);
            }
        }

        private List<BaseDataModel> GetDevices(BaseDataModel loopmodel)
        {
            return DatabaseUtility.GetListOfDevices(loopmodel);
        }

        /// <summary>
        /// The data-access operation is picked by its name string. A result that is not a
        /// List&lt;FanControlModel&gt; makes the cast throw, while null is passed through.
        /// </summary>
        private List<FanControlModel> GetFanControls(int panelId)
        {
            return (List<FanControlModel>)DataPersistence.PersistenceInstance.PerformOperation<FanControlDataAccess>(typeof(FanControlDataAccess), "GetFanControlsByPanelId", panelId);
        }

        /// <summary>
        /// When canApplyFilter is true, every group gets its rows, even collapsed ones, and
        /// ListOfViewDevices is not replaced. The result is left in PreFilterDeviceviewModels and
        /// BasedeviceList. When it is false, only expanded groups get rows and the result is
        /// published to the page.
        /// </summary>
        private async Task UpdateDeviceListContent(bool canApplyFilter)
        {
            List<MoreDevicesUIViewModel> _listOfViewDevices;
            try
            {
                _listOfViewDevices = new List<MoreDevicesUIViewModel>();
                // The whole rebuild runs on a worker thread, and only the final assignment to
                // ListOfViewDevices is posted to the main thread.
                await Task.Run(() =>
                {
                    foreach (var item in ListOfDevices)
                    {
                        var sortedList = item.OrderBy(device => device, new DeviceDetailsViewComaprer());
                        // The new group copies the old group's header, expanded state, device
                        // count and group selection. ZoneCount keeps the original count even when
                        // the group gets no rows.
                        var moreDevice = new MoreDevicesUIViewModel(item.Miscobj, item.Title, item.SubTitle, item.ShortName, item.Expanded);
                        moreDevice.ZoneCount = item.Count;
                        moreDevice.IsGroupSelected = item.IsGroupSelected;
                        var loop = new LoopDetailsViewModel(((LoopDetailsViewModel)item.Miscobj).LoopPlutoModel);
                        // Groups that will show rows get automatic height and a row height of 75.
                        // They start empty and are filled in the device loop.
                        if (item.Expanded || canApplyFilter)
                        {
                            moreDevice.ZoneHeight = new GridLength(1, GridUnitType.Auto);
                            moreDevice.ViewCellHeight = 75;
                            moreDevice.Clear();
                        }
                        // The loop in PanelDetails with the same database id is preferred. Its
                        // device list is emptied and refilled here, and only without a match does
                        // the separate copy made above get filled.
                        var originalLoop = PanelDetails.ListofLoops.Where(l => ((BaseDataModel)l.LoopPlutoModel).Id == ((BaseDataModel)((LoopDetailsViewModel)item.Miscobj).LoopPlutoModel).Id);
                        if (originalLoop != null && originalLoop.Any())
                        {
                            originalLoop.First().ListofDevices.Clear();
                            loop = originalLoop.FirstOrDefault();
                        }
                        // Zone number 1 of the panel is looked up once per group and passed to
                        // label formatting. It is null when no such zone exists.
                        var zoneInfo = DatabaseUtility.GetAllZoneDetails(PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant).Where(z => ((ZoneModel)z).ZoneNumber == 1).FirstOrDefault();
                        loop.LoopPlutoModel.Detectors.Clear();
                        loop.LoopPlutoModel.Modules.Clear();

                        // When the loop being filled is not the group's own loop object, that loop
                        // view model takes the old group as its device list.
                        if (item.Count > 0 && !ReferenceEquals(loop, item.Miscobj))
                        {
                            ((LoopDetailsViewModel)item.Miscobj).ListofDevices = item;
                        }
                        foreach (var device in sortedList)
                        {

                            // A device counts as a detector when its detector address is
                            // non-empty, and otherwise as a module when its module address is
                            // non-empty. Devices with neither address are dropped.
                            if (device.DetectorDeviceModel.DeviceAddress != null && device.DetectorDeviceModel.DeviceAddress != string.Empty)
                            {
                                var detector = device.DetectorDeviceModel;
                                var newDeviceModel = new DeviceDetailsViewModel(detector);

                                var newDetector = newDeviceModel.DetectorDeviceModel;
                                // Zone details loaded with a non-zero Id are kept. Otherwise a
                                // placeholder is made from ZoneId, and ZoneId is then synced back
                                // from the result. For example, details with Id 0 and ZoneId 7
                                // give a placeholder with Id 7, while details with Id 5 and ZoneId
                                // 7 end with ZoneId 5.
                                newDetector.ZoneDetails = detector.ZoneDetails.Id != 0 ? detector.ZoneDetails : new ZoneModel() { Id = detector.ZoneId };
                                newDeviceModel.DetectorDeviceModel.ZoneId = newDeviceModel.DetectorDeviceModel.ZoneDetails.Id;

                                newDeviceModel.MDeviceType = GetDeviceType(newDeviceModel.DetectorDeviceModel.DeviceTypeId);
                                newDeviceModel.PlutoModulesBaseType = detector.DeviceTypeId;
                                // Loop id and loop details come from the old group's loop model,
                                // not from the loop being filled.
                                newDeviceModel.DetectorDeviceModel.LoopId = ((LoopDetailsViewModel)item.Miscobj).LoopPlutoModel.Id;
                                newDeviceModel.DetectorDeviceModel.LoopDetails = ((LoopDetailsViewModel)item.Miscobj).LoopPlutoModel;
                                newDeviceModel.DetectorDeviceModel.LoopDetails.Id = newDeviceModel.DetectorDeviceModel.LoopId;

                                // The old selection is carried over, and a selected group forces
                                // every one of its devices to be selected.
                                newDeviceModel.IsDeviceSelected = device.IsDeviceSelected;
                                if (moreDevice.IsGroupSelected)
                                {
                                    newDeviceModel.IsDeviceSelected = true;   
                                }
                                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(newDeviceModel, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant, zoneInfo);
                                loop.ListofDevices.Add(newDeviceModel);

                                loop.LoopPlutoModel.PanelDetails = PanelDetails.PanelPlutoModel;
                                // The loop model receives the detector object the old view model
                                // held, while the list receives the new view model.
                                loop.LoopPlutoModel.Detectors.Add(detector);

                                if (item.Expanded || canApplyFilter)
                                {
                                    moreDevice.Add(newDeviceModel);
                                }                               
                            }
                            else if (device.ModulesDeviceModel.DeviceAddress != null && device.ModulesDeviceModel.DeviceAddress != string.Empty)
                            {
                                var module = device.ModulesDeviceModel;
                                var newDeviceModel = new DeviceDetailsViewModel(module);
                                var newModule = newDeviceModel.ModulesDeviceModel;
                                newModule.ZoneDetails = module.ZoneDetails.Id != 0 ? module.ZoneDetails : new ZoneModel() { Id = module.ZoneId };
                                newDeviceModel.ModulesDeviceModel.ZoneId = newDeviceModel.ModulesDeviceModel.ZoneDetails.Id;

                                newDeviceModel.MDeviceType = GetDeviceType(newDeviceModel.ModulesDeviceModel.DeviceTypeId);
                                newDeviceModel.PlutoModulesBaseType = module.DeviceTypeId;
                                newDeviceModel.ModulesDeviceModel.LoopId = ((LoopDetailsViewModel)item.Miscobj).LoopPlutoModel.Id;
                                newDeviceModel.ModulesDeviceModel.LoopDetails = ((LoopDetailsViewModel)item.Miscobj).LoopPlutoModel;
                                newDeviceModel.ModulesDeviceModel.LoopDetails.Id = newDeviceModel.ModulesDeviceModel.LoopId;

                                newDeviceModel.IsDeviceSelected = device.IsDeviceSelected;
                                if (moreDevice.IsGroupSelected)
                                {
                                    newDeviceModel.IsDeviceSelected = true;
                                }
                                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(newDeviceModel, PanelDetails.PanelPlutoModel.Id, PanelDetails.PanelTypeVariant, zoneInfo);
                                loop.ListofDevices.Add(newDeviceModel);

                                loop.LoopPlutoModel.PanelDetails  = PanelDetails.PanelPlutoModel;
                                loop.LoopPlutoModel.Modules.Add(module);
                                if (item.Expanded || canApplyFilter)
                                {
                                    moreDevice.Add(newDeviceModel);
                                }
                            }
                        }
                        // After the loop, currentLoopName holds the title of the last group
                        // processed.
                        currentLoopName = item.Title;
                        IsAddButtonEnabled = true;
                        _listOfViewDevices.Add(moreDevice);
                    }
                    // The add button is enabled once any group is processed, and disabled again
                    // when GetListOfDevices finds nothing in the rebuilt groups.
                    if (GetListOfDevices(_listOfViewDevices).Count() == 0)
                    {
                        IsAddButtonEnabled = false;
                    }
                    // The list is created on first use, then replaced in place with the rebuilt
                    // groups on every call.
                    if(this.PreFilterDeviceviewModels == null)
                    {
                        this.PreFilterDeviceviewModels = new List<MoreDevicesUIViewModel>();
                    }
                    this.PreFilterDeviceviewModels.Clear();
                    foreach (var loop in _listOfViewDevices)
                    {
                        this.PreFilterDeviceviewModels.Add(loop);
                    }
                    // Each copy takes its rows from the loop view model's full device list, not
                    // from the rebuilt group, so collapsed loops are included too.
                    if (checkbasedeviceslistChanged)
                    {
                        BasedeviceList.Clear();
                        foreach (var loop in _listOfViewDevices)
                        {
                            var loopDetailsVW = new MoreDevicesUIViewModel(loop.Miscobj, loop.Title, loop.SubTitle, loop.ShortName, loop.Expanded);
                            loopDetailsVW.ZoneCount = loop.Count;
                            loopDetailsVW.IsGroupSelected = loop.IsGroupSelected;
                            foreach (var device in ((LoopDetailsViewModel)loop.Miscobj).ListofDevices)
                            {
                                // bkp the parentview model
                                loopDetailsVW.Add(device);
                            }
                            this.BasedeviceList.Add(loopDetailsVW);
                        }
                    }
                    // Only calls made without filtering replace the bound collection, and they do
                    // so on the UI thread.
                    if (!canApplyFilter)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ListOfViewDevices = new ObservableCollection<MoreDevicesUIViewModel>(_listOfViewDevices);
                        });
                    }
                });
            }
            catch (Exception e)
            {
                // On failure the busy and loading flags are reset, and ListOfViewDevices keeps its
                // old content.
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "UpdateDeviceListContent exception: " + e.StackTrace);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                IsBusy = false;
                IsLoadingText = false;
            }
        }
    }
}
