using System.Threading.Tasks;
using HydraCrossPlatform.ViewModel;
using HydraCrossPlatform.ViewModel.PlutoViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlutoPanelDetailsPage : CustomContentPage
	{
		public PlutoPanelDetailsPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Guards against double subscription: without it, each OnAppearing would add another
		/// battery handler and call the view model's Subscribe again.
		/// </summary>
		private bool subscribed { get; set; }

		/// <summary>
		/// Call when this page is activated
		/// </summary>
		public void Subscribe()
		{
			if (!subscribed)
			{
				BaseViewModel.SharedBaseViewModel.NotifyBatteryLevelChange += SharedBaseViewModel_NotifyBatteryLevel;

				if (vm is PlutoPanelDetailsViewModel menuViewModel)
				{
					menuViewModel.Subscribe();
				}
				subscribed = true;
			}
		}
		/// <summary>
		/// Unsubscribe this page events
		/// </summary>
		public void Unsubscribe()
		{
			if (subscribed)
			{
				BaseViewModel.SharedBaseViewModel.NotifyBatteryLevelChange -= SharedBaseViewModel_NotifyBatteryLevel;

				if (vm is PlutoPanelDetailsViewModel menuViewModel)
				{
					menuViewModel.Unsubscribe();
				}
				subscribed = false;
			}
		}

		private void SharedBaseViewModel_NotifyBatteryLevel(int batteryLevel, string batteryLevelText, string batteryPercentage)
		{
			TiltOrTamper.SharedTiltOrTamper.HandleLowBattery(batteryLevel,this);
		}

		public override async Task GoBack()
		{
			// -- may or may not do anything
			await TiltOrTamper.SharedTiltOrTamper.HandleRestore(this);
			// -- go back
			await base.GoBack();
		}

		public override void Disconnected()
		{
			devListView.ItemsSource = null;
		}

		bool initDataFillOnce = false;
		protected override void OnAppearing()
		{
			Subscribe();

			if (!IsBusy)
			{
				RefreshView();
			}

			// Fault data is fetched only on the first appearance; later appearances rely on
			// RefreshView. The flag is set inside the background task, so a second appearance
			// before the task runs can start another fetch.
			if (initDataFillOnce == false)
			{
				var viewModel = BindingContext as PlutoPanelDetailsViewModel;

				if (!viewModel.IsPanelFaultOverride && ViewUtils.IsHydraDevice(viewModel.BuildingStructure.Model))
				{
					BusyCursor(true, null);

					// -- get the fault data quickly rather than letting the timer do it
					_ = Task.Run(() =>
					{
						// The fault task is discarded, so exceptions from PollPanelFaults are not
						// observed here.
						_ = viewModel.PollPanelFaults();
						initDataFillOnce = true;
					}).ConfigureAwait(false);
				}
				else
				{
                    //-- The device is created through Config.exe. Hence the fault info cannot be fetched at this point.
                    //-- It is called before starting fault data acquisition for NFXLite,Pegasus1 and Preside models. TFS#20472

                    initDataFillOnce = true;

                    // No fault fetch is started on this path, so the busy state is cleared here
                    // and the fault list is bound at once.
                    viewModel.IsBusy = false;
					EmptyListPanel(false);
					SetFaultListSource();
				}
			}

			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			Unsubscribe();

			// The list source is cleared on leaving, as on disconnect.
			devListView.ItemsSource = null;

			base.OnDisappearing();
		}

		public async void RefreshView()
		{
			if (!IsBusy)
			{
				// Shows the busy cursor only when no other busy operation holds it, so nested
				// calls do not stack cursors.
				if (BusyCount == 0)
				{
					BusyCursor(true, lblPanelStatus);
				}
				var viewModel = BindingContext as PlutoPanelDetailsViewModel;
				viewModel?.OnBusyChanged();

				await Task.Delay(200);
				DeviceDisplay.KeepScreenOn = true;

				// The panel reset is sent only while the reset button is visible.
				if (EmptyResetButton.IsVisible)
				{
					await CallPanelResetCommand();
				}
			}
		}
	}
}
