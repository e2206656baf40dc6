/*
 * Backs the screen shown once a panel has been found. It shows the panel's name, address and
 * serial number alongside a list of job sites, and lets the user pick one job site to continue
 * with. InitializeAsync must run first, because it supplies the job-site list, the connected
 * device and the license data. A job is selected either by tapping a list item or by an
 * "IsSelectedJob" message, and either way Continue becomes enabled. Close sends a disconnect
 * command through the device communicator. Its outcome comes back through the nested requestor,
 * which shows a toast on the main thread.
 */
using HydraCrossPlatform.ViewModels.UIModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Communicator;
using Xamarin.Forms;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Request;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.Response;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;
using BraneRen.Communicator.ResponseParsers;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using Honeywell.EVVOTRO.Tools.WelnoTec.Model;
using Honeywell.EVVOTRO.Tools.WelnoTec.Access.PanelAccess;
using Honeywell.EVVOTRO.Tools.DataAccess;
using ICommand = System.Windows.Input.ICommand;

namespace HydraCrossPlatform.ViewModels
{
	class NewConnectionPanelFoundViewModel : ViewModelBase
	{
		#region PRIVATE PROPERTIES
		private string panelName = string.Empty;
		private string macAddress = string.Empty;
		#endregion

		#region PUBLIC PROPERTIES

		public IConnectedDevice ConnectedPanel { get; set; }

		public JobSiteViewModel SelectedJob { get; set; }

		/// <summary>
		/// Reading JobSites never yields null, because a null assigned through the setter is
		/// replaced by a fresh empty collection on the next read.
		/// </summary>
		public ObservableCollection<JobSiteViewModel> jobSites;
		public ObservableCollection<JobSiteViewModel> JobSites
		{
			get
			{
				if (jobSites == null)
				{
					jobSites = new ObservableCollection<JobSiteViewModel>();
				}
				return jobSites;
			}
			set
			{
				jobSites = value;
				RaisePropertyChanged(() => JobSites);
			}
		}

		public string PanelName
		{
			get
			{
				return panelName;
			}

			set
			{
				panelName = value;
				RaisePropertyChanged(() => PanelName);
			}
		}

		private int serialNumber;
		public int SerialNumber
		{
			get
			{
				return serialNumber;
			}
			set
			{
				serialNumber = value;
				RaisePropertyChanged(() => SerialNumber);
			}
		}

		public string MacAddress
		{
			get
			{
				return macAddress;
			}
			set
			{
				macAddress = value;
				RaisePropertyChanged(() => MacAddress);
			}
		}

		private bool isContinueEnabled;
		public bool IsContinueEnabled
		{
			get
			{
				return isContinueEnabled;
			}
			set
			{
				isContinueEnabled = value;
				RaisePropertyChanged(() => IsContinueEnabled);
			}
		}

		public ICommand CloseCommand
		{
			get
			{
				// Each read builds a new Command with no CanExecute predicate, so the command
				// never disables itself. IsContinueEnabled is the only gating state this class
				// keeps.
				return new Command(CloseCommandAsync);
			}
		}

		public ICommand CreateJobSiteCommand
		{
			get
			{
				return new Command(CreateJobSiteAsync);
			}
		}

		public ICommand ContinueCommand
		{
			get
			{
				return new Command(ContinueCommandAsync);
			}
		}
		public ICommand ItemSelectedCommand
		{
			get
			{
				return new Command<JobSiteViewModel>(OnSelectItem);
			}
		}

