/*
 * Runs a page for creating or editing a zone of a panel and for showing the devices in that zone.
 * InitializeAsync takes the zone, the panel and an edit flag from navigation. It copies the zone's
 * number and description and builds DeviceList from the plain devices and from the Pluto detectors
 * and modules, labelling each with its loop's name. Done validates the entry, saves it with
 * SaveZone, publishes the zone as "ZoneDetails" and goes back. AddMoreDevices saves first, then
 * opens the add-devices page, and that page's reply is merged in by UpdateDevicesForZone. The
 * canClose and isDeviceAdded flags carry state between saving, merging and leaving.
 */
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using BraneRen;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class AddZonePageViewModel: ViewModelBase
    {
        #region Variables
        /// <summary>
        /// The zone being edited. InitializeAsync replaces it with the navigation object when one
        /// is passed, so the bound properties read and write that object, and it is the one that is
        /// saved and sent via MessagingCenter.
        /// </summary>
        ZoneDetailsViewModel viewModel;
        PanelSiteViewModel panelDetails;
        /// <summary>
        /// SaveZone sets this to true on success and to false after an exception, and Done leaves
        /// the page only while it is true.
        /// </summary>
        bool canClose = true;
        bool isEdit;
        string pageTitle;
        string zoneDescriptionPlaceHolderColor = "#9D9D9D";
        string buttonTitle;
        string deviceCount;
        ObservableCollection<DeviceDetailsViewModel> listOfDevices = null;
        #endregion
        #region Properties

        /// <summary>
        /// Each read of these properties creates a new Command instance.
        /// </summary>
        public ICommand GoBackCommand => new Command(GoBack);


        public ICommand AddMoreCommand => new Command(AddMoreDevices);

        public ICommand DoneCommand => new Command(Done);
        /// <summary>
        /// This is set when devices come back from the add-devices page. While it is true, GoBack
        /// shows an alert instead of navigating, and Done clears it after saving.
        /// </summary>
        bool isDeviceAdded;

        public AddZonePageViewModel()
        {
            // The default zone lets the ZoneNumber and ZoneDescription getters work before
            // InitializeAsync runs.
            viewModel = new ZoneDetailsViewModel();
        }

        // Here we are getting panel details
        public async override Task InitializeAsync(object navigationData,object navigationData2=null, object navigationData3=null)
        {
            // The is test already rejects null, so the panel is taken only when the second
            // argument really is a PanelSiteViewModel.
            if(navigationData2 != null && navigationData2 is PanelSiteViewModel)
            {
                PanelDetails = navigationData2 as PanelSiteViewModel;
            }
           
            if (navigationData != null && navigationData is ZoneDetailsViewModel)
            {
                viewModel = navigationData as ZoneDetailsViewModel;
                // A Pluto panel's zone carries its number and description in its Pluto model.
                ZoneNumber = viewModel.ZoneDetailsPlutoModel?.ZoneNumber ?? viewModel.ZoneNumber;
                ZoneDescription = viewModel.ZoneDetailsPlutoModel != null ? viewModel.ZoneDetailsPlutoModel.ZoneDescription : viewModel.ZoneDescription;

                // A null list is replaced with an empty one so that the ordering loop below and
                // the count work on it.
                if (viewModel.ListOfDevices == null)
                {
                    viewModel.ListOfDevices = new List<DeviceDetailModel>();
                }

                // The list is cleared so that a repeated InitializeAsync does not leave duplicate
                // rows.
                DeviceList.Clear();

                //Fetch loop name from loop id for every device if panel details is not null
                if (PanelDetails != null)
                {
                    // Devices are added in the order given by the loop-based comparer, and each
                    // gets a fresh ZoneDetailsModel that carries the panel id and this zone's
                    // number and description.
                    foreach (var device in viewModel.ListOfDevices.OrderBy(d => d, new DeviceDetailsComaprerBasedOnLoop()))
                    {
                        device.ZoneDetails=new ZoneDetailsModel(){Id = device.ZoneID,PanelID=PanelDetails.Id,ZoneDescription=viewModel.ZoneDescription,ZoneNumber = viewModel.ZoneNumber };
                        DeviceDetailsViewModel devicedetails = new DeviceDetailsViewModel(device);
                        // The device's LoopID must match a loop in PanelDetails.ListofLoops,
                        // because indexing [0] on an empty match throws.
                        devicedetails.FormattedZoneDescription = PanelDetails.ListofLoops.Where(l => l.Id == device.LoopID).ToList()[0].LoopName;
                        DeviceList.Add(devicedetails);
                    }
                    // A Pluto zone's detectors and modules are listed as the Pluto page lists them,
                    // each with the name of the panel's loop whose id it holds.
                    var plutoDevices = (viewModel.ZoneDetailsPlutoModel?.Detectors?.Select(d => (Row: new DeviceDetailsViewModel(d) { PlutoModulesBaseType = d.DeviceTypeId }, d.LoopId)) ?? Enumerable.Empty<(DeviceDetailsViewModel Row, int LoopId)>())
                        .Concat(viewModel.ZoneDetailsPlutoModel?.Modules?.Select(m => (Row: new DeviceDetailsViewModel(m) { PlutoModulesBaseType = m.DeviceTypeId }, m.LoopId)) ?? Enumerable.Empty<(DeviceDetailsViewModel Row, int LoopId)>());
                    foreach (var plutoDevice in plutoDevices)
                    {
                        // First throws when no loop's Pluto model has this LoopId, so every Pluto
                        // device has to belong to a known loop.
                        plutoDevice.Row.FormattedZoneDescription = PanelDetails.ListofLoops.First(l => l.LoopPlutoModel.Id == plutoDevice.LoopId).LoopName;
                        DeviceList.Add(plutoDevice.Row);
                    }
                }
                // The DeviceCount getter recomputes its text from DeviceList, so this assignment
                // mainly raises the change notification.
                DeviceCount = viewModel.ListOfDevices?.Count.ToString();
            }

            // When no boolean is passed, IsEdit and the titles keep their current values.
            if (navigationData3 != null && navigationData3 is Boolean)
            {
                if ((bool)navigationData3)
                {
                    PageTitle = "Edit Zone";
                    IsEdit = true;
                    ButtonTitle = "SAVE";
                }
                else
                {
                    IsEdit = false;
                    PageTitle = "New Zone";
                    ButtonTitle = "CREATE";
                }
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

        public bool IsEdit
        {
            get
            {
                return isEdit;
            }
            set
            {
                isEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }

        public string ButtonTitle
        {
            get
            {
                return buttonTitle;
            }
            set
            {
                buttonTitle = value;
                OnPropertyChanged("ButtonTitle");
            }
        }

        /// <summary>
        /// Set Devices
        /// </summary>
        /// <param name="panelObj">Panel OBJ.</param>
        async Task SetDevices(ZoneDetailsViewModel panelObj)
        {
            // With no devices the current DeviceList is left untouched. Otherwise the list is
            // cleared and rebuilt on a worker thread.
            if (panelObj.ListOfDevices == null || panelObj.ListOfDevices.Count == 0)
            {
                return;
            }

            //We need to clear whole list in order to remove older devices.                       
            DeviceList.Clear();

            IsBusy = true;
            await Task.Run(() =>
            {
                // Assigning through the setter raises the DeviceList and DeviceCount
                // notifications, and it does so from the worker thread.
                DeviceList = GetDeviceViewModel(panelObj.ListOfDevices);
            });
            IsBusy = false;
        }


        /// <summary>
        /// Gets the device view model.
        /// </summary>
        /// <returns>The device view model.</returns>
        ObservableCollection<DeviceDetailsViewModel> GetDeviceViewModel(List<DeviceDetailModel> listDeviceModel)
        {
            // Each model is wrapped in a view model. A device without ZoneDetails gets an empty
            // zone text and a stub ZoneDetailsModel that carries only its ZoneID.
            List<DeviceDetailsViewModel> listModels = new List<DeviceDetailsViewModel>();

            //Loop through all devices and get the model.
            foreach (var deviceModel in listDeviceModel)
            {
                var devModel = new DeviceDetailsViewModel(deviceModel);
                devModel.SelectedType = deviceModel.DeviceType;
                devModel.Zone = deviceModel.ZoneDetails!=null? deviceModel.ZoneDetails.ZoneDescription : String.Empty;
                devModel.DeviceModel.ZoneDetails = deviceModel.ZoneDetails!=null?deviceModel.ZoneDetails: new ZoneDetailsModel() { Id=deviceModel.ZoneID};
                // The label is the loop name when the device model has loop details; otherwise it
                // is null.
                devModel.FormattedZoneDescription = devModel.DeviceModel?.LoopDetails?.LoopName;
                listModels.Add(devModel);
            }
            return listModels.ToObservableCollection();
        }
        #region InheritedProperties
        public bool IsEnabled
        {
            // This always returns false, whatever the page state.
            get { return false; }
        }

        public PanelSiteViewModel PanelDetails
        {
            get { return panelDetails; }
            set
            {
                panelDetails = value;
                OnPropertyChanged("PanelDetails");
            }
        }

        /// <summary>
        /// The value passes straight through to viewModel, so editing it on the page changes the
        /// zone object that was passed in.
        /// </summary>
        public int ZoneNumber
        {
            get
            {
                return viewModel.ZoneNumber;
            }
            set
            {
                viewModel.ZoneNumber = value;
                OnPropertyChanged("ZoneNumber");
            }
        }

        public string ZoneDescription
        {
            get
            {
                return viewModel.ZoneDescription;
            }
            set
            {
                viewModel.ZoneDescription = value;
                OnPropertyChanged("ZoneDescription");
            }
        }
        public string DeviceCount
        {
            get
            {
                // The stored value is ignored on read. For example, 0 devices gives "No Devices
                // Added", 1 gives "1 Device" and 3 gives "3 Devices".
                if (DeviceList == null || DeviceList.Count == 0)
                {
                    deviceCount = "No Devices Added";
                }
                else
                {
                    deviceCount = string.Format("{0} Device{1}", DeviceList.Count, DeviceList.Count == 1 ? "" : "s");
                }

                return deviceCount;
            }
            set
            {
                deviceCount = value;
                OnPropertyChanged("DeviceCount");
            }
        }


        public string ZoneDescriptionPlaceHolderColor
        {
            get
            {
                return zoneDescriptionPlaceHolderColor;
            }
            set
            {
                zoneDescriptionPlaceHolderColor = value;
                RaisePropertyChanged(() => ZoneDescriptionPlaceHolderColor);
            }
        }

        public ObservableCollection<DeviceDetailsViewModel> DeviceList
        {
            get
            {
                // The collection is created lazily, so callers never see a null list.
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
                // DeviceCount is also notified because its text is computed from this collection.
                OnPropertyChanged("DeviceCount");
            }
        }

        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Saves the zone.
        /// </summary>
        private bool SaveZone()
        {
            // In the edit path and the Pluto path this stays 0, so UpdateViewModel keeps the
            // zone's existing Id.
            var id = 0;
            try
            {
                canClose = true;
                // Pluto zones go through DatabaseUtility.SaveZoneDetails, and its int result is
                // passed to UpdateViewModel. The record is marked available and takes the id of
                // the panel's Pluto model.
                if (viewModel.ZoneDetailsPlutoModel != null)
                {
                    // A Pluto panel's zone is kept in the Pluto store.
                    viewModel.ZoneDetailsPlutoModel.PanelId = PanelDetails.PanelPlutoModel.Id;
                    viewModel.ZoneDetailsPlutoModel.ZoneNumber = ZoneNumber;
                    viewModel.ZoneDetailsPlutoModel.ZoneDescription = ZoneDescription;
                    viewModel.ZoneDetailsPlutoModel.IsAvailable = true;
                    UpdateViewModel(DatabaseUtility.SaveZoneDetails(viewModel.ZoneDetailsPlutoModel));
                    return true;
                }
                // The zone record is built with empty device and pattern lists, so the rows in
                // DeviceList are not stored through this record.
                var zone = new ZoneDetailsModel();
                zone.PanelID = PanelDetails.Id;
                zone.ZoneDescription = ZoneDescription;
                zone.ZoneNumber = ZoneNumber;
                zone.ListOfDevices = new List<DeviceDetailModel>();
                zone.ListOfPatterns = new List<PanelDetailsModel>();
                // Editing updates the row that has viewModel's Id, while a new zone is inserted
                // and its returned id is kept.
                if (IsEdit)
                {
                    zone.Id = viewModel.Id;
                    DatabaseUtility.UpdateZoneDetails(zone);
                }
                else
                {
                    // The result of the data-access SAVE operation is cast to int and used as the
                    // new zone's id.
                    id = (int)Honeywell.EVVOTRO.Tools.DataAccess.DataPersistence.HydraPersistenceInstance.PerformOperation<ZoneAccess>(
                        typeof(ZoneAccess), Honeywell.EVVOTRO.Tools.DataAccess.BaseDataAccess.SAVE, new Object[] { zone });
                }

                //Update view model after saving
                UpdateViewModel(id);

                return true;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogger>().Error("AddZonePageViewModel", "SaveZone exception: " + ex.StackTrace);
                // The error is logged and the page stays open, so SaveZone returns false on failure.
                canClose = false;
                return false;
            }
        }

        /// <summary>
        /// Updates the view model.
        /// </summary>
        /// <param name="zoneId">Zone identifier.</param>
        void UpdateViewModel(int zoneId)
        {
            // Only a positive id replaces the current one. For example, the 0 from an edit leaves
            // viewModel.Id unchanged.
            if (zoneId > 0)
            {
                viewModel.Id = zoneId;
            }

            viewModel.PanelID = PanelDetails.Id;
            viewModel.ZoneDescription = ZoneDescription;
            viewModel.ZoneNumber = ZoneNumber;
            // The text always uses the plural form, so one device gives "1 Devices".
            viewModel.DeviceCountText = string.Format("{0} Devices",DeviceList!=null ? DeviceList.Count:0);
        }

        private async void GoBack()
        {
            // Leaving is blocked while merged devices are unsaved. The user must press the save
            // button, which clears the flag.
            if(isDeviceAdded)
            {
                await DialogService.ShowAlertAsync("Your changes are not saved. Please click on save button.", "Save Zone", "Ok");
                return;
            }
 
                await NavigationService.NavigateBackAsync();            
        }
 
        private async void Done()
        {
            IsBusy = true;
            // A zone that already has an id, for example one saved by AddMoreDevices, is updated
            // instead of being inserted again.
            if (viewModel != null && viewModel.Id > 0)
            {
                IsEdit = true;
            }
            // Only an upper bound is checked. A zone number of 161 shows the alert and nothing is
            // saved.
            if (ZoneNumber > 160)
            {
                await DialogService.ShowAlertAsync("Zone no. cannot be greater than 160.", "Invalid Zone no.", "OK");
                IsBusy = false;
                return;
            }
            // A blank or whitespace-only description stops the save, and IsBusy is reset before
            // returning.
            if (string.IsNullOrWhiteSpace(ZoneDescription))
            {
                await DialogService.ShowAlertAsync("Enter zone description to proceed ahead.", "Zone Description", "OK");
                IsBusy = false;
                return;

            }
            SaveZone();
            // The result of SaveZone is not used here, because canClose carries the outcome.
            if (canClose)
            {
                // The flag is cleared before GoBack so that GoBack navigates instead of showing
                // the unsaved-changes alert.
                isDeviceAdded = false;
                // Listeners receive the updated zone before the page is left.
                MessagingCenter.Send(viewModel, "ZoneDetails");
                IsEdit = false;
                GoBack();
            }
            IsBusy = false;
        }

        private async void AddMoreDevices()
        {
            // Every loop's device list is checked when deciding whether the panel has
            // devices to offer.
            if(PanelDetails.ListofLoops == null || PanelDetails.ListofLoops.Count == 0 || !PanelDetails.ListofLoops.Any(l => l.ListofDevices.Any()))
            {
                // The alert is shown on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DialogService.ShowAlertAsync("Panel has no devices to add.", "No Device", "OK");
                });
                return;
            }

            // This has the same edit check as Done, so a zone is inserted only once.
            if (viewModel != null && viewModel.Id > 0)
            {
                IsEdit = true;
            }
            // The zone is saved before devices are picked, so it has an id to attach them to. If
            // the save fails, navigation does not happen.
            if (SaveZone())
            {
                // The subscription is made before navigating so that the add-devices page's reply
                // reaches UpdateDevicesForZone.
                MessagingCenter.Subscribe<ZoneDetailsViewModel>(this, "AddDeviceToZone", UpdateDevicesForZone);
                await NavigationService.NavigateToAsync(typeof(AddMoreDevicesViewModel), PanelDetails, viewModel);
            }
        }
       
        #endregion

        #region Evens

        void UpdateDevicesForZone(ZoneDetailsViewModel obj)
        {
            // Marking the page as changed makes GoBack refuse to leave until Done saves.
            isDeviceAdded = true;
            foreach (var model in obj.ListOfDevicesViewModel)
            {
                // A device is added only when its DeviceModel.Id (with a Pluto device's detector
                // or module id) is not already in the list, so repeated returns from the
                // add-devices page do not create duplicates. It shows its loop's name (a Pluto
                // device's from its detector's or module's loop).
                if(!DeviceList.Any(d=>d.DeviceModel.Id == model.DeviceModel.Id && d.DetectorDeviceModel.Id == model.DetectorDeviceModel.Id && d.ModulesDeviceModel.Id == model.ModulesDeviceModel.Id))
                {
                    DeviceList.Add(model);
                    model.FormattedZoneDescription = model.DeviceModel?.LoopDetails?.LoopName ?? model.DetectorDeviceModel.LoopDetails?.LoopDescription ?? model.ModulesDeviceModel.LoopDetails?.LoopDescription;
                }
            }

            // The list is re-sorted with the loop-based comparer on DeviceModel and replaced,
            // which raises the DeviceList and DeviceCount notifications.
            DeviceList = DeviceList.OrderBy(d => d.DeviceModel, new DeviceDetailsComaprerBasedOnLoop()).ToObservableCollection();
            // The DeviceCount getter recomputes its text from DeviceList, so the string built here
            // only triggers the refresh.
            DeviceCount = string.Format("{0} Devices", DeviceList == null ? "No" : viewModel.ListOfDevices.Count.ToString());
        }
        #endregion
    }
}
