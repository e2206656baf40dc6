/*
 * Adds batches of newly created devices to the page's grouped device lists, and holds the bindable
 * state for the panel details page. OnDeviceAdded reads the first device in the batch to choose
 * between its detector and module models and to find the matching group in ListOfDevices. It then
 * updates that group's "Devices : N" subtitle and copies the selection state from the matching
 * ListOfViewDevices group. It adds the devices to the group and to the panel's loop, refreshes the
 * group view and raises the panel's device total. Most properties store a value and raise a change
 * notification. A few setters also start work: the segment controls queue zone or IO loading on
 * the main thread, and a changed event filter reruns filtering. The event filter list and both
 * event collections create themselves when first read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using HydraCrossPlatform.Helpers;
using Acr.UserDialogs;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Microsoft.AppCenter.Crashes;
using WelnoTec = Honeywell.EVVOTRO.Tools.WelnoTec;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Collections.ObjectModel;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.PlutoComlayer;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
    public partial class PlutoPanelDetailsPageViewModel : ViewModelBase
    {

        #region Events
        /// <summary>
        /// Only the first element decides which model is used, which loop is recorded and which
        /// group is searched, so the whole batch is filed under the group that the first element
        /// matches. Any exception is logged with its stack trace and sent to Crashes, and is not
        /// rethrown, so the returned task still completes normally.
        /// </summary>
        private async Task OnDeviceAdded(List<DeviceDetailsViewModel> listOfDevices)
        {
            try
            {
                List<MoreDevicesUIViewModel> existingGroup = new List<MoreDevicesUIViewModel>();
                // An empty batch does nothing: no group, loop or total changes.
                if (listOfDevices.Count > 0)
                {
                    // The detector model is tested first, so a first element with a detector
                    // address takes this branch whatever its module address holds. If neither
                    // model has an address, the batch is ignored.
                    if (!string.IsNullOrEmpty(listOfDevices[0].DetectorDeviceModel.DeviceAddress))
                    {
                        // currentLoopName is set only while it is still null, so the first batch
                        // to arrive fixes it and later batches from other loops leave it
                        // unchanged.
                        if (currentLoopName == null)
                            currentLoopName = listOfDevices[0].DetectorDeviceModel.LoopDetails.LoopDescription;
                        // A group matches when its title contains the loop description, or
                        // contains "Zone " followed by the zone number (for zone 3, "Zone 3").
                        // Only the first match in ListOfDevices order is updated.
                        existingGroup = ListOfDevices.Where(devices => devices.Title.Contains(listOfDevices[0].DetectorDeviceModel.LoopDetails.LoopDescription)||devices.Title.Contains("Zone "+listOfDevices[0].DetectorDeviceModel.ZoneDetails.ZoneNumber.ToString())).ToList();
                        // When no group matches, the batch is dropped. The subtitle, the panel
                        // loops and PanelDetails.NoOfDevices all stay as they were.
                        if (existingGroup != null && existingGroup.Count > 0)
                        {
                            int intCount = 0;
                            // The count is read back from the display text "Devices : N". If the
                            // text does not parse, counting restarts at 0, so "Devices : ?"
                            // becomes "Devices : 1" for one device. The subtitle goes up by the
                            // list size. For example, "Devices : 4" becomes "Devices
                            // : 5" for one device.
                            int.TryParse(existingGroup[0].SubTitle.Replace("Devices : ", "").Trim(), out intCount);
                            existingGroup[0].SubTitle = "Devices : "+ (intCount + listOfDevices.Count).ToString();
                            // The matching view group is looked up by exact title against the
                            // loop description of this batch. It keeps its selection
                            // state and subtitle in step with the updated group.
                            List<MoreDevicesUIViewModel> searchResult = ListOfViewDevices.Where(devices => devices.Title == listOfDevices[0].DetectorDeviceModel.LoopDetails.LoopDescription).ToList();
                            if (searchResult != null && searchResult.Count > 0)
                            {
                                // Data flows both ways between the two groups: the selection state
                                // goes from the view group to the device group, and the new
                                // subtitle goes from the device group to the view group. Both then
                                // show the same count.
                                existingGroup[0].IsGroupSelected = searchResult.ToList()[0].IsGroupSelected;
                                searchResult[0].SubTitle = existingGroup[0].SubTitle;
                            }
                            foreach (DeviceDetailsViewModel device in listOfDevices)
                            {
                                // The group receives a new DeviceDetailsViewModel built from the
                                // detector model. The panel loop receives the incoming instance
                                // itself, so the two lists hold different view model objects for
                                // the same device.
                                existingGroup[0].Add(new DeviceDetailsViewModel(device.DetectorDeviceModel));

                                // The loop is found by matching the loop model's Id to the
                                // device's LoopId. FirstOrDefault returns null when no loop has
                                // that id, and the device then appears in the group only.
                                LoopDetailsViewModel readLoop = PanelDetails.ListofLoops.Where(l => l.LoopPlutoModel.Id == device.DetectorDeviceModel.LoopId).FirstOrDefault();
                                if (readLoop != null)
                                {
                                    readLoop.ListofDevices.Add(device);
                                }
                            }
                            // The group is collapsed before RefreshDeviceView is awaited, and the
                            // panel total changes only after the refresh finishes. An exception
                            // thrown by the refresh therefore leaves the subtitle raised but the
                            // total unchanged.
                            existingGroup[0].Expanded = false;
                            await RefreshDeviceView(existingGroup[0]);
                            // The panel total grows by the full batch size, the same as the
                            // subtitle.
                            PanelDetails.NoOfDevices = PanelDetails.NoOfDevices + listOfDevices.Count;
                        }
                    }
                    else if (!string.IsNullOrEmpty(listOfDevices[0].ModulesDeviceModel.DeviceAddress))
                    {
                        // The module branch runs only when the first element has no detector
                        // address. As in the detector branch, it records the loop name only if
                        // none is set yet.
                        if (currentLoopName == null)
                            currentLoopName = listOfDevices[0].ModulesDeviceModel.LoopDetails.LoopDescription;
                        // Matching works as in the detector branch, but uses the module model's
                        // loop description and zone number.
                        existingGroup = ListOfDevices.Where(devices => devices.Title.Contains(listOfDevices[0].ModulesDeviceModel.LoopDetails.LoopDescription) || devices.Title.Contains("Zone " + listOfDevices[0].ModulesDeviceModel.ZoneDetails.ZoneNumber.ToString())).ToList();
                        if (existingGroup != null && existingGroup.Count > 0)
                        {
                            int intCount = 0;
                            // The same parse-and-add rule as the detector branch applies. A
                            // subtitle of "Devices : 2" with a batch of three modules becomes
                            // "Devices : 5".
                            int.TryParse(existingGroup[0].SubTitle.Replace("Devices : ", "").Trim(), out intCount);
                            existingGroup[0].SubTitle = "Devices : " + (intCount + listOfDevices.Count).ToString();

                            // The view group is looked up by an exact title match against the
                            // module's loop description, not by the substring rule used above.
                            List<MoreDevicesUIViewModel> result = ListOfViewDevices.Where(devices => devices.Title == listOfDevices[0].ModulesDeviceModel.LoopDetails.LoopDescription).ToList();
                            if (result != null && result.Count > 0)
                            {
                                existingGroup[0].IsGroupSelected = result.ToList()[0].IsGroupSelected;
                                result[0].SubTitle = existingGroup[0].SubTitle;
                            }

                            foreach (DeviceDetailsViewModel device in listOfDevices)
                            {
                                // A new view model is built from the module model for the group,
                                // while the loop list receives the original device object.
                                existingGroup[0].Add(new DeviceDetailsViewModel(device.ModulesDeviceModel));

                                LoopDetailsViewModel readLoop = PanelDetails.ListofLoops.Where(l => l.LoopPlutoModel.Id == device.ModulesDeviceModel.LoopId).FirstOrDefault();
                                // Modules are appended to the panel loop only when a loop with
                                // that id exists.
                                if (readLoop!=null)
                                {
                                    readLoop.ListofDevices.Add(device);
                                }
                            }
                            // Collapse, refresh and total update run in the same order as in the
                            // detector branch.
                            existingGroup[0].Expanded = false;
                            await RefreshDeviceView(existingGroup[0]);
                            PanelDetails.NoOfDevices = PanelDetails.NoOfDevices + listOfDevices.Count;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //Write logs & Crash Analytics
                DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "OnDeviceAdded exception: " + ex.StackTrace); Crashes.TrackError(ex);
            }
        }
        #endregion


        #region Commands

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>
        /// The close command.
        /// </value>
        public ICommand CloseCommand => new Command(CloseCommandAsync);

        /// <summary>
        /// Gets the ContinueToDetailsPage command.
        /// </summary>
        /// <value>
        /// The ContinueToDetailsPage command.
        /// </value>
        public ICommand ContinueToNextPageCommand => new Command(async () => await ContinueCommandAsync());

        #endregion
        #region Properties

        /// <summary>
        /// Setting 0 queues GetZones on the main thread every time, even when the value has not
        /// changed, because there is no equality check. The setter does not wait for the load, so
        /// the change notification is raised before the zones arrive. Other values only store and
        /// notify.
        /// </summary>
        public int SegmentcontrolSelectedItem
        {
            get
            {
                return this.segmentcontrolSelectedItem;
            }

            set
            {
                this.segmentcontrolSelectedItem = value;

                if (segmentcontrolSelectedItem == 0)
                {
                    // BeginInvokeOnMainThread posts the work and returns at once, so GetZones runs
                    // later on the UI thread, not inside this setter.
                    Device.BeginInvokeOnMainThread(async () => await GetZones());

                }
                this.RaisePropertyChanged(() => this.SegmentcontrolSelectedItem);

            }
        }

        /// <summary>
        /// Index 0 queues loading of onboard inputs and index 1 queues loading of onboard outputs.
        /// Any other index only stores the value and raises the notification.
        /// </summary>
        public int SegmentIOcontrolSelectedItem
        {
            get
            {
                return segmentIOcontrolSelectedItem;
            }

            set
            {
                this.segmentIOcontrolSelectedItem = value;

                switch (segmentIOcontrolSelectedItem)
                {
                    case 0:
                        // The posted calls run later on the main thread, and anything they return
                        // is discarded, so this setter never sees their completion or failures.
                        Device.BeginInvokeOnMainThread(() => OnBoardInputCommandasync());
                        break;
                    case 1:
                        Device.BeginInvokeOnMainThread(() => OnBoardOutputCommandasync());
                        break;
                }
                this.RaisePropertyChanged(() => this.SegmentIOcontrolSelectedItem);

            }
        }

        /// <summary>
        /// NoEventsAvailable and EventsAvailable are separate flags. Setting one does not update
        /// the other, so callers must set both to keep them opposite.
        /// </summary>
        public bool NoEventsAvailable
        {
            get
            {
                return this.noEventsAvailable;
            }

            set
            {
                this.noEventsAvailable = value;
                this.RaisePropertyChanged(() => this.NoEventsAvailable);

            }
        }

        /// <summary>
        /// The backing field is named isIOModulesPageNotVisible, but the notification uses this
        /// property's name, which is the name bindings must use.
        /// </summary>
        public bool IsIOModulesPageNotVisibleForFooter
        {
            get
            {
                return this.isIOModulesPageNotVisible;
            }

            set
            {
                this.isIOModulesPageNotVisible = value;
                this.RaisePropertyChanged(() => this.IsIOModulesPageNotVisibleForFooter);

            }
        }

        public bool EventsAvailable
        {
            get
            {
                return this.eventsAvailable;
            }

            set
            {
                this.eventsAvailable = value;
                this.RaisePropertyChanged(() => this.EventsAvailable);

            }
        }

        /// <summary>
        /// To Show filtre
        /// </summary>
        public bool IsFilterVisible
        {
            get
            {
                return isFilterVisible;
            }

            set
            {
                this.isFilterVisible = value;
                this.RaisePropertyChanged(() => this.IsFilterVisible);

            }
        }

        /// <summary>
        /// To Show filtre
        /// </summary>
        public bool IsDevFilterVisible
        {
            get
            {
                return isDevFilterVisible;
            }

            set
            {
                this.isDevFilterVisible = value;
                this.RaisePropertyChanged(() => this.IsDevFilterVisible);
              


            }
        }


        /// <summary>
        /// Gets or sets the panel details.
        /// </summary>
        /// <value>
        /// The panel details.
        /// </value>
        public PanelSiteViewModel PanelDetails
        {
            get
            {
                return this.panelDetails;
            }

            // IsLogicZonesAvailable, IsProgrammableGroupsAvailable and IsRelayIOCardAvailable are
            // computed from PanelDetails, so they are re-announced here. Changing PanelTypeVariant
            // on the same PanelDetails object does not raise them, and bound views keep the old
            // values until PanelDetails is assigned again.
            set
            {
                this.panelDetails = value;
                this.RaisePropertyChanged(() => this.PanelDetails);
                this.RaisePropertyChanged(() => this.IsLogicZonesAvailable);
                this.RaisePropertyChanged(() => this.IsProgrammableGroupsAvailable);
                this.RaisePropertyChanged(() => this.IsRelayIOCardAvailable);
            }
        }

        /// <summary>
        /// Gets or sets name of the loop1.
        /// </summary>
        /// <value>
        /// Name of the loop1.
        /// </value>
        public string Loop1Name
        {
            get
            {
                return loop1Name;
            }
            set
            {
                loop1Name = value;
                // The loop names, visibilities and widths notify with string literals through
                // OnPropertyChanged. Each literal must match its property name exactly, or bound
                // views will not update, so a rename must change both.
                OnPropertyChanged("Loop1Name");
            }
        }

        /// <summary>
        /// Gets or sets name of the loop2.
        /// </summary>
        /// <value>
        /// Name of the loop2.
        /// </value>
        public string Loop2Name
        {
            get
            {
                return loop2Name;
            }
            set
            {
                loop2Name = value;
                OnPropertyChanged("Loop2Name");
            }
        }

        /// <summary>
        /// Gets or sets name of the loop3.
        /// </summary>
        /// <value>
        /// Name of the loop3.
        /// </value>
        public string Loop3Name
        {
            get
            {
                return loop3Name;
            }
            set
            {
                loop3Name = value;
                OnPropertyChanged("Loop3Name");
            }
        }

        /// <summary>
        /// Gets or sets name of the loop4.
        /// </summary>
        /// <value>
        /// Name of the loop4.
        /// </value>
        public string Loop4Name
        {
            get
            {
                return loop4Name;
            }

            set
            {
                loop4Name = value;
                OnPropertyChanged("Loop4Name");
            }
        }

        /// <summary>
        /// ConnectedDeviceobj is a plain auto-property with no change notification, so bindings do
        /// not see it being reassigned.
        /// </summary>
        public IConnectedDevice ConnectedDeviceobj { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [loop1 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [loop1 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Loop1Visibility
        {
            get
            {
                return loop1Visibility;
            }
            set
            {
                loop1Visibility = value;
                // The four loop visibility flags are independent. Nothing here keeps them in step
                // with the loop names, bars or widths.
                OnPropertyChanged("Loop1Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [loop2 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [loop2 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Loop2Visibility
        {
            get
            {
                return loop2Visibility;
            }
            set
            {
                loop2Visibility = value;
                OnPropertyChanged("Loop2Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [loop3 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [loop3 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Loop3Visibility
        {
            get
            {
                return loop3Visibility;
            }
            set
            {
                loop3Visibility = value;
                OnPropertyChanged("Loop3Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [loop4 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [loop4 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Loop4Visibility
        {
            get
            {
                return loop4Visibility;
            }
            set
            {
                loop4Visibility = value;
                OnPropertyChanged("Loop4Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [bar1 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [bar1 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Bar1Visibility
        {
            get
            {
                return bar1Visibility;
            }
            set
            {
                bar1Visibility = value;
                // The bar visibility flags are set separately from the loop visibility flags, and
                // neither setter changes the other.
                OnPropertyChanged("Bar1Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [bar2 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [bar2 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Bar2Visibility
        {
            get
            {
                return bar2Visibility;
            }
            set
            {
                bar2Visibility = value;
                OnPropertyChanged("Bar2Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [bar3 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [bar3 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Bar3Visibility
        {
            get
            {
                return bar3Visibility;
            }
            set
            {
                bar3Visibility = value;
                OnPropertyChanged("Bar3Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [bar4 visibility].
        /// </summary>
        /// <value>
        /// <c>true</c> if [bar4 visibility]; otherwise, <c>false</c>.
        /// </value>
        public bool Bar4Visibility
        {
            get
            {
                return bar4Visibility;
            }
            set
            {
                bar4Visibility = value;
                OnPropertyChanged("Bar4Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the loop1 width.
        /// </summary>
        /// <value>
        /// The loop1 width.
        /// </value>
        public GridLength Loop1Width
        {
            get
            {
                return loop1Width;
            }
            set
            {
                loop1Width = value;
                // The GridLength values only store and notify. Any sizing rule, such as sharing
                // width between visible loops, must be applied by whoever sets them.
                OnPropertyChanged("Loop1Width");
            }
        }

        /// <summary>
        /// Gets or sets the loop2 width.
        /// </summary>
        /// <value>
        /// The loop2 width.
        /// </value>
        public GridLength Loop2Width
        {
            get
            {
                return loop2Width;
            }
            set
            {
                loop2Width = value;
                OnPropertyChanged("Loop2Width");
            }
        }

        /// <summary>
        /// Gets or sets the loop3 width.
        /// </summary>
        /// <value>
        /// The loop3 width.
        /// </value>
        public GridLength Loop3Width
        {
            get
            {
                return loop3Width;
            }
            set
            {
                loop3Width = value;
                OnPropertyChanged("Loop3Width");
            }
        }

        /// <summary>
        /// Gets or sets the loop4 width.
        /// </summary>
        /// <value>
        /// The loop4 width.
        /// </value>
        public GridLength Loop4Width
        {
            get
            {
                return loop4Width;
            }
            set
            {
                loop4Width = value;
                OnPropertyChanged("Loop4Width");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is continue visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is continue visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsContinueVisible

        {
            // The Continue and Skip visibility flags are independent, so both can be true or both
            // false at once.
            get { return isContinueVisible; }
            set
            {
                isContinueVisible = value;
                OnPropertyChanged("IsContinueVisible");
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is skip visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is skip visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsSkipVisible
        {
            get { return isSkipVisible; }
            set
            {
                isSkipVisible = value;
                OnPropertyChanged("IsSkipVisible");
            }
        }

        /// <summary>
        /// PanelName
        /// </summary>

        public string PanelName
        {
            get
            {
                return panelName;
            }

            set
            {
                panelName = value;
                // PanelName, ISMigrated, ProjectID, AppVersion and the two timestamps store and
                // notify with no validation, so any value, including null for PanelName, is
                // accepted.
                this.RaisePropertyChanged(() => this.PanelName);
            }
        }

        /// <summary>
        /// ISMigrated Panel
        /// </summary> 
        public bool ISMigrated
        {
            get
            {
                return isMigrated;
            }

            set
            {
                isMigrated = value;
                this.RaisePropertyChanged(() => this.ISMigrated);
            }
        }

        /// <summary>
        /// ProjectID
        /// </summary> 
        public int ProjectID
        {
            get
            {
                return projectID;
            }

            set
            {
                projectID = value;
                this.RaisePropertyChanged(() => this.ProjectID);
            }
        }
        /// <summary>
        /// AppVersion
        /// </summary> 
        public int AppVersion
        {
            get
            {
                return appVersion;
            }

            set
            {
                appVersion = value;
                this.RaisePropertyChanged(() => this.AppVersion);
            }
        }
        /// <summary>
        /// CreatedTimeStamp
        /// </summary>

        public DateTime CreatedTimeStamp
        {
            get
            {
                return createdTimeStamp;
            }
            set
            {
                createdTimeStamp = value;
                this.RaisePropertyChanged(() => this.CreatedTimeStamp);
            }
        }

        /// <summary>
        /// ModifiedTimeStamp
        /// </summary>

        public DateTime LastModifiedTimeStamp
        {
            get
            {
                // LastModifiedTimeStamp is backed by the field modifiedTimeStamp.
                return modifiedTimeStamp;
            }
            set
            {
                modifiedTimeStamp = value;
                this.RaisePropertyChanged(() => this.LastModifiedTimeStamp);
            }
        }

        /// <summary>
        /// Device page visible
        /// </summary>
        public bool IsDevicePageVisible
        {
            get
            {
                return isDevicePageVisible;
            }
            set
            {
                this.isDevicePageVisible = value;
                // The page visibility flags are set one at a time. Setting one to true does not
                // hide the others, so switching pages needs each flag set explicitly.
                this.RaisePropertyChanged(() => this.IsDevicePageVisible);
            }
        }

        /// <summary>
        /// Zones List visible
        /// </summary>
        public bool IsZonesListPageVisible
        {
            get
            {
                return isZonesListPageVisible;
            }
            set
            {
                this.isZonesListPageVisible = value;
                this.RaisePropertyChanged(() => this.IsZonesListPageVisible);
            }
        }


        /// <summary>
        /// Input Modules page visible
        /// </summary>
        public bool InputModulesdetailsPageVisible
        {
            get
            {
                return inputModulesdetailsPageVisible;
            }
            set
            {
                this.inputModulesdetailsPageVisible = value;
                this.RaisePropertyChanged(() => this.InputModulesdetailsPageVisible);
            }
        }


        /// <summary>
        /// Output Modules page visible
        /// </summary>
        public bool OutputModulesdetailsPageVisible
        {
            get
            {
                return outputModulesdetailsPageVisible;
            }
            set
            {
                this.outputModulesdetailsPageVisible = value;
                this.RaisePropertyChanged(() => this.OutputModulesdetailsPageVisible);
            }
        }


        /// <summary>
        /// Zones page visible
        /// </summary>
        public bool IsZonesPageVisible
        {
            get
            {
                return isZonesPageVisible;
            }
            set
            {
                this.isZonesPageVisible = value;
                this.RaisePropertyChanged(() => this.IsZonesPageVisible);
            }
        }
        /// <summary>
        /// Programmable zones page visible
        /// </summary>
        public bool IsProgZonePageVisible
        {
            get
            {
                return isProgZonePageVisible;
            }
            set
            {
                this.isProgZonePageVisible = value;
                this.RaisePropertyChanged(() => this.IsProgZonePageVisible);
            }
        }

        public bool IsEventsPageVisible
        {
            get { return isEventsPageVisible; }
            set
            {
                this.isEventsPageVisible = value;
                this.RaisePropertyChanged(() => this.IsEventsPageVisible);
            }
        }

        /// <summary>
        /// This is true only when PanelDetails is not null and its variant is StartXEN or SmartXEN.
        /// With a null PanelDetails, the null-conditional gives null, which is not equal to either
        /// enum value, so the result is false. The two properties below use the same rule and
        /// always agree with this one.
        /// </summary>
        public bool IsRelayIOCardAvailable => PanelDetails?.PanelTypeVariant == PanelVariant.StartXEN || PanelDetails?.PanelTypeVariant == PanelVariant.SmartXEN;
        public bool IsProgrammableGroupsAvailable => PanelDetails?.PanelTypeVariant == PanelVariant.StartXEN || PanelDetails?.PanelTypeVariant == PanelVariant.SmartXEN;
        public bool IsLogicZonesAvailable => PanelDetails?.PanelTypeVariant == PanelVariant.StartXEN || PanelDetails?.PanelTypeVariant == PanelVariant.SmartXEN;

        public bool IsLogZonePageVisible
        {
            get { return isLogZonePageVisible; }
            set
            {
                isLogZonePageVisible = value;
                this.RaisePropertyChanged(() => this.IsLogZonePageVisible);
            }
        }

        public bool IsSendingProgressVisible
        {
            get { return isSendingProgressVisible; }
            set
            {
                isSendingProgressVisible = value;
                // The sending progress flag and the fetching and receiving strings only store and
                // notify. Whatever sets them is responsible for clearing them afterwards.
                RaisePropertyChanged(() => IsSendingProgressVisible);
            }
        }

        public string FetchingEventsString
        {
            get { return fetchingEventsString; }
            set
            {
                fetchingEventsString = value;
                RaisePropertyChanged(() => FetchingEventsString);
            }
        }

        public string ReceivingEventsString
        {
            get { return receivingEventsString; }
            set
            {
                receivingEventsString = value;
                RaisePropertyChanged(() => ReceivingEventsString);
            }
        }

        public string NoProgZoneListText
        {
            get
            {
                return noProgZoneListText;
            }

            set
            {
                noProgZoneListText = value;
                RaisePropertyChanged(() => NoProgZoneListText);
            }
        }

        /// <summary>
        /// The placeholder text and its visibility flag are separate properties, so setting the
        /// text does not show it.
        /// </summary>
        public bool NoProgZoneListTextVisible
        {
            get
            {
                return noProgZoneListTextVisible;
            }

            set
            {
                noProgZoneListTextVisible = value;
                RaisePropertyChanged(() => NoProgZoneListTextVisible);
            }
        }

        public string NumberofEventsText
        {
            get { return numberofEventsText; }
            set
            {
                numberofEventsText = value;
                RaisePropertyChanged(() => NumberofEventsText);
            }
        }

        public List<EventFilters> EventfilterList
        {
            get
            {
                // The getter fills the list with the six default filters whenever it is empty, so
                // it changes state on read. Assigning an empty list through the setter is undone
                // on the next read. A list that already has items is returned as it is.
                if (!eventfilterList.Any())
                {
                    // The order of adds sets the display order, with All first, then Fault, Fire,
                    // Disablement, Supervisory and Test.
                    eventfilterList.Add(EventFilters.All);
                    eventfilterList.Add(EventFilters.Fault);
                    eventfilterList.Add(EventFilters.Fire);
                    eventfilterList.Add(EventFilters.Disablement);
                    eventfilterList.Add(EventFilters.Supervisory);
                    eventfilterList.Add(EventFilters.Test);
                }
                return eventfilterList;
            }

            set
            {
                eventfilterList = value;
                RaisePropertyChanged(() => EventfilterList);
            }
        }

        public EventFilters Selectedeventfilter
        {
            get { return selectedeventfilter; }
            set
            {
                // Assigning the filter that is already selected does nothing, so
                // EventFilterChanged runs only on a real change. The notification is raised before
                // filtering starts.
                if (selectedeventfilter != value)
                {
                    selectedeventfilter = value;
                    RaisePropertyChanged(() => Selectedeventfilter);
                    EventFilterChanged();
                }
            }
        }

        /// <summary>
        /// This returns one page of ListOfEventLogsinDB. For example, skip 20 and take 10 yields
        /// items 20 to 29. Fewer items are returned when the list is shorter, and none when skip is
        /// past the end. The query is evaluated when enumerated, so it reflects the collection at
        /// that moment.
        /// </summary>
        public IEnumerable<EventDetailsViewModel> Get(int skip, int take)
        {
            return ListOfEventLogsinDB
                .Skip(skip)
                .Take(take);
        }

        public ObservableCollection<EventDetailsViewModel> ListOfEventLogsinDB
        {
            get
            {
                // The getter replaces a null field with an empty collection, so readers never get
                // null. That replacement raises no notification, so bindings keep the old
                // reference until something assigns the property.
                if (listOfEventLogsDB == null)
                {
                    listOfEventLogsDB = new ObservableCollection<EventDetailsViewModel>();
                }

                return listOfEventLogsDB;
            }
            set
            {
                listOfEventLogsDB = value;
                RaisePropertyChanged(() => ListOfEventLogsinDB);
            }
        }

        public string DeviceInfoName
        {
            get { return deviceInfoName; }
            set
            {
                deviceInfoName = value;
                RaisePropertyChanged(() => DeviceInfoName);
            }
        }

        public string AssignedZone
        {
            get { return assignedZone; }
            set
            {
                assignedZone = value;
                RaisePropertyChanged(() => AssignedZone);
            }
        }

        public string AssignedInputAction
        {
            get { return assignedInputAction; }
            set
            {
                assignedInputAction = value;
                RaisePropertyChanged(() => AssignedInputAction);
            }
        }

        public bool InputActionPickerEnabled
        {
            get
            {
                return inputActionPickerEnabled;
            }
            set
            {
                inputActionPickerEnabled = value;
                RaisePropertyChanged(() => InputActionPickerEnabled);
            }
        }
       
        /// <summary>
        /// IsFireTripLatchingVisible depends on this mode, so it is re-announced with it. Changing
        /// the mode through the field instead of this property would leave that visibility stale.
        /// </summary>
        public bool IsRelayMode
        {
            get { return isRelayMode; }
            set
            {
                this.isRelayMode = value;
                this.RaisePropertyChanged(() => IsRelayMode);
                this.RaisePropertyChanged(() => IsFireTripLatchingVisible);
            }
        }
        /// <summary>
        /// IsAreMode is not tied to IsRelayMode. Setting one does not clear the other.
        /// </summary>
        public bool IsAreMode
        {
            get { return isAreMode; }
            set
            {
                this.isAreMode = value;
                this.RaisePropertyChanged(() => IsAreMode);
            }
        }

        public ObservableCollection<EventDetailsViewModel> ListOfEventLogs
        {
            get
            {
                // The same lazy creation as ListOfEventLogsinDB applies. This collection is
                // separate from the database-backed one that Get pages through.
                if (listOfEventLogs == null)
                {
                    listOfEventLogs = new ObservableCollection<EventDetailsViewModel>();
                }

                return listOfEventLogs;
            }
            set
            {
                listOfEventLogs = value;
                RaisePropertyChanged(() => ListOfEventLogs);
            }
        }

        public int TabBarSlectedIndex
        {
            get
            {
                return this.tabBarSlectedIndex;
            }

            set
            {
                // The index is stored and announced with no range check and no other action. Any
                // page switching happens elsewhere.
                this.tabBarSlectedIndex = value;
                this.RaisePropertyChanged(() => this.TabBarSlectedIndex);

            }
        }
        #endregion
    }
}
