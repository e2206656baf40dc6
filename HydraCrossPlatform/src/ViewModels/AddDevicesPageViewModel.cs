using HydraCrossPlatform.Services;
using System;
using System.Collections.Generic;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.ViewModels.UIModels;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Linq;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Add devices page view model.
    /// </summary>
    internal class AddDevicesPageViewModel : ViewModelBase
    {
        #region Declaration
        PanelSiteViewModel panelDetails = new PanelSiteViewModel();

        ObservableCollection<LoopDetailsViewModel> listOfLoops = new ObservableCollection<LoopDetailsViewModel>();

       

        public bool isDeleted;

        public bool isMigrated;

        public int appVersion;

        public DateTime createdTimeStamp = DateTime.Now;

        public DateTime modifiedTimeStamp = DateTime.Now;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:HydraCrossPlatform.ViewModels.AddDevicesPageViewModel"/> class.
        /// </summary>
        public AddDevicesPageViewModel()
        {
        }
        #endregion

        #region Binding Properties

        /// <summary>
        /// Gets or sets the panel details.
        /// </summary>
        /// <value>The panel details.</value>
        public PanelSiteViewModel PanelDetails
        {
            get { return panelDetails; }
            set
            {
                panelDetails = value;
                RaisePropertyChanged(() => PanelDetails);
            }
        }


        /// <summary>
        /// Gets or sets the list of loops.
        /// </summary>
        /// <value>The list of loops.</value>
        public ObservableCollection<LoopDetailsViewModel> ListOfLoops
        {
            get { return listOfLoops; }
            set
            {
                listOfLoops = value;
                RaisePropertyChanged(() => ListOfLoops);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:HydraCrossPlatform.ViewModels.AddDevicesPageViewModel"/> is deleted.
        /// </summary>
        /// <value><c>true</c> if is deleted; otherwise, <c>false</c>.</value>
        public bool ISDeleted
        {
            get { return isDeleted; }
            set
            {
                isDeleted = value;
                RaisePropertyChanged(() => ISDeleted);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:HydraCrossPlatform.ViewModels.AddDevicesPageViewModel"/> is migrated.
        /// </summary>
        /// <value><c>true</c> if is migrated; otherwise, <c>false</c>.</value>
        public bool ISMigrated
        {
            get { return isMigrated; }
            set
            {
                isMigrated = value;
                RaisePropertyChanged(() => ISMigrated);
            }
        }
        /// <summary>
        /// Gets or sets the app version.
        /// </summary>
        /// <value>The app version.</value>
        public int AppVersion
        {
            get { return appVersion; }
            set
            {
                appVersion = value;
                RaisePropertyChanged(() => AppVersion);
            }
        }
        /// <summary>
        /// Gets or sets the created time stamp.
        /// </summary>
        /// <value>The created time stamp.</value>
        public DateTime CreatedTimeStamp
        {
            get { return createdTimeStamp; }
            set
            {
                createdTimeStamp = value;
                RaisePropertyChanged(() => CreatedTimeStamp);
            }
        }

        /// <summary>
        /// Gets or sets the last modified time stamp.
        /// </summary>
        /// <value>The last modified time stamp.</value>
        public DateTime LastModifiedTimeStamp
        {
            get { return modifiedTimeStamp; }
            set
            {
                modifiedTimeStamp = value;
                RaisePropertyChanged(() => LastModifiedTimeStamp);
            }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Initializes the async.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="navigationData">Navigation data.</param>
        /// <param name="navigationData2">Navigation data2.</param>
        /// <param name="navigationData3">Navigation data3.</param>
        public override async Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // A null or non-panel argument makes PanelDetails null and the next lines throw; the
            // page needs a panel to start.
            PanelDetails = navigationData as PanelSiteViewModel;
            // Clearing empties the collection currently held before it is replaced by the panel's
            // own loop list; this matters only if that collection is shared with something else.
            ListOfLoops.Clear();
            ListOfLoops = PanelDetails.ListofLoops;
        }
        #endregion

        #region Public Command Methods
        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand BackCommand
        {
            get
            {
                return new Command(BackCommandAsync);
            }
        }

        /// <summary>
        /// Gets the continue to next page command.
        /// </summary>
        /// <value>The continue to next page command.</value>
        public ICommand ContinueToNextPageCommand
        {
            get
            {
                return new Command(ContinueToNextPageCommandAsync);
            }
        }

        /// <summary>
        /// Gets the add devices command.
        /// </summary>
        /// <value>The add devices command.</value>
        public ICommand AddDevicesCommand
        {
            get
            {
                return new Command<LoopDetailsViewModel>(AddDevicesCommandCommandAsync);
            }
        }

        /// <summary>
        /// Continues to next page command async.
        /// </summary>
        async void ContinueToNextPageCommandAsync()
        {
            // Busy is toggled through Task.Run, so the flag is set from a worker thread.
            await Task.Run(() => IsBusy = true);

            // Going on is blocked while every loop has zero sensors and modules combined, e.g. two
            // loops with 0+0 and 0+0 sum to 0. A single device on any loop is enough.
            if ((PanelDetails.ListofLoops.Select(loop => (loop.ModuleCount + loop.SensorCount)).ToList()).Sum() <= 0)
            {
                await DialogService.ShowAlertAsync("Add devices to the loop to proceed ahead.", "Add Devices", "OK");
                await Task.Run(() => IsBusy = false);
                return;
            }

            // The panel is broadcast under "DeviceInfo", the same message name used for the device
            // count dictionary, but with a different payload type.
            MessagingCenter.Send(panelDetails, "DeviceInfo");
            await NavigationService.NavigateToAsync(typeof(LabelDevicesViewModel), PanelDetails, null, null);
            await Task.Run(() => IsBusy = false);
        }

        /// <summary>
        /// Backs the command async.
        /// </summary>
        async void BackCommandAsync()
        {
            await NavigationService.NavigateBackAsync();
        }


        LoopDetailsViewModel lastSelectedLoop;
        /// <summary>
        /// Adds the devices command command async.
        /// </summary>
        async void AddDevicesCommandCommandAsync(LoopDetailsViewModel obj)
        {
            // The subscription is made per tap and removed after the first reply, so only one
            // reply updates one loop.
            MessagingCenter.Subscribe<Dictionary<string, int>>(this, "DeviceInfo", UpdateDeviceInfo);

            // The loop is remembered here because the reply carries only the counts, not which
            // loop they belong to.
            lastSelectedLoop = obj;
            await NavigationService.NavigateToAsync(typeof(AddDevicesToLoopPageViewModel), obj, null, null);
        }

        void UpdateDeviceInfo(Dictionary<string, int> deviceInfo)
        {
            lastSelectedLoop.DevicesDetailsVisible = true;
            // The device total is sensors plus modules, e.g. 12 sensors and 3 modules give 15.
            lastSelectedLoop.NumberOfDevices = deviceInfo["Sensors"] + deviceInfo["Modules"];
            lastSelectedLoop.SensorCount = deviceInfo["Sensors"];
            lastSelectedLoop.ModuleCount = deviceInfo["Modules"];

            MessagingCenter.Unsubscribe<Dictionary<string, int>>(this, "DeviceInfo");
        }
        #endregion

    }
}
