/*
 * Shows a web page built from a relative link, with optional licence-acceptance controls. Callers
 * navigate here with a WebPageViewModelParams as the first argument. InitializeAsync reads the
 * stored licence flag, builds the page source from the platform base URL plus the link, and copies
 * the title, acceptance mode and registration flag. The checkbox command flips IsLicenseAccepted
 * in memory only. Agree writes that state to Settings and moves on to sign-up or home, and Back
 * pops the navigation stack.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Helpers;
using Xamarin.Forms;

namespace HydraCrossPlatform.ViewModels
{
    /// <summary>
    /// Navigation argument for WebPageViewModel; IsAccepting shows the licence controls, and
    /// IsRegistrationRequired sends Agree on to sign-up instead of home.
    /// </summary>
    public struct WebPageViewModelParams
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public bool IsAccepting { get; set; }
        public bool IsRegistrationRequired { get; set; }

        /// <summary>
        /// The this() call is needed because a struct constructor must initialise every field
        /// before it can use auto-property setters. Both flags default to false, so a caller that
        /// passes only a title and a link gets a plain read-only page.
        /// </summary>
        public WebPageViewModelParams(string title, string link, bool isAccepting = false, bool isRegistrationRequired = false) : this()
        {
            Title = title;
            Link = link;
            IsAccepting = isAccepting;
            IsRegistrationRequired = isRegistrationRequired;
        }
    }

    public class WebPageViewModel : ViewModelBase
    {
        #region PrivateVariables
        int padding;
        bool isAccepting;
        UrlWebViewSource source;
        bool isLicenseAccepted;
        string headerText = string.Empty;
        #endregion PrivateVariables

        public WebPageViewModel()
        {
        }

        /// <summary>
        /// Anything other than a WebPageViewModelParams as the first argument leaves the source and
        /// header unset.
        /// </summary>
        public override Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // This runs before the parameter check, so the checkbox reflects the stored choice
            // even when no parameters arrive.
            IsLicenseAccepted = Settings.IsLicenseAccepted;
            if (navigationData1 != null && navigationData1 is WebPageViewModelParams)
            {
                WebPageViewModelParams webPageParams = (WebPageViewModelParams)navigationData1;
                UrlWebViewSource webSource = new UrlWebViewSource();
                string link = webPageParams.Link;
                // The link is appended straight onto the base URL with no separator added, so Link
                // must carry any path separator the base lacks.
                webSource.Url = DependencyService.Get<IBaseUrl>().Get() + link;
                Source = webSource;
                HeaderText = webPageParams.Title;
                IsAccepting = webPageParams.IsAccepting;
                IsRegistrationRequired = webPageParams.IsRegistrationRequired;
            }
            // Extra padding only when the acceptance controls are shown.
            Padding = IsAccepting ? 10 : 0;
            return base.InitializeAsync(navigationData1, navigationData2, navigationData3);
        }

        #region ICommands
        public ICommand CheckBoxTapCommand
        {
            get { return new Command(CheckBoxTap); }
        }

        public ICommand AgreeTapCommand
        {
            get { return new Command(AgreeTap); }
        }

        public ICommand BackCommand
        {
            get { return new Command(BackCommandAsync); }
        }
        #endregion ICommands

        #region Properties
        public string HeaderText
        {
            get { return headerText; }
            set
            {
                headerText = value;
                RaisePropertyChanged(() => HeaderText);
            }
        }

        public int Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                RaisePropertyChanged(() => Padding);
            }
        }

        public bool IsAccepting
        {
            get { return isAccepting; }
            set
            {
                isAccepting = value;
                RaisePropertyChanged(() => IsAccepting);
            }
        }

        /// <summary>
        /// This is private and raises no notification because only AgreeTap reads it, and only
        /// InitializeAsync sets it.
        /// </summary>
        bool IsRegistrationRequired { get; set; }

        public UrlWebViewSource Source
        {
            get { return source; }
            set
            {
                source = value;
                RaisePropertyChanged(() => Source);
            }
        }

        public bool IsLicenseAccepted
        {
            get { return isLicenseAccepted; }
            set
            {
                isLicenseAccepted = value;
                RaisePropertyChanged(() => IsLicenseAccepted);
            }
        }
        #endregion Properties

        /// <summary>
        /// Each tap flips the state rather than taking a value from the control. Settings is not
        /// touched until Agree is tapped.
        /// </summary>
        void CheckBoxTap()
        {
            IsLicenseAccepted = !IsLicenseAccepted;
        }

        /// <summary>
        /// Persists the checkbox state whether it is ticked or not, then moves on; the navigation
        /// task is not awaited.
        /// </summary>
        void AgreeTap()
        {
            Settings.IsLicenseAccepted = isLicenseAccepted;
            if (IsRegistrationRequired)
            {
                NavigationService.NavigateToAsync<UserRegistrationPageViewModel>();
                // Returning here stops the home navigation below from also being requested.
                return;
            }
            NavigationService.NavigateToAsync<HomeProjectPanelViewModel>();
        }

        /// <summary>
        /// This is async void so a Command can invoke it. An exception from NavigateBackAsync is
        /// therefore raised on the synchronization context instead of being returned to the caller.
        /// </summary>
        async void BackCommandAsync()
        {
            await NavigationService.NavigateBackAsync();
        }
    }
}
