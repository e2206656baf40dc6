/*
 * Provides the bindable state and handlers for the panel details page: the tab flags, images and
 * text colours, the four loop columns, the event log filter, and the steps that merge added or
 * changed devices into the grouped device lists. Devices can be grouped by loop (SelectedView
 * equals ViewsList[0]) or by zone, and that choice decides how group titles are matched and which
 * model each group's Miscobj holds. OnDeviceAdded and UpdateMoreDeviceVM both read and set the
 * shared currentLoopName. Device counts are kept as "Devices : N" subtitle text rather than as
 * numbers. EventFilterChanged rebuilds ListOfEventLogs from AllEvents each time
 * Selectedeventfilter changes.
 */
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Utils;
using HydraCrossPlatform.Common;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
	public partial class PanelDetailsPageViewModel:ViewModelBase
	{
		/// <summary>
		/// Each get builds a new Command, so every read of the property returns a different
		/// instance that wraps the same handler.
		/// </summary>
		public ICommand CloseCommand
		{
			get
			{
				return new Command(CloseCommandAsync);
			}
		}

		/// <summary>
		/// The handler navigates to AssignZonesToDevicesPageViewModel and passes PanelDetails as
		/// the navigation parameter.
		/// </summary>
		public ICommand ContinueToNextPageCommand
		{
			get
			{
				return new Command(ContinueCommandAsync);
			}
		}

		/// <summary>
		/// NoEventsAvailable and EventsAvailable have separate backing fields, and setting one does
		/// not change the other, so a caller must set both to keep them opposite.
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
				RaisePropertyChanged(() => NoEventsAvailable);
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
				RaisePropertyChanged(() => EventsAvailable);
			}
		}

		public bool IsPatternModeVisible
		{
			get
			{
				return this.isPatternModeVisible;
			}

			set
			{
				this.isPatternModeVisible = value;
				RaisePropertyChanged(() => IsPatternModeVisible);
			}
		}

		public PanelSiteViewModel PanelDetails
		{
			get
			{
				return this.panelDetails;
			}

			set
			{
				this.panelDetails = value;
				RaisePropertyChanged(() => PanelDetails);
			}
		}

		/// <summary>
		/// The loop name, visibility, bar and width properties notify through OnPropertyChanged
		/// with a literal name, so each string must match its property name exactly or bound views
		/// will not refresh.
		/// </summary>
		public string Loop1Name
		{
			get
			{
				return this.loop1Name;
			}

			set
			{
				this.loop1Name = value;
				this.OnPropertyChanged("Loop1Name");
			}
		}

		public string Loop2Name
		{
			get
			{
				return this.loop2Name;
			}

			set
			{
				this.loop2Name = value;
				this.OnPropertyChanged("Loop2Name");
			}
		}

		public string Loop3Name
		{
			get
			{
				return this.loop3Name;
			}

			set
			{
				this.loop3Name = value;
				this.OnPropertyChanged("Loop3Name");
			}
		}

		public string Loop4Name
		{
			get
			{
				return this.loop4Name;
			}

			set
			{
				this.loop4Name = value;
				this.OnPropertyChanged("Loop4Name");
			}
		}

		/// <summary>
		/// This is a plain auto-property, so assigning it raises no change notification.
		/// </summary>
		public IConnectedDevice ConnectedDeviceobj { get; set; }

		public bool Loop1Visibility
		{
			get
			{
				return this.loop1Visibility;
			}

			set
			{
				this.loop1Visibility = value;
				this.OnPropertyChanged("Loop1Visibility");
			}
		}

		public bool Loop2Visibility
		{
			get
			{
				return this.loop2Visibility;
			}

			set
			{
				this.loop2Visibility = value;
				this.OnPropertyChanged("Loop2Visibility");
			}
		}

		public bool Loop3Visibility
		{
			get
			{
				return this.loop3Visibility;
			}

			set
			{
				this.loop3Visibility = value;
				this.OnPropertyChanged("Loop3Visibility");
			}
		}

		public bool Loop4Visibility
		{
			get
			{
				return this.loop4Visibility;
			}

			set
			{
				this.loop4Visibility = value;
				this.OnPropertyChanged("Loop4Visibility");
			}
		}

		public bool Bar1Visibility
		{
			get
			{
				return this.bar1Visibility;
			}
			set
			{
				this.bar1Visibility = value;
				this.OnPropertyChanged("Bar1Visibility");
			}
		}

		public bool Bar2Visibility
		{
			get
			{
				return this.bar2Visibility;
			}
			set
			{
				this.bar2Visibility = value;
				this.OnPropertyChanged("Bar2Visibility");
			}
		}

		public bool Bar3Visibility
		{
			get
			{
				return this.bar3Visibility;
			}
			set
			{
				this.bar3Visibility = value;
				this.OnPropertyChanged("Bar3Visibility");
			}
		}

		public bool Bar4Visibility
		{
			get
			{
				return this.bar4Visibility;
			}
			set
			{
				this.bar4Visibility = value;
				this.OnPropertyChanged("Bar4Visibility");
			}
		}

		/// <summary>
		/// Loop1Width to Loop4Width are Xamarin.Forms GridLength values, so one loop column can be
		/// sized or collapsed independently of the other three.
		/// </summary>
		public GridLength Loop1Width
		{
			get
			{
				return this.loop1Width;
			}
			set
			{
				this.loop1Width = value;
				this.OnPropertyChanged("Loop1Width");
			}
		}

		public GridLength Loop2Width
		{
			get {
				return this.loop2Width;
			}
			set
			{
				this.loop2Width = value;
				this.OnPropertyChanged("Loop2Width");
			}
		}

		public GridLength Loop3Width
		{
			get
			{
				return this.loop3Width;
			}
			set
			{
				this.loop3Width = value;
				this.OnPropertyChanged("Loop3Width");
			}
		}

		public GridLength Loop4Width
		{
			get
			{
				return this.loop4Width;
			}
			set
			{
				this.loop4Width = value;
				this.OnPropertyChanged("Loop4Width");
			}
		}

		/// <summary>
		/// EnableContinue always sets IsContinueVisible and IsSkipVisible to opposite values.
		/// </summary>
		public bool IsContinueVisible
		{
			get
			{
				return this.isContinueVisible;
			}
			set
			{
				this.isContinueVisible = value;
				this.OnPropertyChanged("IsContinueVisible");
			}
		}

		public bool IsSkipVisible
		{
			get
			{
				return this.isSkipVisible;
			}
			set
			{
				this.isSkipVisible = value;
				this.OnPropertyChanged("IsSkipVisible");
			}
		}

		/// <summary>
		/// For each changed device, this finds the device's slot in moreDeviceViewList and removes
		/// it, then looks up its fresh copy in listOfDevices by matching both DeviceAddress and Id.
		/// The copy goes back into the same slot when the device still belongs to the group being
		/// shown. Otherwise the device goes to the group for its new zone, and that group is
		/// created if it does not exist yet.
		/// </summary>
		private void UpdateMoreDeviceVM(List<DeviceDetailsViewModel> listOfDevices, MoreDevicesUIViewModel moreDeviceViewList, IList<MoreDevicesUIViewModel> ListofViewModels, IEnumerable<DeviceDetailsViewModel> deviceModified)
		{
			// ToList takes a snapshot, so the loop does not enumerate a lazy source while the
			// lists below are changing.
			foreach (var device in deviceModified.ToList())
			{
				if (device != null)
					{
					var index = moreDeviceViewList.IndexOf(device);//get the index from the loop
					moreDeviceViewList.Remove(device);//remove the device from the list
					// The first match is taken by indexing, so a changed device with no match in
					// listOfDevices throws here.
					var matchingDevice = listOfDevices.Where(x => x.DeviceModel.DeviceAddress == device.DeviceModel.DeviceAddress && x.DeviceModel.Id == device.DeviceModel.Id).ToList()[0];
				// Suppose a device is moved to zone 3. If currentLoopName is "Zone 3 : Lobby", the
				// lower-cased name contains "zone 3" and the device is replaced in place. Any name
				// containing "loop" also takes this branch, whatever the zone.
				if (currentLoopName.ToLower().Contains("loop") || (currentLoopName.ToLower().Contains("zone " + device.DeviceModel.ZoneDetails.ZoneNumber)))
					{
						matchingDevice.FormattedZoneDescription = DatabaseUtility.FormatZoneDesciption(matchingDevice.DeviceModel.ZoneDetails);
						// Inserting at the index saved above keeps the device in its original
						// position in the list.
						moreDeviceViewList.Insert(index, matchingDevice);
						// This clears the flags on the device just inserted at index.
						moreDeviceViewList[index].IsDeviceSelected = false;
						moreDeviceViewList[index].DeviceModel.ISDeleted = false;
					}
				else if (currentLoopName.ToLower().Contains("zone"))
					{
						// Zone groups are found by a title equal to "zone N" in lower case, or
						// starting with "zone N " when it also carries the description (see the
						// title built below).
						var oldModel = ListofViewModels.Where(row => row.Title.ToLower().Equals("zone " + matchingDevice.DeviceModel.ZoneDetails.ZoneNumber) || row.Title.ToLower().StartsWith("zone " + matchingDevice.DeviceModel.ZoneDetails.ZoneNumber + " ")).Select(row => row).ToList().Distinct().ToList();
						// An existing zone group receives the device object itself and not
						// matchingDevice, after its selection and deleted flags have been cleared.
						if (null != oldModel && oldModel.Count > 0)
						{
							device.IsDeviceSelected = false;
							device.DeviceModel.ISDeleted = false;
							oldModel[0].Add(device);
							oldModel[0].SubTitle = "Devices :"+oldModel.Count;
						}
						else
						{
							// The new group is titled "Zone N : description", which matches the
							// StartsWith("zone N ") test above, and it starts with the subtitle
							// "Devices : 1".
							MoreDevicesUIViewModel moreDevice = new MoreDevicesUIViewModel(matchingDevice.DeviceModel.ZoneDetails, "Zone " + matchingDevice.DeviceModel.ZoneDetails.ZoneNumber + " : " + matchingDevice.DeviceModel.ZoneDetails.ZoneDescription, "Devices : 1", "Zone", false);
							ListofViewModels.Add(moreDevice);
							device.IsDeviceSelected = false;
							device.DeviceModel.ISDeleted = false;
							// The device list is rebuilt, and the argument says whether a filter
							// is active: either Filters has entries or FilterText is not blank.
							UpdateDeviceListContent(Filters.Count > 0 || !string.IsNullOrWhiteSpace(FilterText));
						}
					}
				}
			}
		}

		/// <summary>
		/// This is async void, so callers cannot await it and it returns before the reload
		/// finishes. ViewsList[1] selects the zone grouping and any other view uses the plain
		/// device grouping. The given group is refreshed only after that reload completes.
		/// </summary>
		private async void RefreshView(MoreDevicesUIViewModel moreDeviceViewList)
		{
			if (this.SelectedView == this.ViewsList[1])
			{
				await this.PopupDevicesByZones();
			}
			else
			{
				await this.PopupDevices();
			}
			await this.RefreshDeviceView(moreDeviceViewList);
		}

		/// <summary>
		/// The first device's loop and zone decide the group for the whole batch, so every device
		/// in listOfDevices is expected to share that group. An empty list throws on
		/// listOfDevices[0], and the catch below logs it.
		/// </summary>
		private async void OnDeviceAdded(List<DeviceDetailsViewModel> listOfDevices)
		{
			try
			{
				// currentLoopName is set only when it is still null. In the loop view it takes the
				// loop name, and otherwise it takes the formatted zone description.
				if (this.currentLoopName == null)
				{
					if (this.SelectedView == this.ViewsList[0])
					{
						this.currentLoopName = listOfDevices[0].DeviceModel.LoopDetails.LoopName;
					}
					else
					{
						this.currentLoopName = DatabaseUtility.FormatZoneDesciption(listOfDevices[0].DeviceModel.ZoneDetails);
					}
				}

				int count = 0;
				// A group matches if its title equals the loop name, the formatted zone name or
				// "Zone N", or starts with "Zone N ". The first match wins.
				var correctView = ListOfDevices.Where(devices => devices.Title == listOfDevices[0].DeviceModel.LoopDetails.LoopName || devices.Title == DatabaseUtility.FormatZoneDesciption(listOfDevices[0].DeviceModel.ZoneDetails) || devices.Title == "Zone "+ listOfDevices[0].DeviceModel.ZoneDetails.ZoneNumber.ToString() || devices.Title.StartsWith("Zone "+ listOfDevices[0].DeviceModel.ZoneDetails.ZoneNumber.ToString() + " ")).ToList();

				if (null != correctView && correctView.Count > 0)
				{
				// The count is parsed back out of the subtitle text. If the format differs,
				// TryParse leaves 0, so the count becomes the number added and earlier devices are
				// lost from the total.
				int.TryParse(correctView[0].SubTitle.Replace("Devices : ", "").Trim(), out count);
				// For example, a subtitle of "Devices : 4" with 2 devices added gives a count of 6
				// and the new subtitle "Devices : 6".
				count = count + listOfDevices.Count;
				correctView[0].SubTitle = "Devices : " + count;
				// The group in ListOfViewDevices whose title equals currentLoopName gets the new
				// subtitle. Its selection state is copied onto the matched group so the two lists
				// stay consistent.
				var moreDevicesInfo = ListOfViewDevices.Where(devices => devices.Title == this.currentLoopName).ToList();

				if (null != moreDevicesInfo && moreDevicesInfo.Count > 0)
				{
					correctView[0].IsGroupSelected = moreDevicesInfo[0].IsGroupSelected;

					moreDevicesInfo[0].SubTitle = correctView[0].SubTitle;
				}

				foreach (var device in listOfDevices)
				{
					// Miscobj is cast to a LoopDetailsViewModel in the loop view and to a
					// ZoneDetailsModel otherwise. A cast that fails throws and is caught below,
					// which stops the rest of the batch. The loop view stores a new
					// DeviceDetailsViewModel wrapper, while the zone view stores the raw
					// DeviceModel.
					if (this.SelectedView == this.ViewsList[0])
					{
						///// add device to device additional info ui view model
						LoopDetailsViewModel loopview = (LoopDetailsViewModel)correctView[0].Miscobj;
						if (loopview.ListofDevices == null)
						{
							loopview.ListofDevices = new ObservableCollection<DeviceDetailsViewModel>();
						}

						loopview.ListofDevices.Add(new DeviceDetailsViewModel(device.DeviceModel));
					}
					else
					{
						///// add device to device additional info ui view model
						ZoneDetailsModel zoneview = (ZoneDetailsModel)correctView[0].Miscobj;
						if (zoneview.ListOfDevices == null)
						{
							zoneview.ListOfDevices = new List<DeviceDetailModel>();
						}

						zoneview.ListOfDevices.Add(device.DeviceModel);
					}

					// The device is also added to the panel loop whose Id equals its LoopID, but
					// only when that loop already holds at least one device.
					var loopdetails = this.PanelDetails.ListofLoops.Where(l => l.Id == device.DeviceModel.LoopID).FirstOrDefault();
					if (loopdetails != null && loopdetails.ListofDevices.Any())
					{
						loopdetails.ListofDevices.Add(device);
					}

				}

				// The group is collapsed before it is refreshed. The panel total then grows by the
				// batch size, for example from 10 to 12 when 2 devices are added.
				correctView[0].Expanded = false;
				await this.RefreshDeviceView(correctView[0]);
				this.PanelDetails.NoOfDevices = this.PanelDetails.NoOfDevices + listOfDevices.Count;
				}
			
			}
			catch (Exception ex)
			{
				// Only the stack trace is logged, and the method returns without rethrowing.
				DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel", "OnDeviceAdded exception: " + ex.StackTrace);
			}
		}

		
		public ICommand SearchDevicesCommand
		{
			get
			{
				return new Command(SearchDevicesAsync);
			}
		}

		public ICommand AddDevicesCommand
		{
			get
			{
				// This RelayCommand's CanExecute reads IsAddButtonEnabled each time it is
				// evaluated.
				return new RelayCommand(AddCommandAsync, () => this.IsAddButtonEnabled, this);
			}
		}

		public ICommand MoreInfoPanelCommand
		{
			get
			{
				// Command<object> passes the bound command parameter on to MoreInfoCommandAsync.
				return new Command<object>(MoreInfoCommandAsync);
			}
		}

		public ICommand BackCommand
		{
			get
			{
				return new Command(BackCommandAsync);
			}
		}

		public ICommand EventsTabCommand
		{
			get
			{
				return new Command(EventsTabCommandAsync);
			}
		}

		public ICommand DevicesTabCommand
		{
			get
			{
				return new Command(DevicesTabCommandAsync);
			}
		}

		public ICommand ZonesTabCommand
		{
			get
			{
				return new Command(ZonesTabCommandAsync);
			}
		}

		public ICommand RetieveEventsCommand
		{
			get
			{
				return new Command(RetieveEventsCommandAsync);
			}
		}

		/// <summary>
		/// Each tab section has its own visibility flag, and none of these setters clears the
		/// others.
		/// </summary>
		public bool IsDevicePageVisible
		{
			get
			{
				return isDevicePageVisible;
			}

			set
			{
				isDevicePageVisible = value;
				RaisePropertyChanged(() => IsDevicePageVisible);
			}
		}

		public bool IsZonesListPageVisible
		{
			get
			{
				return isZonesListPageVisible;
			}

			set
			{
				isZonesListPageVisible = value;
				RaisePropertyChanged(() => IsZonesListPageVisible);
			}
		}

		public bool IsZonesPageVisible
		{
			get
			{
				return isZonesPageVisible;
			}

			set
			{
				isZonesPageVisible = value;
				RaisePropertyChanged(() => IsZonesPageVisible);
			}
		}

		public bool IsLogicPageVisible
		{
			get
			{
				return isLogicPageVisible;
			}

			set
			{
				isLogicPageVisible = value;
				RaisePropertyChanged(() => IsLogicPageVisible);
			}
		}

		public bool IsEventsPageVisible
		{
			get
			{
				return isEventsPageVisible;
			}

			set
			{
				isEventsPageVisible = value;
				RaisePropertyChanged(() => IsEventsPageVisible);
			}
		}

		public bool IsSendingProgressVisible
		{
			get
			{
				return isSendingProgressVisible;
			}

			set
			{
				isSendingProgressVisible = value;
				RaisePropertyChanged(() => IsSendingProgressVisible);
			}
		}

		/// <summary>
		/// EventFilterChanged sets this text to "Applying Filter" while it rebuilds the list.
		/// </summary>
		public string FetchingEventsString
		{
			get
			{
				return fetchingEventsString;
			}

			set
			{
				fetchingEventsString = value;
				RaisePropertyChanged(() => FetchingEventsString);
			}
		}

		public string ReceivingEventsString
		{
			get
			{
				return receivingEventsString;
			}

			set
			{
				receivingEventsString = value;
				RaisePropertyChanged(() => ReceivingEventsString);
			}
		}

		/// <summary>
		/// Each tab has a pair of string properties, one for its image and one for its text colour.
		/// </summary>
		public string DevicesImage
		{
			get
			{
				return devicesImage;
			}

			set
			{
				devicesImage = value;
				RaisePropertyChanged(() => DevicesImage);
			}
		}

		public string DevicesTextColor
		{
			get
			{
				return devicesTextColor;
			}

			set
			{
				devicesTextColor = value;
				RaisePropertyChanged(() => DevicesTextColor);
			}
		}

		public string ZonesImage
		{
			get
			{
				return zonesImage;
			}

			set
			{
				zonesImage = value;
				RaisePropertyChanged(() => ZonesImage);
			}
		}

		public string ZonesTextColor
		{
			get
			{
				return zonesTextColor;
			}

			set
			{
				zonesTextColor = value;
				RaisePropertyChanged(() => ZonesTextColor);
			}
		}

		public string LogicImage
		{
			get
			{
				return logicImage;
			}

			set
			{
				logicImage = value;
				RaisePropertyChanged(() => LogicImage);
			}
		}

		public string LogicTextColor
		{
			get
			{
				return logicTextColor;
			}

			set
			{
				logicTextColor = value;
				RaisePropertyChanged(() => LogicTextColor);
			}
		}

		public string EventsImage
		{
			get
			{
				return eventsImage;
			}

			set
			{
				eventsImage = value;
				RaisePropertyChanged(() => EventsImage);
			}
		}

		public string EventsTextColor
		{
			get
			{
				return eventsTextColor;
			}

			set
			{
				eventsTextColor = value;
				RaisePropertyChanged(() => EventsTextColor);
			}
		}

		/// <summary>
		/// EventFilterChanged fills this text as the count followed by " Events", for example "7
		/// Events".
		/// </summary>
		public string NumberofEventsText
		{
			get
			{
				return numberofEventsText;
			}

			set
			{
				numberofEventsText = value;
				RaisePropertyChanged(() => NumberofEventsText);
			}
		}

		/// <summary>
		/// A get fills an empty backing list with All, Fault and Fire.
		/// </summary>
		public List<EventFilters> EventfilterList
		{
			get
			{
				// The list is filled only while it is empty. A non-empty list assigned through the
				// setter is kept as is, and an empty one is refilled with the three filters on the
				// next read.
				if (eventfilterList.Count == 0)
				{
					eventfilterList.Add(EventFilters.All);
					eventfilterList.Add(EventFilters.Fault);
					eventfilterList.Add(EventFilters.Fire);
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
			get
			{
				return this.selectedeventfilter;
			}
			set
			{
				// Assigning the current value again does nothing. A new value raises the change
				// notification and then rebuilds the event list synchronously.
				if (this.selectedeventfilter != value)
				{
					this.selectedeventfilter = value;
					RaisePropertyChanged(() => Selectedeventfilter);

					this.EventFilterChanged();
				}
			}
		}

		public ObservableCollection<EventDetailsViewModel> ListOfEventLogs
		{
			get
			{
				// The getter creates an empty collection on first read so bindings never see null.
				// If the setter later assigns null, the next read creates a new collection.
				if (null == listOfEventLogs)
				{
					this.listOfEventLogs = new ObservableCollection<EventDetailsViewModel>();
				}

				return this.listOfEventLogs;
			}
			set
			{
				this.listOfEventLogs = value;
				RaisePropertyChanged(() => ListOfEventLogs);
			}
		}

		/// <summary>
		/// The filter is built into a new collection and then assigned once, so the view is
		/// notified once instead of once per event. Fault keeps every category except
		/// ev_cat_FIRE_ALARM, Fire keeps only that category, and All (the default case) keeps
		/// everything. For example, 10 events with 3 fire alarms give "3 Events" for Fire and "7
		/// Events" for Fault.
		/// </summary>
		private void EventFilterChanged()
		{
			this.IsBusy = true;
			this.FetchingEventsString = "Applying Filter";
			var filteredEvents = new ObservableCollection<EventDetailsViewModel>();
			foreach (var eventLog in this.AllEvents)
			{
				switch (this.Selectedeventfilter)
				{
					case EventFilters.Fault:
						if (eventLog.EventCategory != EventCategory.ev_cat_FIRE_ALARM)
						{
							filteredEvents.Add(eventLog);
						}
						break;
					case EventFilters.Fire:
						if (eventLog.EventCategory == EventCategory.ev_cat_FIRE_ALARM)
						{
							filteredEvents.Add(eventLog);
						}
						break;
					default:
						filteredEvents.Add(eventLog);
						break;
				}
			}

			this.ListOfEventLogs = filteredEvents;
			this.NumberofEventsText = this.ListOfEventLogs.Count + " Events";
			// IsBusy is set and cleared within the same synchronous call.
			this.IsBusy = false;
		}

		/// <summary>
		/// Continue or Skip visibility is recomputed before the edit label on
		/// seleteDeviceDetailsViewModel is hidden.
		/// </summary>
		private async void CloseCommandAsync(object obj)
		{
			this.EnableContinue();
			this.seleteDeviceDetailsViewModel.IsEditLabelVisible = false;
		}

		private void EnableContinue()
		{
			// Continue is shown if any device in any group of ListOfViewDevices has LabelColor
			// "#3B3B3B". If none does, Skip is shown instead. Because the string comparison is
			// exact, a colour written in another form does not match.
			if (this.ListOfViewDevices.Any(group => group.Any(device => device.LabelColor == "#3B3B3B")))
			{
				this.IsContinueVisible = true;
				this.IsSkipVisible = false;
				return;
			}

			this.IsContinueVisible = false;
			this.IsSkipVisible = true;
		}

		private async void ContinueCommandAsync(object obj)
		{
			await this.NavigationService.NavigateToAsync(typeof(AssignZonesToDevicesPageViewModel), this.PanelDetails, null, null);
		}

		public bool ISMigrated
		{
			get
			{
				return isMigrated;
			}
			set
			{
				isMigrated = value;
				RaisePropertyChanged(() => ISMigrated);
			}
		}

		public int ProjectID
		{
			get
			{
				return projectID;
			}
			set
			{
				projectID = value;
				RaisePropertyChanged(() => ProjectID);
			}
		}

		public int AppVersion
		{
			get
			{
				return appVersion;
			}
			set
			{
				appVersion = value;
				RaisePropertyChanged(() => AppVersion);
			}
		}

		public DateTime CreatedTimeStamp
		{
			get
			{
				return createdTimeStamp;
			}
			set
			{
				createdTimeStamp = value;
				RaisePropertyChanged(() => CreatedTimeStamp);
			}
		}

		/// <summary>
		/// This property is backed by modifiedTimeStamp, whose name differs from the property name.
		/// </summary>
		public DateTime LastModifiedTimeStamp
		{
			get
			{
				return modifiedTimeStamp;
			}
			set
			{
				modifiedTimeStamp = value;
				RaisePropertyChanged(() => LastModifiedTimeStamp);
			}
		}

		public string PanelName
		{
			get
			{
				return this.panelName;
			}
			set
			{
				this.panelName = value;
				RaisePropertyChanged(() => PanelName);
			}
		}
	}
}
