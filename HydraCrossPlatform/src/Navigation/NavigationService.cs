using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HydraCrossPlatform.Localization;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.Views;
using Xamarin.Forms;

namespace HydraCrossPlatform.Navigation
{
    /// <summary>
    /// Page navigation on the application's NavigationPage. A view model the locator does not
    /// register is created with its parameterless constructor.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Pages whose name is not the view model's name without "ViewModel".
        /// </summary>
        static readonly Dictionary<Type, Type> PageTypes = new Dictionary<Type, Type>
        {
            { typeof(HomeViewModel), typeof(HomePage) },
            { typeof(HelpPageViewModel), typeof(HelpPageView) },
            { typeof(AssignProgZonesToModulesViewModel), typeof(AssignProgZonesToModulesView) },
            { typeof(LabelDevicesViewModel), typeof(LabelDeviceView) },
            { typeof(AddMoreDevicesViewModel), typeof(MoreDevicesPage) }
        };

        /// <summary>
        /// The homes: opening one starts a new back stack, so Back on the home leaves the app
        /// rather than returning to the licence or sign-up page.
        /// </summary>
        static readonly Type[] RootViewModels = { typeof(HomeProjectPanelViewModel), typeof(HomeViewModel) };

        public Task InitializeAsync(bool isUserRegistered, bool isLicenseAccepted)
        {
            if (!isLicenseAccepted)
            {
                return NavigateToAsync<WebPageViewModel>(new WebPageViewModelParams(L10n.Localize("privacypolicy", null), "EULA_V04.htm", true, !isUserRegistered));
            }
            if (!isUserRegistered)
            {
                return NavigateToAsync<UserRegistrationPageViewModel>();
            }
            return NavigateToAsync<HomeProjectPanelViewModel>();
        }

        public Task NavigateToAsync<TViewModel>(object navigationData1 = null, object navigationData2 = null, object navigationData3 = null) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), navigationData1, navigationData2, navigationData3, false, true);
        }

        public Task NavigateToAsync(Type viewModelType, object navigationData1 = null, object navigationData2 = null, object navigationData3 = null)
        {
            return InternalNavigateToAsync(viewModelType, navigationData1, navigationData2, navigationData3, false, true);
        }

        public Task NavigateToPopupAsync(Type viewModelType, object navigationData1, object navigationData2, object navigationData3, bool animate)
        {
            return InternalNavigateToAsync(viewModelType, navigationData1, navigationData2, navigationData3, true, animate);
        }

        public Task NavigateBackAsync()
        {
            INavigation navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
            {
                return navigation.PopModalAsync();
            }
            return navigation.PopAsync();
        }

        public Task RemoveLastFromBackStackAsync()
        {
            INavigation navigation = Application.Current.MainPage.Navigation;
            IReadOnlyList<Page> stack = navigation.NavigationStack;
            if (stack.Count > 1)
            {
                navigation.RemovePage(stack[stack.Count - 2]);
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// The page is shown before the view model is initialised, and the main page is set
        /// before the first await.
        /// </summary>
        async Task InternalNavigateToAsync(Type viewModelType, object navigationData1, object navigationData2, object navigationData3, bool popup, bool animate)
        {
            ViewModelBase viewModel = (ViewModelBase)(ViewModelLocator.Instance.Resolve(viewModelType) ?? Activator.CreateInstance(viewModelType));
            Page page = (Page)Activator.CreateInstance(GetPageTypeForViewModel(viewModelType));
            page.BindingContext = viewModel;

            NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
            if (popup && navigationPage != null)
            {
                await navigationPage.Navigation.PushModalAsync(page, animate);
            }
            else if (navigationPage == null || RootViewModels.Contains(viewModelType))
            {
                Application.Current.MainPage = new NavigationPage(page);
            }
            else
            {
                await navigationPage.PushAsync(page, animate);
            }

            await viewModel.InitializeAsync(navigationData1, navigationData2, navigationData3);
        }

        /// <summary>
        /// The page of a view model in HydraCrossPlatform.ViewModels is the class of the same name
        /// less "ViewModel" in HydraCrossPlatform.Views, unless the table above names another.
        /// </summary>
        static Type GetPageTypeForViewModel(Type viewModelType)
        {
            Type pageType;
            if (PageTypes.TryGetValue(viewModelType, out pageType))
            {
                return pageType;
            }
            string pageName = typeof(CustomContentPage).Namespace + "." + viewModelType.Name.Substring(0, viewModelType.Name.Length - "ViewModel".Length);
            pageType = viewModelType.Assembly.GetType(pageName);
            if (pageType == null)
            {
                throw new InvalidOperationException("No page for " + viewModelType.Name + ": " + pageName);
            }
            return pageType;
        }
    }
}
