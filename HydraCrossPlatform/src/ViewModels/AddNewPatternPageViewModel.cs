/*
 * A page view model for creating or editing a pattern, meaning a numbered group of output-module
 * devices on a panel. InitializeAsync takes the pattern and the panel from navigation, fills
 * DeviceList with the pattern's output modules sorted by loop, and picks create or edit mode. Done
 * saves the pattern, then sends the updated pattern object over MessagingCenter and navigates
 * back. AddMoreDevices saves first, subscribes for a reply and opens the device picker.
 * UpdateDevicesForPatterns merges the devices that come back into the list. The shared state is
 * the pattern object in viewModel, plus canClose, which SavePatterns sets and Done reads.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.StringResources;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class AddNewPatternPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The pattern object shared with the caller. Saves write its id, panel, number and device
        /// count, and Done sends this same instance back.
        /// </summary>
        PatternsDetailsViewModel viewModel;
        private PanelSiteViewModel panelDetails;
        private bool isEdit;
        private bool isAddMoreDeviceClick;
        private string pageTitle;
        private string buttonTitle;
        private string deviceCount;
        ObservableCollection<DeviceDetailsViewModel> listOfDevices;
        /// <summary>
        /// Zone rows for the panel. They are loaded only in InitializeAsync when a panel was
        /// passed, and looked up again when picked devices are merged in.
        /// </summary>
        List<BaseDataModel> zones;

        public ICommand GoBackCommand
        {
            get
            {
                // Each read of the property builds a new Command bound to the handler.
                return new Command(GoBack);
            }
        }

        public ICommand AddMoreCommand
        {
            get
            {
                return new Command(AddMoreDevices);

            }
        }

        public ICommand DoneCommand
        {
            get
            {
                return new Command(Done);
            }
        }


        public AddNewPatternPageViewModel()
        {
            viewModel = new PatternsDetailsViewModel();
        }

        /// <summary>
        /// Set by SavePatterns; Done only sends the message and navigates back while it is true.
        /// </summary>
        private bool canClose = true;

        public async override Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // The panel is read first because the device labels built below need its loops and
            // zones.
            if (navigationData2 != null && navigationData2 is PanelSiteViewModel)
            {
                PanelDetails = navigationData2 as PanelSiteViewModel;

            }

            if (navigationData != null && navigationData is PatternsDetailsViewModel)
            {
                viewModel = navigationData as PatternsDetailsViewModel;
                PatternNumber = viewModel.PatternNumber;
                DeviceCount = viewModel.DeviceCount;
                DeviceList.Clear();


                if (PanelDetails != null)
                {
                    zones = DatabaseUtility.GetAllZoneDetails(PanelDetails.Id);




                    if (viewModel.ListOfDevices != null && viewModel.ListOfDevices.Count > 0)
                    {
                        // The loop comparer orders the devices, and only output modules are kept,
                        // so the list can hold fewer devices than the pattern.
                        foreach (var device in viewModel.ListOfDevices.OrderBy(d => d, new DeviceDetailsComaprerBasedOnLoop()))
                        {
                            var zone = zones.Where(z => z.Id == device.ZoneID)
                                ?.ToList()[0];

                            if (device.DeviceCategory == DevCategory.OutputModules)
                            {
                                var vm = new DeviceDetailsViewModel(device);
                                // The label joins the device's loop name and zone number. For
                                // example, loop name "Loop 1" and zone number 3 give "Loop 1 |
                                // Zone 3".
                                vm.FormattedZoneDescription = PanelDetails.ListofLoops.Where(l => l.Id == device.LoopID).ToList()[0].LoopName + " | Zone " + ((ZoneDetailsModel)zone).ZoneNumber;
                                DeviceList.Add(vm);
                            }
                        }
                    }
                }
                // Recounted after filtering, so the count covers only the output modules shown.
                DeviceCount = DeviceList?.Count.ToString();

            }

            // A pattern named "new" opens in create mode. In create mode, pattern number 5 gives
            // the title "Pattern 5" and the create button text; edit mode shows the pattern's name
            // and the save text.
            if (viewModel != null && viewModel.PatternName != "new")
            {
                isEdit = true;
                PageTitle = viewModel.PatternName;
                ButtonTitle = AppResources.save;
            }
            else
            {
                isEdit = false;
                PageTitle = $"Pattern {viewModel.PatternNumber}";
                ButtonTitle = AppResources.createproj;

            }




        }

        public string PageTitle
        {
            get
            {
                return pageTitle;
            }
            set
            {
                pageTitle = value;
                OnPropertyChanged("PageTitle");

            }
        }

        public string ButtonTitle
        {
            get { return buttonTitle; }
            set
            {
                buttonTitle = value;
                OnPropertyChanged("ButtonTitle");

            }
        }

        /// <summary>
        /// Rebuilds DeviceList from a pattern's device models and labels each one with its loop
        /// name only. An empty or null device list leaves the current list untouched.
        /// </summary>
        private async Task SetDevices(PatternsDetailsViewModel patternObj)
        {
            if (patternObj.ListOfDevices == null || patternObj.ListOfDevices.Count == 0)
            {
                return;
            }
            DeviceList.Clear();


            await Task.Run(() =>
            {
                var models = GetDeviceViewModel(patternObj.ListOfDevices);
                if (models != null && models.Count > 0)
                {
                    foreach (var item in models)
                    {
                        DeviceList.Add(item);
                        item.FormattedZoneDescription = item.DeviceModel?.LoopDetails?.LoopName;
                    }
                }
            });

        }




        /// <summary>
        /// Wraps each device model in a view model with its type and zone description; the
        /// description is empty when the device has no zone details. The formatted zone label is
        /// then filled in from the database for this panel.
        /// </summary>
        private ObservableCollection<DeviceDetailsViewModel> GetDeviceViewModel(List<DeviceDetailModel> listDeviceModel)
        {

            List<DeviceDetailsViewModel> listDevicesViewModel = new List<DeviceDetailsViewModel>();
            foreach (var device in listDeviceModel)
            {
                var deviceViewModel = new DeviceDetailsViewModel(device);
                deviceViewModel.SelectedType = device.DeviceType;
                deviceViewModel.Zone = device.ZoneDetails != null ? device.ZoneDetails.ZoneDescription : "";
                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(deviceViewModel, PanelDetails.Id);
                listDevicesViewModel.Add(deviceViewModel);
            }

            return listDevicesViewModel.ToObservableCollection();


        }

        /// <summary>
        /// Always false; nothing in this class changes it.
        /// </summary>
        public bool IsEnabled { get { return false; } }
        public PanelSiteViewModel PanelDetails
        {
            get
            {
                return panelDetails;

            }
            set
            {
                panelDetails = value;
                OnPropertyChanged("PanelDetails");
            }


        }

        /// <summary>
        /// Stored on the shared pattern object, so the caller holding that object sees the change.
        /// </summary>
        public int PatternNumber
        {
            get
            {
                return viewModel.PatternNumber;
            }
            set
            {
                viewModel.PatternNumber = value;
                OnPropertyChanged("PatternNumber");
            }



        }
        public string DeviceCount
        {
            get
            {
                // The getter rebuilds the text from DeviceList on every read, for example "4
                // Devices". A set therefore mainly raises the change notification.
                deviceCount = $"{(DeviceList != null ? DeviceList.Count.ToString() : "No")} Devices";

                return deviceCount;

            }
            set
            {
                deviceCount = value;
                OnPropertyChanged("DeviceCount");

            }
        }

        public ObservableCollection<DeviceDetailsViewModel> DeviceList
        {
            get
            {
                // Created on first read, so callers can Clear or Add without a null check.
                if (listOfDevices == null)
                {
                    listOfDevices = new ObservableCollection<DeviceDetailsViewModel>();
                }


                return listOfDevices;
            }
            set
            {
                listOfDevices = value;
                OnPropertyChanged("DeviceList");
            }
        }

        private void SavePatterns()
        {
            int patternId = 0;
            try
            {
                // Numbers above 40 are refused. For example, 41 shows the alert, sets canClose to
                // false and returns before anything is written.
                if (PatternNumber > 40)
                {
                    canClose = false;
                    // The alert is queued on the UI thread and not awaited, so the method returns
                    // straight away.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DialogService.ShowAlertAsync("Pattern number cannot be greater than 40.", "Pattern Limit", "OK");

                    });
                    return;
                }
                canClose = true;

                // Only the panel, number and id (in edit mode) are filled in; the device and zone
                // lists sent to the database start empty.
                PatternDetailsModel patternModel = new PatternDetailsModel();
                patternModel.PanelID = PanelDetails.Id;
                patternModel.PatternNumber = PatternNumber;
                patternModel.ListOfDevices = new List<DeviceDetailModel>();
                patternModel.ListOfZones = new List<ZoneDetailsModel>();
                if (isEdit)
                {
                    patternModel.Id = viewModel.Id;
                    DatabaseUtility.PerformPatternUpdateOperations(patternModel);

                }
                else
                {
                    // Only a new save returns an id. In edit mode patternId stays 0, so viewModel
                    // keeps its existing Id. Once saved, the pattern is updated on later saves.
                    patternId = DatabaseUtility.PerformPatternSaveOperations(patternModel);
                    // Later saves from this page update the pattern instead of inserting it again.
                    isEdit = true;
                }
                UpdatePatternViewModel(patternId);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the message.
                Xamarin.Forms.DependencyService.Get<ILogger>().Error("AddNewPatternPageViewModel", "SavePatterns exception: " + ex.StackTrace);
                // The error is logged and the page stays open, as for a pattern over 40.
                canClose = false;
            }
        }

        /// <summary>
        /// Update pattern view model with the saved pattern's id, panel, number and device count.
        /// Patterns view model will be used for displaying the patterns in the patterns page. 
        /// </summary>
        /// <param name="patternId"></param>
        private void UpdatePatternViewModel(int patternId)
        {
            if (patternId > 0)
            {
                viewModel.Id = patternId;
            }
            viewModel.PanelID = PanelDetails.Id;
            viewModel.PatternNumber = PatternNumber;
            // An empty list gives "No Devices", and two devices give "2 Devices".
            viewModel.DeviceCount = $"{((DeviceList != null && DeviceList.Count > 0) ? DeviceList.Count.ToString() : "No")} Devices";



        }

        private async void GoBack()
        {
            await NavigationService.NavigateBackAsync();

        }

        private void Done()
        {
            // Once AddMoreDevices has run, it has already saved, so Done skips saving and uses the
            // canClose value from that save.
            if (!isAddMoreDeviceClick)
            {
                SavePatterns();
            }
            if (canClose)
            {
                // Subscribers get the updated pattern object before the page is popped.
                MessagingCenter.Send<PatternsDetailsViewModel>(viewModel, "PatternsDetails");
                GoBack();

            }
        }

        private async void AddMoreDevices()
        {

            // Flattens every loop's devices into pairs of loop and device, keeps the output
            // modules and returns just the devices. Loops that are null or have no device list are
            // skipped.
            var devices = PanelDetails.ListofLoops.Where(l => l != null && l.ListofDevices != null).SelectMany(l => l.ListofDevices, (l, d) => new { l, d }).Where(a => a.d.DeviceModel.DeviceCategory == DevCategory.OutputModules).Select(d => d.d).ToList();



            // Shows the alert if there are no loops, if no loop has devices, or if no
            // addressable devices were found.
            if (PanelDetails.ListofLoops == null || PanelDetails.ListofLoops.Count == 0 || PanelDetails.ListofLoops.Any(l => l.ListofDevices.Any()) == false || (devices == null || devices.Count == 0))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DialogService.ShowAlertAsync("Panel has no devices to add.", "No Device", "OK");

                });
                return;
            }
            // The shared pattern's candidate list is replaced with this panel's output modules,
            // which the picker page receives through viewModel.
            viewModel.ListOfAllDevicesViewModel.Clear();
            viewModel.ListOfAllDevicesViewModel = devices.ToObservableCollection();

            isAddMoreDeviceClick = true;
            // The pattern is saved before leaving, so a new pattern gets its id before devices are
            // chosen for it.
            SavePatterns();
            // The subscription is made before navigating so that the picker's reply reaches
            // UpdateDevicesForPatterns.
            MessagingCenter.Subscribe<PatternsDetailsViewModel>(this, "AddDeviceToPatterns", UpdateDevicesForPatterns);

            await NavigationService.NavigateToAsync(typeof(AddMoreDevicesViewModel), PanelDetails, viewModel);
        }

        private void UpdateDevicesForPatterns(PatternsDetailsViewModel obj)
        {
            foreach (var model in obj.ListOfDevicesViewModel)
            {
                // Devices already in the list, matched by model Id, are skipped, so picking one
                // twice adds it once.
                if (!DeviceList.Any(d => d.DeviceModel.Id == model.DeviceModel.Id))
                {
                    var zoneModel = zones.Where(z => z.Id == model.DeviceModel.ZoneID)?.ToList()[0];

                    DeviceList.Add(model);

                    model.FormattedZoneDescription = model.DeviceModel?.LoopDetails?.LoopName + " | Zone " + ((ZoneDetailsModel)zoneModel).ZoneNumber;

                }
            }
            // Sorted again with the loop comparer after the merge. Assigning a new collection
            // raises the DeviceList change notification.
            DeviceList = DeviceList.OrderBy(d => d.DeviceModel, new DeviceDetailsComaprerBasedOnLoop()).ToObservableCollection();
            // The text is taken from the count of the reply's picked-device list, not from
            // DeviceList.
            DeviceCount = $"{(DeviceList == null && viewModel.ListOfDevicesViewModel.Count == 0 ? "No" : viewModel.ListOfDevicesViewModel.Count.ToString())} Devices";
        }
    }
}
