using System;
using System.IO;
using Android.App;
using Android.OS;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    /// <summary>
    /// The app as MainActivity starts it, and the page moves of its NavigationService.
    /// </summary>
    [Collection("Android host")]
    public class NavigationTests : IDisposable
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        readonly string root = Path.Combine(Path.GetTempPath(), "hydra-nav-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Plays MainActivity: Forms.Init, then the App with the two start flags SplashActivity
        /// passes as extras.
        /// </summary>
        class MainHostActivity : FormsAppCompatActivity
        {
            internal static bool HasUser;
            internal static bool LicenseAccepted;

            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                Forms.Init(this, savedInstanceState);
                LoadApplication(new App(HasUser, LicenseAccepted));
            }
        }

        /// <summary>
        /// The web pages' base address, as the Android head gives it.
        /// </summary>
        class AssetBaseUrl : IBaseUrl
        {
            public string Get()
            {
                return "file:///android_asset/";
            }
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        NavigationPage StartApp(bool hasUser, bool licenseAccepted)
        {
            AndroidHost.Start(root);
            DependencyService.Register<IBaseUrl, AssetBaseUrl>();
            StoreSetup.OpenHydra(root);
            StoreSetup.OpenPluto(root);
            MainHostActivity.HasUser = hasUser;
            MainHostActivity.LicenseAccepted = licenseAccepted;
            AndroidHost.Launch(typeof(MainHostActivity));
            Assert.True(AndroidHost.RunUntil(() => Application.Current.MainPage is NavigationPage, Timeout));
            return (NavigationPage)Application.Current.MainPage;
        }

        static Page Current => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        [Theory]
        [InlineData(false, false, typeof(WebPage), typeof(WebPageViewModel))]
        [InlineData(false, true, typeof(UserRegistrationPage), typeof(UserRegistrationPageViewModel))]
        [InlineData(true, true, typeof(HomeProjectPanel), typeof(HomeProjectPanelViewModel))]
        public void FirstPageFollowsLicenceAndRegistration(bool hasUser, bool licenseAccepted, Type pageType, Type viewModelType)
        {
            var navigation = StartApp(hasUser, licenseAccepted);

            Assert.IsType(pageType, navigation.CurrentPage);
            Assert.IsType(viewModelType, navigation.CurrentPage.BindingContext);
            Assert.Single(navigation.Navigation.NavigationStack);
        }

        /// <summary>
        /// Push, then RemoveLastFromBackStack takes the page under the current one and Back
        /// returns to the home.
        /// </summary>
        [Fact]
        public void PushRemoveFromBackStackAndBack()
        {
            var navigation = StartApp(true, true);
            var home = navigation.CurrentPage;
            var service = ViewModelLocator.Instance.Resolve<INavigationService>();

            Device.BeginInvokeOnMainThread(async () => await service.NavigateToAsync(typeof(ContactUsPageViewModel)));
            Assert.True(AndroidHost.RunUntil(() => Current is ContactUsPage, Timeout));
            Assert.IsType<ContactUsPageViewModel>(Current.BindingContext);

            Device.BeginInvokeOnMainThread(async () => await service.NavigateToAsync<WebPageViewModel>(new WebPageViewModelParams("FAQ", "FAQ.htm", false, false)));
            Assert.True(AndroidHost.RunUntil(() => Current is WebPage, Timeout));
            Assert.Equal(3, navigation.Navigation.NavigationStack.Count);

            Device.BeginInvokeOnMainThread(async () => await service.RemoveLastFromBackStackAsync());
            Assert.True(AndroidHost.RunUntil(() => navigation.Navigation.NavigationStack.Count == 2, Timeout));
            Assert.Same(home, navigation.Navigation.NavigationStack[0]);
            Assert.IsType<WebPage>(navigation.Navigation.NavigationStack[1]);

            Device.BeginInvokeOnMainThread(async () => await service.NavigateBackAsync());
            Assert.True(AndroidHost.RunUntil(() => Current == home, Timeout));
            Assert.Single(navigation.Navigation.NavigationStack);
        }

        /// <summary>
        /// A view model the locator does not register is made with its parameterless constructor
        /// and initialised with the navigation argument: the relay card page reads the panel's
        /// relay-card flag from the Pluto store.
        /// </summary>
        [Fact]
        public void UnregisteredViewModelOpensItsPage()
        {
            StartApp(true, true);
            var store = DataPersistence.PersistenceInstance;
            int panelId = (int)store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.SAVE, new PanelModel { Label = "Panel 1" });
            store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "UpdateIsRelayCardFitted", panelId, true);
            var service = ViewModelLocator.Instance.Resolve<INavigationService>();
            Assert.Null(ViewModelLocator.Instance.Resolve(typeof(ConfigurableRelayPageViewModel)));

            Device.BeginInvokeOnMainThread(async () => await service.NavigateToAsync(typeof(ConfigurableRelayPageViewModel), panelId));
            Assert.True(AndroidHost.RunUntil(() => Current is ConfigurableRelayPage, Timeout));
            var viewModel = Assert.IsType<ConfigurableRelayPageViewModel>(Current.BindingContext);
            Assert.True(AndroidHost.RunUntil(() => viewModel.IsRelayCardFitted, Timeout));
        }
    }
}
