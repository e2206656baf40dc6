/*
 * Loads a panel's zones and patterns from the persistence layer into bindable view-model lists,
 * and drives the Zones and Patterns tabs and the device-selection controls of the panel details
 * page. Zone loading runs the data query on a background task and then replaces ListOfZones.
 * Tapping a zone or pattern subscribes to a MessagingCenter message and navigates to an edit page,
 * and the message handler reloads the list afterwards. The command properties bind UI gestures to
 * the handlers, several of which work on the grouped device list ListOfViewDevices and the current
 * loop name.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Services;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.DeviceAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PatternAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.ZoneAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Page model for Panel Details
    /// </summary>
    public partial class PanelDetailsPageViewModel : ViewModelBase
    {
        #region Private Methods

        /// <summary>
        /// Popups the zone view model.
        /// </summary>
        private async Task PopupZoneViewModel()
        {
            // Resetting ListOfZones first leaves the page bound to an empty list while the query
            // runs.
            ListOfZones = new ObservableCollection<ZoneDetailsViewModel>();
            // Results are collected in a plain list inside the background task, and the bound
            // collection is only assigned after the await.
            List<ZoneDetailsViewModel> listOfZonesForPanel = new List<ZoneDetailsViewModel>();
            var ListOfZonesForPanel = new List<BaseDataModel>();

            await Task.Run(() =>
            {
                // The query is invoked by method name through PerformOperation, with the panel id
                // as its only argument; the result is cast to List<BaseDataModel>.
                ListOfZonesForPanel = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.
                        PerformOperation<ZoneAccess>(typeof(ZoneAccess), "GetZonesforPanel", new object[] { PanelDetails.Id });

                // Only records with a positive Id are kept, and the foreach cast means every
                // remaining record must be a ZoneDetailsModel or the loop throws.
                foreach (ZoneDetailsModel zone in ListOfZonesForPanel.Where(a => a.Id > 0))
                {
                    // Zone number 161 is left out of the displayed list.
                    if (zone.ZoneNumber != 161)
                    {
                        var zoneDetailsViewModel = new ZoneDetailsViewModel();
                        zoneDetailsViewModel.ZoneNumber = zone.ZoneNumber;
                        zoneDetailsViewModel.ZoneDescription = zone.ZoneDescription;
                        zoneDetailsViewModel.ZoneFullName = DatabaseUtility.FormatZoneDesciption(zone);
                        // Traced cases: 3 devices gives "3 Devices", 1 gives "1 Device", an empty
                        // list gives "No Device" and a null list gives "No Devices".
                        zoneDetailsViewModel.DeviceCountText = string.Format("{0} Device{1}",
                        zone.ListOfDevices != null && zone.ListOfDevices.Count > 0 ? zone.ListOfDevices.Count.ToString() : "No", zone.ListOfDevices != null && zone.ListOfDevices.Count > 1 || zone.ListOfDevices == null ? "s" : "");
                        // A null device list counts as zero.
                        zoneDetailsViewModel.DeviceCount = zone.ListOfDevices == null ? 0 : zone.ListOfDevices.Count;
                        zoneDetailsViewModel.ListOfDevices = zone.ListOfDevices;
                        zoneDetailsViewModel.PanelID = zone.PanelID;
                        zoneDetailsViewModel.Id = ((ZoneDetailsModel)zone).Id; ;
                        listOfZonesForPanel.Add(zoneDetailsViewModel);
                    }
                }
            });

            // Assigned after the await, so the new collection is set on the context that called
            // this method.
            ListOfZones = new ObservableCollection<ZoneDetailsViewModel>(listOfZonesForPanel);
        }
        /// <summary>
        /// Gets the device view model.
        /// </summary>
        /// <param name="listDeviceModel">The list device model.</param>
        /// <returns>List of devices</returns>
        private ObservableCollection<DeviceDetailsViewModel> GetDeviceViewModel(List<DeviceDetailModel> listDeviceModel)
        {
            var Devices = new List<DeviceDetailsViewModel>();
            foreach (var device in listDeviceModel)
            {
                var deviceViewmodel = new DeviceDetailsViewModel(device);
                deviceViewmodel.SelectedType = device.DeviceType;
                // A device with no zone details gets an empty zone name instead of a null.
                deviceViewmodel.Zone = ((DeviceDetailModel)device).ZoneDetails != null ? ((DeviceDetailModel)device).ZoneDetails.ZoneDescription : string.Empty;
                // The formatted label depends on the panel id read from the panelDetails field.
                DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(deviceViewmodel, panelDetails.Id);
                Devices.Add(deviceViewmodel);
            }

            return ObservableCollectionUtil.ToObservableCollection(Devices);
        }

        /// <summary>
        /// Gets all devices.
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<DeviceDetailsViewModel> GetAllDevices()
        {
            List<DeviceDetailsViewModel> allDevices = new List<DeviceDetailsViewModel>();
            foreach (ZoneDetailsViewModel zone in ListOfZones)
            {
                // Zones whose device list is null or empty add nothing.
                if (zone.ListOfDevicesViewModel != null && zone.ListOfDevicesViewModel.Count > 0)
                {
                    allDevices.AddRange(zone.ListOfDevicesViewModel);
                }
            }
            return ObservableCollectionUtil.ToObservableCollection(allDevices);
        }
        /// <summary>
        /// Popups the patters view model.
        /// </summary>
        private void PopupPattersViewModel()
        {
            PatternList = new ObservableCollection<PatternsDetailsViewModel>();

            var patternsOfPanel = (List<BaseDataModel>)DataPersistence.HydraPersistenceInstance.PerformOperation<PatternDeviceAccess>(
                  typeof(PatternDeviceAccess), "GetPatternDevicesBasedonPanelID", new object[] { PanelDetails.Id });
            foreach (PatternDetailsModel pattern in patternsOfPanel)
            {
                var pattterns = new PatternsDetailsViewModel();
                pattterns.PatternNumber = pattern.PatternNumber;
                pattterns.PatternName = string.Format("Pattern {0}", pattern.PatternNumber);
                // Traced cases: 3 devices gives "3 Devices"; a null or empty list gives "No
                // Devices".
                pattterns.DeviceCount = string.Format("{0} Devices",
                    pattern.ListOfDevices != null && pattern.ListOfDevices.Count > 0 ? pattern.ListOfDevices.Count.ToString() : "No");
                // The count text colour has one value when the pattern has devices and another
                // when it has none.
                pattterns.DeviceCountTextColor = pattern.ListOfDevices != null && pattern.ListOfDevices.Count > 0 ? Color.FromHex("#606060") : Color.FromHex("#B9261C");
                pattterns.ListOfDevices = pattern.ListOfDevices;
                pattterns.PanelID = pattern.PanelID;
                pattterns.Id = pattern.Id;
                PatternList.Add(pattterns);
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Switches to the zones tab.
        /// </summary>
        public async void ZonesTabCommandAsync()
        {
            IsHeaderLayoutVisible = true;
            IsSelectedDevicesLayoutVisible = false;
            IsMoreButtonEnabled = false;
            MoreIconImage = "Moreverticaldisabled.png";
            IsLoadingText = true;
            IsSearchImageVisible = false;
            IsAddButtonEnabled = true;
            ZoneHeaderHight = new GridLength(70);
            // Awaited before the other panels are hidden, so the zone list is rebuilt before the
            // Zones list and page are made visible.
            await PopupZoneViewModel();
            SetBarDisable();
            PatternBarVisibility = false;
            IsPatternPageVisible = false;
            this.ZoneListFont = Font.SystemFontOfSize(14).WithAttributes(FontAttributes.Bold);
            this.PatternsFont = Font.SystemFontOfSize(13).WithAttributes(FontAttributes.None);
            ZoneBarVisibility = true;
            IsZonesListPageVisible = true;
            IsZonesPageVisible = true;
            DevicesImage = "Devices.png";
            DevicesTextColor = "#606060";
            ZonesImage = "Zonesactive.png";
            ZonesTextColor = "#1792E5";
            LogicImage = "Logic.png";
            LogicTextColor = "#606060";
            EventsImage = "EventLog.png";
            EventsTextColor = "#606060";
            IsLoadingText = false;
        }

        /// <summary>
        /// Hides the Logic, Device and Events pages and the device grid, and shows the add image
        /// instead of the refresh image.
        /// </summary>
        private void SetBarDisable()
        {
            IsLogicPageVisible = false;
            IsDevicePageVisible = false;
            IsEventsPageVisible = false;
            IsDeviceGridVisible = false;
            IsAddImageVisible = true;
            IsRefreshImageVisible = false;
        }

        /// <summary>
        /// Handles tapping of the ZONE CELL.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void OnZoneItemSelected(ZoneDetailsViewModel obj)
        {
            if (IsZonesPageVisible)
            {
                // The handler goes on only when AddButtonDisable is already true, and leaves it
                // true.
                if (!AddButtonDisable)
                {
                    return;
                }
                AddButtonDisable = true;
                IsLoadingText = true;
                // The edit page receives every device of the panel, gathered from the zones loaded
                // so far.
                obj.ListOfAllDevicesViewModel = GetAllDevices();
                // Subscribed before navigating so the "ZoneDetails" message sent back from the
                // edit page reaches UpdateZone.
                MessagingCenter.Subscribe<ZoneDetailsViewModel>(this, "ZoneDetails", UpdateZone);
                await NavigationService.NavigateToAsync(typeof(AddZonePageViewModel), obj, PanelDetails, true);
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// Reloads zones and then unsubscribes, so each subscription made in OnZoneItemSelected
        /// handles one message.
        /// </summary>
        private void UpdateZone(ZoneDetailsViewModel obj)
        {
            GetZones();
            MessagingCenter.Unsubscribe<ZoneDetailsViewModel>(this, "ZoneDetails");
        }

        /// <summary>
        /// Handles tapping of a pattern cell.
        /// </summary>
        /// <param name="obj">The Object.</param>
        private async void OnPatternItemSelected(PatternsDetailsViewModel obj)
        {
            if (IsPatternPageVisible)
            {
                IsLoadingText = true;
                // PatternList is reloaded from storage first, so the lookup below reads current
                // data rather than the item bound to the tapped cell.
                PopupPattersViewModel();
                var patternData = PatternList.Where(p => p.Id == obj.Id)?.ToList();
                // If no reloaded pattern has the same Id, or its list is null, the tapped item
                // gets an empty collection instead.
                obj.ListOfAllDevicesViewModel = patternData != null && patternData.Count > 0 && patternData[0].ListOfAllDevicesViewModel != null ? patternData[0].ListOfAllDevicesViewModel : new ObservableCollection<DeviceDetailsViewModel>();
                obj.ListOfDevices = patternData != null && patternData.Count > 0 && patternData[0].ListOfDevices != null ? patternData[0].ListOfDevices : new List<DeviceDetailModel>();
                MessagingCenter.Subscribe<PatternsDetailsViewModel>(this, "PatternsDetails", PatternsUpdate);
                await NavigationService.NavigateToAsync(typeof(AddNewPatternPageViewModel), obj, PanelDetails, null);
                IsLoadingText = false;
            }
        }

        /// <summary>
        /// Reloads the pattern list whenever a "PatternsDetails" message arrives; unlike UpdateZone
        /// it stays subscribed.
        /// </summary>
        private void PatternsUpdate(PatternsDetailsViewModel obj)
        {
            GetPatterns();
        }

        /// <summary>
        /// Gets the LOOP1 Command.
        /// </summary>
        /// <value>
        /// LOOP1 Command.
        /// </value>
        public ICommand Loop1Command
        {
            get
            {
                // Each read of this property creates a new Command instance; the other command
                // properties below behave the same way.
                return new Command(DisplayLoop1);
            }
        }

        /// <summary>
        /// Gets the LOOP2 Command.
        /// </summary>
        /// <value>
        /// LOOP2 Command.
        /// </value>
        public ICommand Loop2Command
        {
            get
            {
                return new Command(DisplayLoop2);
            }
        }

        /// <summary>
        /// Gets the LOOP3 Command.
        /// </summary>
        /// <value>
        /// LOOP3 Command.
        /// </value>
        public ICommand Loop3Command
        {
            get
            {
                return new Command(DisplayLoop3);
            }
        }

        /// <summary>
        /// Gets the LOOP4 Command.
        /// </summary>
        /// <value>
        /// LOOP4 Command.
        /// </value>
        public ICommand Loop4Command
        {
            get
            {
                return new Command(DisplayLoop4);
            }
        }

        public ICommand ItemSelectedCommand
        {
            get { return new Command((obj) => OnSelectItem(obj)); }
        }

        /// <summary>
        /// Closes the search.
        /// </summary>
        public ICommand CloseSearchCommand
        {
            get
            {
                return new Command(CloseSearch);
            }
        }

        /// <summary>
        /// Searches the command.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new Command((obj) => SearchCommandAsync(obj));
            }
        }

        public ICommand CloseSelectCommand
        {
            get
            {
                return new Command(CloseSelectCommandAsync);
            }
        }

        public ICommand DeleteDevicesCommand
        {
            get
            {
                // The delete command's can-execute result comes from CanDeleteDevice.
                return new RelayCommand(DeleteDevicesCommandAsync, () => CanDeleteDevice, this);
            }
        }

        public ICommand SelectZoneCommand
        {
            get
            {
                return new Command((obj) => SelectZoneCommandAsync(obj));
            }
        }

        /// <summary>
        /// Gets the tap command for check box.
        /// </summary>
        public ICommand CheckBoxTapCommand
        {
            get
            {
                return new Command((obj) => CheckBoxTapCommandAsync(obj));
            }
        }

        /// <summary>
        /// Selects the list of loops and check unchek device chcek boxes.
        /// </summary>
        public ICommand LoopSelectCommand
        {
            get
            {
                return new Command((obj) => LoopSelectCommandAsync(obj));
            }
        }

        /// <summary>
        /// Toggles selection of the first non-empty device group in ListOfViewDevices; the command
        /// parameter is not used to pick the group.
        /// </summary>
        private void LoopSelectCommandAsync(object obj)
        {
            MoreDevicesUIViewModel listitem = ListOfViewDevices.Where(item => item.Count > 0)?.FirstOrDefault();

            if (listitem == null) return;


            // The group flag is flipped and then pushed down to every device, so all devices in
            // the group end up matching the group.
            bool isSelected = !listitem.IsGroupSelected;
            listitem.IsGroupSelected = isSelected;
            foreach (var device in listitem)
            {
                device.IsDeviceSelected = listitem.IsGroupSelected;
            }
            if (listitem.IsGroupSelected)
            {
                // With a group of 5 devices, selecting gives a count of 5 and deselecting gives 0.
                SelectedDeviceCount = listitem.Count;
            }
            else
            {
                SelectedDeviceCount = 0;
            }
            // The count is never negative here, so the selected-devices layout is shown after
            // every toggle.
            if (SelectedDeviceCount >= 0)
            {
                IsSelectedDevicesLayoutVisible = true;
            }
        }

        /// <summary>
        /// Picker DDL image clicked.
        /// </summary>
        public ICommand PickerDDLImageClicked
        {
            get
            {
                return new Command((obj) => PickerDDLImageClickedAsync(obj));
            }
        }

        /// <summary>
        /// Gives focus to a picker passed as the parameter; any other parameter is ignored.
        /// </summary>
        private void PickerDDLImageClickedAsync(object obj)
        {
            if (obj is NoBorderPicker)
            {
                NoBorderPicker nopBorderPicker = (NoBorderPicker)obj;
                // When Focus succeeds the picker is unfocused and then focused again.
                if (nopBorderPicker.Focus())
                {
                    nopBorderPicker.Unfocus();
                }

                nopBorderPicker.Focus();
            }
        }


        /// <summary>
        /// Flattens the non-null device groups and keeps only devices whose loop name equals
        /// currentLoopName.
        /// </summary>
        private List<DeviceDetailsViewModel> GetDevicesOfCurrentLoop()
        {
            var devices = (from moreDeviceList in ListOfViewDevices
                           where moreDeviceList != null
                           from device in moreDeviceList
                           select new { moreDeviceList, device }).Where(a => a.device.DeviceModel.LoopDetails.LoopName == currentLoopName).Select(a => a.device);

            if (devices != null && devices.Any())
            {
                return devices.ToList();
            }
            // Returns an empty list rather than null when no device is on the current loop.
            return new List<DeviceDetailsViewModel>();
        }

        /// <summary>
        /// Forwards a check-box tap to OnSelectItem only when the parameter is a device view model.
        /// </summary>
        private void CheckBoxTapCommandAsync(object obj)
        {
            if (obj is DeviceDetailsViewModel)
            {
                OnSelectItem(obj);
            }
        }


        #endregion
    }
}