		/// <summary>
		/// Function to handle item selection
		/// </summary>
		private void OnSelectItem(JobSiteViewModel obj)
		{
			// All other items are deselected first, then the tapped item is toggled, and Continue
			// follows its new state. Tapping the same item twice gives true and then false, which
			// disables Continue. A null argument deselects everything but leaves SelectedJob and
			// IsContinueEnabled unchanged.
			try
			{
				foreach (var item in JobSites)
				{
					if (item != obj)
					{
						item.IsJobSelected = false;
					}
				}

				if (obj != null)
				{
					SelectedJob = obj;
					SelectedJob.IsJobSelected = !SelectedJob.IsJobSelected;
					if (SelectedJob.IsJobSelected)
					{
						IsContinueEnabled = true;
					}
					else
					{
						IsContinueEnabled = false;
					}
				}
			}
			catch (Exception ex)
			{
				DependencyService.Get<ILogger>().
					 Error(nameof(NewConnectionPanelFoundViewModel), "OnSelectItem exception: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Function to handle continue command 
		/// </summary>
		async void ContinueCommandAsync()
		{
			// Passes this instance as navigation data, so the next view model can read SelectedJob
			// and the panel fields.
			await NavigationService.NavigateToAsync(typeof(NewConnectionPanelFound2ViewModel), this);
		}

		/// <summary>
		/// Holds the request id returned by the communicator. The requestor compares each
		/// callback's id against it and ignores any that differ.
		/// </summary>
		int mDisconnectFromDeviceRequest;

		public async void CloseCommandAsync()
		{
			try
			{
				var commandName = NativeCommandConstants.DISCONNECT_FROM_DEVICE;
				var disSettings = new Dictionary<string, object>();
				disSettings.Add(PayloadBuilder.DEVICE, ConnectedPanel);

				IPayloadBuilder payload = new PayloadBuilder(ConnectedPanel);
				IRequestor<IConnectedDevice> requestor = new ConnectToDeviceRequestor<IConnectedDevice>(this);

				// initialize response parsers
				IResponseParser<IConnectedDevice> responseParser = new ConnectToDeviceResponseParser();

				CommunicationCommand<IConnectedDevice> command = new CommunicationCommand<IConnectedDevice>(commandName, payload, responseParser, requestor);

				// The request is only queued here. Navigation back happens at once, without
				// waiting, and the result arrives later through ConnectToDeviceRequestor.
				mDisconnectFromDeviceRequest = Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.command(command, null);

				await NavigationService.NavigateBackAsync();
			}
			catch(Exception ex)
			{
				DependencyService.Get<ILogger>().
					 Error(nameof(NewConnectionPanelFoundViewModel), "CloseCommandAsync exception: " + ex.StackTrace);
			}
		}

		private async void CreateJobSiteAsync()
		{
			// MAXPANELCREATED is refreshed in OnPageAppeared. A count of 9 allows creation, while
			// a count of 10 shows the alert.
			if (MAXPANELCREATED < MAXPROJECT)
			{
				await NavigationService.NavigateToAsync(typeof(CreateJobSiteViewModel), JobSites, null, false);
			}
			else
			{
				await DialogService.ShowAlertAsync("You have reached the maximum limit of creating 10 panels.", "Warning", "OK");
			}
		}

		private void LicenseSettingForSerialNumber(LicenseSetting obj)
		{
			SerialNumber = obj.SerialNumber;
		}

		private void CreatedJobsSites(JobSiteViewModel obj)
		{
			JobSites.Insert(0,obj);
		}

		#endregion

		#region Device clean up request

		/// <summary>
		/// Receives the communicator's callbacks for the disconnect request and forwards the
		/// matching ones to the owning view model.
		/// </summary>
		private class ConnectToDeviceRequestor<T> : IRequestor<IConnectedDevice>, IProgress<object>
		{
			private NewConnectionPanelFoundViewModel newConnectionViewModel;

			
			public ConnectToDeviceRequestor(NewConnectionPanelFoundViewModel newConnectionViewModel)
			{

				this.newConnectionViewModel = newConnectionViewModel;
			}

			public void onFailure(int requestId, Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
			{
				if (requestId == newConnectionViewModel.mDisconnectFromDeviceRequest)
				{
					newConnectionViewModel.onDeviceConnectionFailed(error);
				}
			}

			public void onSuccess(int requestId, IConnectedDevice response)
			{
				// A success callback with a matching id but a null response produces no toast.
				if (requestId == newConnectionViewModel.mDisconnectFromDeviceRequest)
				{
					if (response != null)
					{
						newConnectionViewModel.onDeviceDisconnected(response);
					}
				}
			}

			public void Report(object value)
			{

			}
		}


		private void onDeviceConnectionFailed(Honeywell.EVVOTRO.Tools.ExceptionHandling.Error error)
		{
			// Moves onto the main thread before changing IsBusy and showing the toast, because
			// that UI work has to run there.
			Device.BeginInvokeOnMainThread(() =>
			{
				IsBusy = false;
				DependencyService.Get<HydraCrossPlatform.DependencyServices.INativeSnackBarPopup>().
					ShowToast("Failed to communicate with panel. Please turn off bluetooth, turn it on and try again.");
			});
		}

		private void onDeviceDisconnected(IConnectedDevice response)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				IsBusy = false;
				DependencyService.Get<HydraCrossPlatform.DependencyServices.INativeSnackBarPopup>().
					ShowToast("Panel disconnected...");
			});
		}

		#endregion

		#region PUBLIC METHODS

		public NewConnectionPanelFoundViewModel()
		{
			// Registers for "IsSelectedJob" messages sent by JobSiteViewModel instances, so
			// another screen can preselect a job site.
			MessagingCenter.Subscribe<JobSiteViewModel>(this, "IsSelectedJob", SelectedJobSite);
		}

		private void SelectedJobSite(JobSiteViewModel obj)
		{
			// Matches by Id rather than by reference, so a different instance with the same Id
			// still selects the list's own item. If several items share the Id, the last one
			// becomes SelectedJob. Unlike OnSelectItem, this method never disables Continue.
			foreach (var item in JobSites)
			{
				if (item.Id == obj.Id)
				{
					item.IsJobSelected = true;
					SelectedJob = item;
					IsContinueEnabled = true;
				}
				else
				{
					item.IsJobSelected = false;
				}
			}
		}

		public const int MAXPROJECT = 10;
		public int MAXPANELCREATED;
		/// <summary>
		/// Expects a job-site collection, an IConnectedDevice and a LicenseSetting, in that order.
		/// A null or wrongly typed second or third argument throws NullReferenceException when its
		/// members are read. Continue always starts disabled.
		/// </summary>
		public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
		{
			JobSites.Clear();
			JobSites = navigationData as ObservableCollection<JobSiteViewModel>;
			ConnectedPanel = navigationData2 as IConnectedDevice;
			PanelName = ConnectedPanel.Name;
			MacAddress = ConnectedPanel.Address;
			SerialNumber = (navigationData3 as LicenseSetting).SerialNumber;
			IsContinueEnabled = false;
		}

		public override async Task OnPageAppeared()
		{
			// Runs on every appearance, so the count includes panels created on other screens. The
			// result is unboxed to int, which throws if the returned object is not an int.
			MAXPANELCREATED = (int)(object)DataPersistence.HydraPersistenceInstance.PerformOperation<PanelAccess>(typeof(PanelAccess),
				"getCount", new object[0]);
		}
		#endregion
	}
}
