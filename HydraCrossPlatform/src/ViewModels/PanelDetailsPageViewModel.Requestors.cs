/*
 * Rebuilds the grouped device list on the panel details page, and defines three callback objects
 * that take results and progress from panel requests. CollpaseExpandCommand turns each group in
 * ListOfDevices into a new UI group. It fills expanded groups either from the database (the first
 * view in ViewsList) or from the zone's own devices, and links each device to its loop and zone.
 * It then stores the groups in PreFilterDeviceviewModels. The commissioning requestors bind to
 * whichever of three page view models they are given, and check callback ids against the page's
 * stored request id. DeviceEventRequestor turns an event dictionary into display rows and swaps
 * them into the page on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Acr.UserDialogs;
using BraneRen;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels.UIModels;
using HydraCrossPlatform.Views;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;

namespace HydraCrossPlatform.ViewModels
{
	public partial class PanelDetailsPageViewModel : ViewModelBase
	{
		#region Public Methods

		/// <summary>
		///  This method is used to collapse or expand the zone list in Devices Page
		/// </summary>
		/// <param name="item">Selected Item</param>
		public void CollpaseExpandCommand(object item)
		{

			// Initilize List of ViewDevices for UI
			List<MoreDevicesUIViewModel> _listOfViewDevices = new List<MoreDevicesUIViewModel>();

			// We are looping the List of Zones from the panels.

			foreach (var device in ListOfDevices) {
				// Every source group gets a new UI group that copies its reference object, titles
				// and expanded flag. Collapsed groups end up with no children and keep the default
				// sizes.
				MoreDevicesUIViewModel tempDevice = new MoreDevicesUIViewModel(device.Miscobj, device.Title, device.SubTitle, device.ShortName,
					device.Expanded);
				// The UI group's ZoneCount comes from how many children the source group held
				// before any refill below.
				tempDevice.ZoneCount = device.Count;
				tempDevice.IsGroupSelected = device.IsGroupSelected;
				// This placeholder is replaced only when a matching loop is found in the by-loop
				// view. If none matches, the devices added to it later are not attached to any
				// loop in PanelDetails.
				LoopDetailsViewModel detailsModel = new LoopDetailsViewModel ();
				#region If Selected Device Expanded
				if (device.Expanded) {

					// Expanded groups size their child area to content, with a fixed row height of
					// 75.
					tempDevice.ZoneHeight = new GridLength (1, GridUnitType.Auto);
					tempDevice.ViewCellHeight = 75;
					// Clearing the List of Devices for Zone
					tempDevice.Clear ();
					//Get All Zones (if view is byZone), loops (if view is "By Loop")  : 
					// This query is done to sort the list according to the "Address"
					IEnumerable<BaseDataModel> listOfCurrentDevices;
					// In the first view each group's Miscobj is a LoopDetailsViewModel. In the
					// other view it is a ZoneDetailsModel, and the casts in each branch depend on
					// that.
					if (SelectedView == ViewsList[0])
					{
						// Devices for the loop are read from the database by loop Id and sorted
						// with DeviceDetailsComaprer.
						listOfCurrentDevices = Utils.DatabaseUtility.GetListOfDevices(((LoopDetailsViewModel)device.Miscobj).Id).OrderBy(baseModel => (DeviceDetailModel)(object)baseModel, new DeviceDetailsComaprer());

						//Get Current Loop
						IEnumerable<LoopDetailsViewModel> currentLoop = PanelDetails.ListofLoops.Where(l => l.Id == ((LoopDetailsViewModel)device.Miscobj).Id);
						// The loop in PanelDetails has its device list emptied so that the refill
						// below replaces it rather than appending duplicates.
						if (currentLoop != null && currentLoop.Any())
						{
							currentLoop.First().ListofDevices.Clear();
							detailsModel = currentLoop.FirstOrDefault();
						}
					}
					else
					{
						// In the zone view the zone's own devices are used, sorted with
						// DeviceDetailsComaprerBasedOnLoop.
						var temp = new List<BaseDataModel>();
						//Getting all devices based on Loop
						foreach (var loopDevice in ((ZoneDetailsModel)device.Miscobj).ListOfDevices.OrderBy(zoneDevice => zoneDevice, new DeviceDetailsComaprerBasedOnLoop()))
						{
							// Each device is pointed at the first loop in PanelDetails with its
							// LoopID, and that loop gets a back reference to the panel. Devices
							// whose loop id matches nothing are still kept.
							var loop = PanelDetails.ListofLoops.Where(l => l.Id == loopDevice.LoopID);
							if (loop != null && loop.Count() > 0)
							{
								loopDevice.LoopDetails = (LoopDetailsModel)loop.FirstOrDefault();
								loopDevice.LoopDetails.panelDetails = (PanelDetailsModel)PanelDetails;
								loopDevice.LoopID = loopDevice.LoopDetails.Id;
							}
							temp.Add(loopDevice);
						}
						// Both branches leave listOfCurrentDevices in sorted order, so children
						// are added in that order.
						listOfCurrentDevices = temp.AsEnumerable();
					}

					// isPopulated always starts false, so the test reduces to a count mismatch.
					bool isPopulated = false;
					// The source group is refilled only when its size differs from the fresh
					// query. For example, 3 held against 5 found clears it and adds all 5, while 5
					// against 5 leaves it untouched.
					if (!isPopulated && device.Count != listOfCurrentDevices.Count())
					{
						device.Clear();
						isPopulated = true;
					}

					// Each item is cast to DeviceDetailModel, so every element of either query has
					// to be one.
					foreach (DeviceDetailModel deviceModel in listOfCurrentDevices)
					{
						var tempdeviceViewModel = new DeviceDetailsViewModel(deviceModel);
						// A device without zone details gets a ZoneDetailsModel holding only its
						// ZoneID, so ZoneDetails is never null below.
						tempdeviceViewModel.DeviceModel.ZoneDetails = deviceModel.ZoneDetails != null ? deviceModel.ZoneDetails : new ZoneDetailsModel { Id = deviceModel.ZoneID };
						tempdeviceViewModel.DeviceModel.ZoneID = tempdeviceViewModel.DeviceModel.ZoneDetails.Id;
						tempdeviceViewModel.MDeviceType = GetDeviceType(tempdeviceViewModel.DeviceModel.BaseType);
						// In the by-loop view the device takes its loop from the group itself and
						// joins that loop's device list in PanelDetails, through detailsModel.
						if (SelectedView == ViewsList[0])
						{
							tempdeviceViewModel.DeviceModel.LoopID = ((LoopDetailsViewModel)device.Miscobj).Id;
							tempdeviceViewModel.DeviceModel.LoopDetails = (LoopDetailsModel)(LoopDetailsViewModel)device.Miscobj;
							tempdeviceViewModel.DeviceModel.LoopDetails.Id = tempdeviceViewModel.DeviceModel.LoopID;
							// The formatted zone label is recomputed against the current panel's
							// Id.
							DatabaseUtility.UpdateSelectedDeviceFormattedZoneLabel(tempdeviceViewModel, PanelDetails.Id);
							detailsModel.ListofDevices.Add(tempdeviceViewModel);
							detailsModel.panelDetails = (PanelDetailsModel) PanelDetails;
						}

						else 
						{
							// In the zone view the loop is found by searching every loop's device
							// list in PanelDetails for a view model with the same device Id, and
							// the first hit wins. Only devices already listed under a loop, as the
							// by-loop view fills them, get a loop name.
							var loop = PanelDetails.ListofLoops.Where(tempLoop => tempLoop != null && tempLoop.ListofDevices != null).SelectMany(tempLoop => tempLoop.ListofDevices, (tempLoop, listedDevice) => new { tempLoop = tempLoop, listedDevice = listedDevice }).Where((a) => a.listedDevice.DeviceModel.Id == deviceModel.Id).Select(a => a.tempLoop);
							if (loop != null && loop.Any())
							{
								deviceModel.LoopID = loop.First().Id;
								tempdeviceViewModel.DeviceModel.LoopID = deviceModel.LoopID;
								deviceModel.LoopDetails = (LoopDetailsModel)loop.First();
								// In this view the row's zone description is replaced by the
								// loop's name.
								tempdeviceViewModel.FormattedZoneDescription = deviceModel.LoopDetails.LoopName;
							}

						}
						// The source group receives the new view models only when it was cleared
						// above.
						if (isPopulated)
						{
							device.Add(tempdeviceViewModel);
						}
						tempDevice.Add(tempdeviceViewModel);
					}

					// With several groups expanded, the title of the last one processed ends up in
					// currentLoopName.
					currentLoopName = device.Title;
					IsAddButtonEnabled = true;
				}

        #endregion

        _listOfViewDevices.Add(tempDevice);
    }

    // The Add button is switched off when GetListOfDevices over the rebuilt groups yields nothing,
    // even though an expanded group switched it on.
    if(GetListOfDevices(_listOfViewDevices).Count() == 0)
    {
        IsAddButtonEnabled = false;
    }
    // The same list instance is kept after it is first created. Its contents are cleared and
    // replaced, never swapped for a new list.
    if (PreFilterDeviceviewModels == null)
    {
        PreFilterDeviceviewModels = new List<MoreDevicesUIViewModel>();
    }
    PreFilterDeviceviewModels.Clear();
    foreach (var device in _listOfViewDevices)
    {
        PreFilterDeviceviewModels.Add(device);
    }
    // IsBusy is cleared through the main thread, so it is queued after the rebuild above has
    // finished.
    Device.BeginInvokeOnMainThread(() => 
    {
        IsBusy = false;
    });
}
		#endregion
	}

	#region Classes

	/// <summary>
	/// Commission profile requestor.
	/// </summary>
	class CommissionProfileRequestor<T> : IRequestor<CommissioningProfile>, IProgress<Object>
	{
		/// <summary>
		/// At most one of these three references is set by the constructor, and each callback
		/// branches on which one is non-null.
		/// </summary>
		private PanelDetailsPageViewModel panelDetailsPageViewModel;
		private ListOfPanelsPageViewModel listOfPanelsPageViewModel;
		private HomeProjectPanelViewModel homeProjectPanelViewModel;

		/// <summary>
		/// Only one of the three page fields is ever set. A view model of any other type leaves all
		/// null, and every callback then does nothing.
		/// </summary>
		public CommissionProfileRequestor(Object PageViewModel)
		{
			if (PageViewModel is PanelDetailsPageViewModel)
			{
				panelDetailsPageViewModel = (PanelDetailsPageViewModel)PageViewModel;
			}
			else if (PageViewModel is ListOfPanelsPageViewModel)
			{
				listOfPanelsPageViewModel = (ListOfPanelsPageViewModel)PageViewModel;
			}
			else if (PageViewModel is HomeProjectPanelViewModel)
			{
				homeProjectPanelViewModel = (HomeProjectPanelViewModel)PageViewModel;
			}
		}

		/// <summary>
		/// A callback counts only when requestId equals the page's stored send id. That id is then
		/// reset to 0, so a later callback with the same id no longer matches.
		/// </summary>
		public void onSuccess(int requestId, CommissioningProfile response)
		{
			if (panelDetailsPageViewModel != null)
			{

				if (panelDetailsPageViewModel.mSendCommissionRequest == requestId)
				{
					panelDetailsPageViewModel.mSendCommissionRequest = 0;
					panelDetailsPageViewModel.IsBusy = false;
					// A null profile is reported as a communication failure, not as success.
					if (response == null)
					{
						panelDetailsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
					}
					else
					{
						panelDetailsPageViewModel.PopulateMessageToUI("Successfully sent Commissioning Profile!!!", "Success");
					}
				}
			}
			else if (listOfPanelsPageViewModel != null)
			{
				if (listOfPanelsPageViewModel.mSendCommissionRequest == requestId)
				{
					listOfPanelsPageViewModel.mSendCommissionRequest = 0;
					listOfPanelsPageViewModel.IsBusy = false;
					// On the list of panels page the Send control is also hidden once the matching
					// result arrives.
					listOfPanelsPageViewModel.SendVisible = false;

					if (response == null)
					{
						listOfPanelsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
					}
					else
					{
						listOfPanelsPageViewModel.PopulateMessageToUI("Successfully sent Commissioning Profile!!!", "Success");
					}
				}
			}
			else if (homeProjectPanelViewModel != null)
			{
				if (homeProjectPanelViewModel.mSendCommissionRequest == requestId)
				{
					// The home page branch hides Send and shows the message, but does not touch
					// IsBusy.
					homeProjectPanelViewModel.mSendCommissionRequest = 0;
					homeProjectPanelViewModel.SendVisible = false;
					homeProjectPanelViewModel.PopulateMessageToUI(response == null ? "Failed to communicate with panel. Please turn off bluetooth, turn it on and try again." : "Successfully sent Commissioning Profile!!!", response == null ? "Error" : "Success");
				}
			}

		}

		/// <summary>
		/// Failures are not checked against the stored request id, and the stored id is not reset
		/// here.
		/// </summary>
		public void onFailure(int requestId, Error error)
		{
			if (panelDetailsPageViewModel != null)
			{
				panelDetailsPageViewModel.IsBusy = false;
				panelDetailsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
			}
			else if (listOfPanelsPageViewModel != null)
			{
				listOfPanelsPageViewModel.IsBusy = false;
				listOfPanelsPageViewModel.SendVisible = false;
				listOfPanelsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
			}
			else if (homeProjectPanelViewModel != null)
			{
				homeProjectPanelViewModel.SendVisible = false;
				homeProjectPanelViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Error");
			}
		}

		public void Report(object report)
		{
			//  Whenever progress is reported this function is called.
			if (panelDetailsPageViewModel != null)
			{

				string progress = report as string;
				// Only progress text without "Receiv" is shown here.
				// ReceiveCommissioningProfileRequestor shows only text that contains it, which
				// keeps send and receive progress apart.
				if (report != null && !progress.Contains("Receiv"))
				{
					// The panel details page shows progress in ReceivingEventsString, while the
					// other two pages use ReceivingActivityLabel.
					panelDetailsPageViewModel.ReceivingEventsString = progress;
				}
			}
			else if (listOfPanelsPageViewModel != null)
			{
				string progress = report as string;
				if (report != null && !progress.Contains("Receiv"))
				{
					listOfPanelsPageViewModel.ReceivingActivityLabel = progress;
				}

			}
			else if (homeProjectPanelViewModel != null)
			{
				string progress = report as string;
				if (report != null && !progress.Contains("Receiv"))
				{
					homeProjectPanelViewModel.ReceivingActivityLabel = progress;
				}
			}
		}

	}

	/// <summary>
	/// Receive commissioning profile requestor.
	/// </summary>
	class ReceiveCommissioningProfileRequestor<T> : IRequestor<bool>, IProgress<Object>
	{
		/// <summary>
		/// As in CommissionProfileRequestor, at most one of these is set, and it selects the branch
		/// in every callback.
		/// </summary>
		private PanelDetailsPageViewModel panelDetailsPageViewModel;
		private ListOfPanelsPageViewModel listOfPanelsPageViewModel;
		private HomeProjectPanelViewModel homeProjectPanelViewModel;

		public ReceiveCommissioningProfileRequestor(Object PageViewModel)
		{

			if (PageViewModel is PanelDetailsPageViewModel)
			{
				panelDetailsPageViewModel = (PanelDetailsPageViewModel)PageViewModel;
			}
			else if (PageViewModel is ListOfPanelsPageViewModel)
			{
				listOfPanelsPageViewModel = (ListOfPanelsPageViewModel)PageViewModel;
			}
			else if (PageViewModel is HomeProjectPanelViewModel)
			{
				homeProjectPanelViewModel = (HomeProjectPanelViewModel)PageViewModel;
			}

		}

		/// <summary>
		/// Failures are shown as warnings, and the read request id is not compared.
		/// </summary>
		public void onFailure(int requestId, Error error)
		{

			if (panelDetailsPageViewModel != null)
			{
				panelDetailsPageViewModel.IsBusy = false;
				panelDetailsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Warning");
			}
			else if (listOfPanelsPageViewModel != null)
			{
				listOfPanelsPageViewModel.IsBusy = false;
				listOfPanelsPageViewModel.ReadVisible = false;
				listOfPanelsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Warning");
			}
			else if (homeProjectPanelViewModel != null)
			{
				homeProjectPanelViewModel.ReadVisible = false;
				homeProjectPanelViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Warning");
			}

		}

		public void onSuccess(int requestId, bool response)
		{

			if (panelDetailsPageViewModel != null)
			{
				// A true response for the matching request refreshes whichever tab is visible,
				// checked in the order devices, zones, logic, events. If none is visible, nothing
				// reloads.
				if (requestId == panelDetailsPageViewModel.mReceiveCommissionRequest)
				{
					if (response)
					{
						panelDetailsPageViewModel.IsBusy = false;
						panelDetailsPageViewModel.PopulateMessageToUI("Reading Configuration from panel was successful", "Success");
						if (panelDetailsPageViewModel.IsDevicePageVisible)
						{
							panelDetailsPageViewModel.ReloadDataAfterReceive();
						}
						else if (panelDetailsPageViewModel.IsZonesPageVisible)
						{
							panelDetailsPageViewModel.ZonesTabCommandAsync();
						}
						else if (panelDetailsPageViewModel.IsLogicPageVisible)
						{
							panelDetailsPageViewModel.LogicsTabCommandAsync();
						}
						else if (panelDetailsPageViewModel.IsEventsPageVisible)
						{
							panelDetailsPageViewModel.EventsTabCommandAsync();
						}
					}
					else
					{
						panelDetailsPageViewModel.IsBusy = false;
						panelDetailsPageViewModel.PopulateMessageToUI("Something went wrong please try again to receive commissioning profile", "Warning");
					}
				}
				else
				{
					panelDetailsPageViewModel.IsBusy = false;
					panelDetailsPageViewModel.PopulateMessageToUI("Something went wrong please try again to receive commissioning profile", "Warning");
				}
			}
			else if (listOfPanelsPageViewModel != null)
			{
				if (requestId == listOfPanelsPageViewModel.mReceiveCommissionRequest)
				{
					// The list of panels page clears IsBusy and hides Read before it looks at the
					// result. The failure branch sets them again to the same values.
					listOfPanelsPageViewModel.IsBusy = false;
					listOfPanelsPageViewModel.ReadVisible = false;
					if (response)
					{
						listOfPanelsPageViewModel.PopulateMessageToUI("Reading Configuration from panel was successful", "Success");
						// The list of panels page's follow-up work after a read runs through
						// ReceiveConfigCallback, only on success.
						listOfPanelsPageViewModel.ReceiveConfigCallback();
					}
					else
					{
						listOfPanelsPageViewModel.IsBusy = false;
						listOfPanelsPageViewModel.ReadVisible = false;
						listOfPanelsPageViewModel.PopulateMessageToUI("Something went wrong. Please try again", "Failure");
					}
				}
				else
				{
					listOfPanelsPageViewModel.IsBusy = false;
					listOfPanelsPageViewModel.ReadVisible = false;
					listOfPanelsPageViewModel.PopulateMessageToUI("Something went wrong. Please try again", "Failure");
				}

			}
			else if (homeProjectPanelViewModel != null && requestId == homeProjectPanelViewModel.mReceiveCommissionRequest)
			{
				// The home reads into its selected panel as the list of panels reads into its own.
				homeProjectPanelViewModel.ReadVisible = false;
				homeProjectPanelViewModel.PopulateMessageToUI(response ? "Reading Configuration from panel was successful" : "Something went wrong. Please try again", response ? "Success" : "Failure");
				if (response)
				{
					homeProjectPanelViewModel.ReceiveConfigCallback();
				}
			}
		}

		public void Report(object report)
		{
			//  Whenever progress is reported this function is called.
			if (panelDetailsPageViewModel != null)
			{
				string progress = report as string;
				// Only progress text containing "Receiv" is shown, the reverse of the filter used
				// for sending.
				if (report != null && progress.Contains("Receiv"))
				{
					panelDetailsPageViewModel.ReceivingEventsString = progress;
				}
			}
			else if (listOfPanelsPageViewModel != null)
			{
				string progress = report as string;
				if (report != null && progress.Contains("Receiv"))
				{
					listOfPanelsPageViewModel.ReceivingActivityLabel = progress;
				}
			}
			else if (homeProjectPanelViewModel != null)
			{
				string progress = report as string;
				if (report != null && progress.Contains("Receiv"))
				{
					homeProjectPanelViewModel.ReceivingActivityLabel = progress;
				}
			}
		}

	}

	/// <summary>
	/// Device Event Requestor
	/// </summary>
	class DeviceEventRequestor<T> : IRequestor<T>, IProgress<Object>
	{
		/// <summary>
		/// This requestor serves only the panel details page, so every callback writes to it.
		/// </summary>
		private PanelDetailsPageViewModel panelDetailsPageViewModel;
		/// <summary>
		/// Dictionary to store Event data
		/// </summary>
		Dictionary<Int32, EventDetails> eventDetails = new Dictionary<int, EventDetails>();


		/// <summary>
		/// Initializes a new instance of the <see cref="HydraCrossPlatform.ViewModels.DeviceEventRequestor`1" /> class.
		/// </summary>
		/// <param name="panelDetailsPageViewModel">Panel details page view model.</param>
		public DeviceEventRequestor(PanelDetailsPageViewModel panelDetailsPageViewModel)
		{
			this.panelDetailsPageViewModel = panelDetailsPageViewModel;
		}

		/// <summary>
		/// Any failure clears IsBusy and shows the warning, whatever the request id.
		/// </summary>
		public void onFailure(int requestId, Error error)
		{
			panelDetailsPageViewModel.IsBusy = false;
			panelDetailsPageViewModel.PopulateMessageToUI("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.", "Warning");
		}

		public void onSuccess(int requestId, T response)
		{
			try
			{

				// The generic response is expected to be a Dictionary<int, EventDetails>. Anything
				// else yields null, and the Count below then throws into the catch, which logs
				// it, clears IsBusy and shows a warning.
				eventDetails = ((object)response as Dictionary<Int32, EventDetails>);

				// Rows are built into this plain list off the UI thread, and are handed to the
				// page only inside the main thread block.
				List<EventDetailsViewModel> detailsModel = new List<EventDetailsViewModel>();

				if (eventDetails.Values.Count > 0)
				{

					// The existing collection is emptied here, on the callback's thread, before it
					// is replaced by a new one further down.
					panelDetailsPageViewModel.ListOfEventLogs.Clear();


					foreach (EventDetails eventDetailsObject in eventDetails.Values)
					{
						EventDetailsViewModel events = new EventDetailsViewModel();
						events.EventName = eventDetailsObject.EventString;

						// Only fire alarm events get the fire icon. Every other category shows the
						// fault icon.
						if (eventDetailsObject.EventCategroy == EventCategory.ev_cat_FIRE_ALARM)
						{
							events.EventImage = "Fire.png";
						}
						else
						{
							events.EventImage = "Fault.png";
						}
						var monthname = String.Empty;
						// GetAbbreviatedMonthName rejects months outside its range. The exception
						// is logged and the month is left blank rather than dropping the event.
						try
						{
							monthname = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(eventDetailsObject.Month);
						}
						catch(Exception ex)
						{
							DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel","onSuccess exception: " + ex.StackTrace);
						}
						// Parts are not zero padded. For example, Hours 9, Minutes 5 and Second 7
						// produce "9:5:7".
						events.EventTime = eventDetailsObject.Hours + ":" + eventDetailsObject.Minutes + ":" + eventDetailsObject.Second;
						events.EventDate = eventDetailsObject.Day + " " + monthname + " " + eventDetailsObject.Year;
						// The origin label is set only when at least one of the four fields is
						// non-zero. For example, Node 1, LoopNo 2, Address 34 and ZoneNo 5 give
						// "P1-L2-D34-Zone 5".
						if (eventDetailsObject.Node != 0 || eventDetailsObject.LoopNo != 0 || eventDetailsObject.Address != 0 || eventDetailsObject.ZoneNo != 0)
						{
							events.EventFromDeviceZone = "P" + eventDetailsObject.Node + "-L" + eventDetailsObject.LoopNo + "-D" + eventDetailsObject.Address + "-Zone " + eventDetailsObject.ZoneNo;
						}
						events.EventCategory = eventDetailsObject.EventCategroy;
						detailsModel.Add(events);

					}

					Device.BeginInvokeOnMainThread(() => 
					{
						// A new ObservableCollection replaces the old one, so bindings see a new
						// instance rather than per-item changes.
						panelDetailsPageViewModel.ListOfEventLogs = new ObservableCollection<EventDetailsViewModel>(detailsModel);
						// The count text is taken from the new collection, so it equals the number
						// of rows built.
						panelDetailsPageViewModel.NumberofEventsText = panelDetailsPageViewModel.ListOfEventLogs.Count + " Events";
						panelDetailsPageViewModel.IsBusy = false;
						panelDetailsPageViewModel.NoEventsAvailable = false;
						panelDetailsPageViewModel.EventsAvailable = true;
						// AllEvents and the panel's ListOfEventLogs are set to the same collection
						// instance as ListOfEventLogs.
						panelDetailsPageViewModel.AllEvents = panelDetailsPageViewModel.ListOfEventLogs;
						panelDetailsPageViewModel.PanelDetails.ListOfEventLogs = panelDetailsPageViewModel.ListOfEventLogs;
					});


				}
				else
				{
					// An empty event dictionary shows a warning and clears IsBusy.
					Device.BeginInvokeOnMainThread(() => 
					{
						panelDetailsPageViewModel.PopulateMessageToUI("Something went wrong !!! please try again.", "Warning");
					});
				}
			}
			catch (Exception ex)
			{
				// Any exception from building the rows is logged with its stack trace before the
				// warning is queued to the main thread.
				DependencyService.Get<ILogger>().Error("PanelDetailsPageViewModel","onSuccess exception: " + ex.StackTrace);
				Device.BeginInvokeOnMainThread(() => 
				{
					panelDetailsPageViewModel.PopulateMessageToUI("Something went wrong !!! please try again.", "Warning");
				});
			}
		}

		/// <summary>
		/// Unlike the commissioning requestors, this one is bound to one page, so progress goes
		/// straight to ReceivingEventsString when it contains "Receiv".
		/// </summary>
		public void Report(object report)
		{
			//  Whenever progress is reported this function is called.
			string progress = report as string;
			if (report != null && progress.Contains("Receiv"))
			{
				panelDetailsPageViewModel.ReceivingEventsString = progress;
			}
		}
	}
	#endregion
}
