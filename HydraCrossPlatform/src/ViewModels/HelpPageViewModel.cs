/*
 * Backs a help screen that shows the app version and navigates back on request. Taps routed
 * through EnableLoggerCommand are counted toward a threshold of ten. When it is reached, the
 * logger setting is flipped and pushed to the logger service and the device communicator, and the
 * count resets.
 */
using HydraCrossPlatform.Common;
using HydraCrossPlatform.DependencyServices;
using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    public class HelpPageViewModel : ViewModelBase
    {
        #region Commands
        public ICommand BackButtonCommand
        {
            get { return new Command(BackButtonCommandasync); }
        }
        #endregion

        #region Commandmethods
        public async void BackButtonCommandasync()
        {
            await NavigationService.NavigateBackAsync();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read once, when the view model is constructed, from the native popup service.
        /// </summary>
        string versionNumber = DependencyService.Get<INativeSnackBarPopup>().GetVersionNumber();

        /// <summary>
        /// Gets version number.
        /// </summary>
        public string VersionNumber
        {
            get { return versionNumber; }
            set
            {
                versionNumber = value;
                RaisePropertyChanged(() => VersionNumber);
            }
        }

        public ICommand EnableLoggerCommand
        {
            get { return new Command((o) => { EnableLoggerCommandAsync(); }); }
        }

        int hitEvents = 0;
        readonly int EnableLogCount = 10; 
        public void EnableLoggerCommandAsync()
        {
            lock (this)
            {
                bool enableLog = Helpers.Settings.LoggerEnabled;
                hitEvents++;
                if (hitEvents >= EnableLogCount)
                {
                    DependencyService.Get<ILogger>().EnableLogger(!enableLog);
                    Helpers.Settings.LoggerEnabled = !enableLog;
                    Honeywell.EVVOTRO.Tools.DeviceCommunicator.DeviceCommunicator.DeviceCommInstance.IsLogging = Helpers.Settings.LoggerEnabled;
                    // enableLog still holds the pre-toggle value, so a previously enabled logger
                    // reports "Disabled!!".
                    DependencyService.Get<INativeSnackBarPopup>().ShowToast("Logger " + (enableLog ? "Disabled!!" : "Enabled!!"));
                    // Resetting means the next toggle again needs ten taps.
                    hitEvents = 0;
                }
                else if (hitEvents > 5)
                {
                    // For example, on the sixth tap hitEvents is 6, so the toast says to tap 10 -
                    // 6 = 4 more times.
                    DependencyService.Get<INativeSnackBarPopup>().ShowToast("Tap " + (EnableLogCount - hitEvents) + " times to " +
                        (enableLog ? "disable" : "enable") + " logger!");
                }
            }
        }
        #endregion
    }
}
