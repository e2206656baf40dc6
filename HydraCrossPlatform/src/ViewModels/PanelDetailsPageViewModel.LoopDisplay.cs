/*
 * Handles the panel details page's loop bars, taps on the device list, and the start of pattern
 * and zone creation. A tap on a device row either toggles its selection and keeps
 * SelectedDeviceCount in step (zone-change mode) or opens the device editor. A tap on a group
 * header clears selections and expands only that group. Adding a pattern or zone takes the next
 * number after the current highest, opens the matching page, and at the limit shows an alert and
 * sets AddButtonDisable, which OnSelectItem also reads as its gate before opening the editor.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Threading.Tasks;
using Honeywell.EVVOTRO.Tools.Logger;
using Honeywell.EVVOTRO.Tools.WelnoTec;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Panel Details Page View Model
    /// </summary>
    public partial class PanelDetailsPageViewModel : ViewModelBase
    {
        #region command and command methods

        private async void FilterDevicesCommandAsync(object obj)
        {
            // Totals the devices over all loops, skipping loops whose device list is null; loops
            // holding 10, null and 5 devices give 15.
            var deviceCount = ((from loop in PanelDetails.ListofLoops where (loop.ListofDevices != null) select loop.ListofDevices.Count)).ToList().Sum();
            await NavigationService.NavigateToAsync(typeof(FilterDeviceListPageViewModel), deviceCount, Filters, null);
        }

        /// <summary>
        /// Each DisplayLoopN sets its own bar true and the other three false, so exactly one bar is
        /// visible afterwards.
        /// </summary>
        private void DisplayLoop1()
        {
            this.Bar1Visibility = true;
            this.Bar2Visibility = this.Bar3Visibility = this.Bar4Visibility = false;
        }
        private void DisplayLoop2()
        {
            this.Bar2Visibility = true;
            this.Bar1Visibility = this.Bar3Visibility = this.Bar4Visibility = false;
        }
        private void DisplayLoop3()
        {
            this.Bar3Visibility = true;
            this.Bar1Visibility = this.Bar2Visibility = this.Bar4Visibility = false;
        }
        private void DisplayLoop4()
        {
            this.Bar4Visibility = true;
            this.Bar1Visibility = this.Bar2Visibility = this.Bar3Visibility = false;
        }

        private async void OnSelectItem(object obj)
        {
            if (obj is DeviceDetailsViewModel)
            {
                seleteDeviceDetailsViewModel = (DeviceDetailsViewModel)obj;
                // In zone-change mode a tap toggles the device's selection, and the count rises on
                // select and falls on deselect.
                if(IsChangeZone)
                {
                    seleteDeviceDetailsViewModel.IsDeviceSelected = !seleteDeviceDetailsViewModel.IsDeviceSelected;
                    if (seleteDeviceDetailsViewModel.IsDeviceSelected)
                    {
                        SelectedDeviceCount++;
                    }
                    else
                    {
                        SelectedDeviceCount--;
                    }
                }
                else
                {
                    // Navigation goes ahead only while AddButtonDisable is true, and it is set
                    // false before the await, so further taps during navigation return here.
                    if (!AddButtonDisable)
                        return;

                    AddButtonDisable = false;
                    IsLoadingText = true;
                    // Links the device's loop to the current panel before the device and panel go
                    // to the editor page.
                    seleteDeviceDetailsViewModel.DeviceModel.LoopDetails.panelDetails = PanelDetails;
                    await NavigationService.NavigateToAsync(typeof(CreateOrEditDevicePageViewModel), PanelDetails, seleteDeviceDetailsViewModel, null);
                    IsLoadingText = false;
                }
            }
            else if(obj is MoreDevicesUIViewModel)
            {
                // A header tap drops every device selection before the expansion changes.
                ClearAllDeviceSelection();
                await RefreshDeviceView((MoreDevicesUIViewModel)obj);
            }
        }

        private async Task RefreshDeviceView(MoreDevicesUIViewModel moreDevicesUIVM)
        {
            // This flag flips on every header tap, whichever header was tapped.
            isMoreDeviceHeaderTapped = !isMoreDeviceHeaderTapped;
            // The tapped header toggles and every other one collapses, so tapping an already
            // expanded header leaves all of them collapsed.
            foreach (MoreDevicesUIViewModel item in ListOfDevices)
            {
                if (item.Title == moreDevicesUIVM.Title)
                {
                    item.Expanded = !item.Expanded;
                }
                else
                {
                    item.Expanded = false;
                }
            }
            await UpdateDeviceListContent(true);
        }

        private async void OnAddPattern()
        {
            // The new number is one above the highest; a highest of 12 gives 13, while a highest
            // of 40 shows the limit alert instead.
            int patternNumber = PatternList.Max(pattern => pattern.PatternNumber);
            if (patternNumber < 40)
            {
                patternNumber++;
                PatternsDetailsViewModel newPattern = new PatternsDetailsViewModel();
                newPattern.PatternNumber = patternNumber;
                newPattern.PatternName = "new";
                newPattern.ListOfAllDevicesViewModel = GetAllDevices();
                await NavigationService.NavigateToAsync(typeof(AddNewPatternPageViewModel), newPattern, PanelDetails, null);
            }
            else
            {
                await DialogService.ShowAlertAsync("Pattern creation has reached the maximum limit 40.", "Pattern Limit", "OK");
                AddButtonDisable = true;
            }
        }

        private async void OnAddZone()
        {
            int zoneNumber = 0;
            // Zone 161 is set apart: when it is the highest, the number of the second element of
            // the list sorted descending without duplicates is used instead.
            zoneNumber = ListOfZones.Max(zone => zone.ZoneNumber);
            if (zoneNumber == 161)
            {
                zoneNumber = ListOfZones.OrderByDescending(x => x).Distinct().Skip(1).First().ZoneNumber;
            }

            // Numbers run up to 160: a highest of 159 yields zone 160, and a highest of 160 shows
            // the limit alert.
            if (zoneNumber < 160)
            {
                zoneNumber++;
                ZoneDetailsViewModel newZone = new ZoneDetailsViewModel();
                newZone.ZoneNumber = zoneNumber;
                newZone.ListOfAllDevicesViewModel = GetAllDevices();
                await NavigationService.NavigateToAsync(typeof(AddZonePageViewModel), newZone, PanelDetails, false);
            }
            else
            {
                await DialogService.ShowAlertAsync("Zone creation has reached the maximum limit 160.", "Zone Limit", "OK");
                AddButtonDisable = true;
            }
        }

        private async void ShowMaximumDeviceLimitAlert()
        {
            // Clears the loading indicator before the warning is shown.
            IsLoadingText = false;
            await DialogService.ShowAlertAsync("The Panel has reached the maximum device configuration.\r\nPlease Edit or Delete devices to add more devices.", "Warning", "OK");
        }

        private async void ShowSelectDeviceAlert()
        {
            await DialogService.ShowAlertAsync("Please select at least one device to assign zone.", "Select Device", "OK");
        }
        #endregion
    }
}
