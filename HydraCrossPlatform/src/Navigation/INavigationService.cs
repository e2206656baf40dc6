using System;
using System.Threading.Tasks;
using HydraCrossPlatform.ViewModels;

namespace HydraCrossPlatform.Navigation
{
    /// <summary>
    /// Moves between pages by view model: each call creates the view model's page, shows it and
    /// hands the navigation arguments to the view model's InitializeAsync.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Shows the first page for the licence and registration state; the main page is set
        /// before the first await.
        /// </summary>
        Task InitializeAsync(bool isUserRegistered, bool isLicenseAccepted);

        Task NavigateToAsync<TViewModel>(object navigationData1 = null, object navigationData2 = null, object navigationData3 = null) where TViewModel : ViewModelBase;

        Task NavigateToAsync(Type viewModelType, object navigationData1 = null, object navigationData2 = null, object navigationData3 = null);

        /// <summary>
        /// Shows the page modally, over the navigation stack.
        /// </summary>
        Task NavigateToPopupAsync(Type viewModelType, object navigationData1, object navigationData2, object navigationData3, bool animate);

        /// <summary>
        /// Closes the open popup, or else goes back one page.
        /// </summary>
        Task NavigateBackAsync();

        /// <summary>
        /// Removes the page under the current one from the back stack.
        /// </summary>
        Task RemoveLastFromBackStackAsync();
    }
}
