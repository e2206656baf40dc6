/*
 * Serves as the common base for view models. The constructor takes the dialog and navigation
 * services from ViewModelLocator. The class exposes busy, discovering and loading-text flags and a
 * background color for binding, and provides virtual lifecycle hooks that return completed tasks
 * until they are overridden.
 */
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.Services.Interfaces;
using System.Threading.Tasks;

namespace HydraCrossPlatform.ViewModels
{
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        #region Services

        /// <summary>
        /// Both services are set once in the constructor and are null if the locator has no
        /// registration for them.
        /// </summary>
        protected readonly IDialogService DialogService;
        protected readonly INavigationService NavigationService;
        #endregion Services
        #region PrivateVariables

        /// <summary>
        /// IsVisible raises no notification; it only records lifecycle state.
        /// </summary>
        protected bool _isVisible = true;
        bool _isDiscovering;
        bool _isBusy;
        bool _isLoadingText;
        string mainGridBackColor = "#F2F2F2";
        #endregion PrivateVariables

        #region PublicProperties
        protected bool IsVisible {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
        /// <summary>
        /// Description for Is Discovering.
        /// </summary>
        /// <value><c>true</c> if is discovering; otherwise, <c>false</c>.</value>
        public bool IsDiscovering { get { return _isDiscovering; } set { _isDiscovering = value; RaisePropertyChanged(() => IsDiscovering); } }
        /// <summary>
        /// Description for Is Busy.
        /// </summary>
        /// <value><c>true</c> if is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy { get { return _isBusy; } set { _isBusy = value; RaisePropertyChanged(() => IsBusy); } }

        /// <summary>
        /// Whether the page shows its loading text.
        /// </summary>
        public bool IsLoadingText { get { return _isLoadingText; } set { _isLoadingText = value; RaisePropertyChanged(() => IsLoadingText); } }

        public string MainGridBackColor {
            get { return mainGridBackColor; }
            set {
                mainGridBackColor = value;
                RaisePropertyChanged(() => MainGridBackColor);
            }
        }

        #region Constructors
        public ViewModelBase()
        {
            DialogService = ViewModelLocator.Instance.Resolve<IDialogService>();
            // The navigation service is registered as a single shared object, so all view models
            // use the same one. Each view model gets its own dialog service.
            NavigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
        }
        #endregion Constructors

        public virtual Task InitializeAsync(object navigationData1, object navigationData2 = null, object navigationData3 = null)
        {
            // Returns an already-completed task, so callers that await the base implementation
            // continue at once.
            return Task.FromResult(false);
        }
        /// <summary>
        /// Called by the page each time it appears.
        /// </summary>
        public virtual Task OnPageAppeared()
        {
            return Task.FromResult(false);
        }

        public virtual void OnStart()
        {
            IsVisible = true;
        }

        public virtual void OnSleep()
        {
            // OnSleep clears visibility, and OnStart and OnResume set it back to true.
            IsVisible = false;
        }

        public virtual void OnResume()
        {
            IsVisible = true;
        }

        #endregion PublicProperties

    }
}
