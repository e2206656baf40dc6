using HydraCrossPlatform.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Windows.Input;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.ViewModels.UIModels;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Add devices to loop page view model.
    /// </summary>
    public class AddDevicesToLoopPageViewModel : ViewModelBase
    {
        #region Declaration
        /// <summary>
        /// The header title.
        /// </summary>
        string headerTitle = string.Empty;

        /// <summary>
        /// The first entry visible.
        /// </summary>
        bool firstEntryVisible = default(bool);
        #endregion

        #region Declaration
        /// <summary>
        /// The sensor count.
        /// </summary>
        string sensorCount = string.Empty;

        /// <summary>
        /// The module count.
        /// </summary>
        string moduleCount = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:HydraCrossPlatform.ViewModels.AddDevicesToLoopPageViewModel"/> class.
        /// </summary>
        public AddDevicesToLoopPageViewModel()
        {
        }
        #endregion

        #region Binding Properties
        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>The close command.</value>
        public ICommand CloseCommand
        {
            get
            {
                return new Command(CloseCommandAsync);
            }
        }

        /// <summary>
        /// Gets the done command.
        /// </summary>
        /// <value>The done command.</value>
        public ICommand DoneCommand
        {
            get
            {
                return new Command(DoneCommandAsync);
            }
        }

        /// <summary>
        /// Gets or sets the header title.
        /// </summary>
        /// <value>The header title.</value>
        public string HeaderTitle
        {
            get { return headerTitle; }
            set
            {
                headerTitle = value;
                RaisePropertyChanged(() => HeaderTitle);
            }
        }

        /// <summary>
        /// Gets or sets the first entry visible.
        /// </summary>
        /// <value>The first entry visible.</value>
        public bool FirstEntryVisible
        {
            get { return firstEntryVisible; }
            set
            {
                firstEntryVisible = value;
                RaisePropertyChanged(() => FirstEntryVisible);
            }
        }

        /// <summary>
        /// Gets or sets the sensor count.
        /// </summary>
        /// <value>The sensor count.</value>
        public string SensorCount
        {
            get { return sensorCount; }
            set
            {
                sensorCount = value;
                RaisePropertyChanged(() => SensorCount);
            }
        }
        /// <summary>
        /// Gets or sets the module count.
        /// </summary>
        /// <value>The module count.</value>
        public string ModuleCount
        {
            get { return moduleCount; }
            set
            {
                moduleCount = value;
                RaisePropertyChanged(() => ModuleCount);
            }
        }

        /// <summary>
        /// Gets the item selected command.
        /// </summary>
        /// <value>The item selected command.</value>
        public ICommand ItemSelectedCommand
        {
            get
            {
                return new Command<object>(OnSelectItem);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Raises the select item event.
        /// </summary>
        /// <param name="obj">Object.</param>
        void OnSelectItem(object obj)
        {

        }

        /// <summary>
        /// Closes the command async.
        /// </summary>
        async void CloseCommandAsync()
        {
            await NavigationService.NavigateBackAsync();

        }

        /// <summary>
        /// Dones the command async.
        /// </summary>
        /// <param name="obj">Object.</param>
        async void DoneCommandAsync(object obj)
        {
            var deviceInfo =   new Dictionary<string, int>(); 

            int sensors = 0;
            int modules = 0;

            // Text that is empty or not a number leaves the count at 0, so an empty field is sent
            // as zero devices.
            int.TryParse(SensorCount, out sensors);
            int.TryParse(ModuleCount, out modules);

            // The keys "Sensors" and "Modules" must match the ones the receiving page reads from
            // the dictionary; a mismatch there throws on lookup.
            deviceInfo.Add("Sensors", sensors);
            deviceInfo.Add("Modules", modules);

            // Sending before navigating back lets the waiting page update the chosen loop before
            // it becomes visible again.
            MessagingCenter.Send(deviceInfo, "DeviceInfo");
            
            await NavigationService.NavigateBackAsync();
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
        public override async System.Threading.Tasks.Task InitializeAsync(object navigationData, object navigationData2 = null, object navigationData3 = null)
        {
            // The navigation argument must be a loop; anything else makes this cast throw.
            HeaderTitle = "Add Devices to " + ((LoopDetailsViewModel)navigationData).LoopName;
            // A count of zero is shown as an empty field rather than "0"; the done command turns
            // an empty field back into 0.
            this.SensorCount = ((LoopDetailsViewModel)navigationData).SensorCount == 0 ? "" : ((LoopDetailsViewModel)navigationData).SensorCount.ToString(); ;
            this.ModuleCount = ((LoopDetailsViewModel)navigationData).ModuleCount == 0 ? "" : ((LoopDetailsViewModel)navigationData).ModuleCount.ToString(); ;
            this.FirstEntryVisible = true;

        }
    }
    #endregion
}
