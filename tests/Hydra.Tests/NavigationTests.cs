/*
 * Drives the app's NavigationService from the home page a started phone shows and checks the
 * NavigationPage stack after each move. Every navigation call is queued to the UI thread with
 * Device.BeginInvokeOnMainThread. The test thread then waits with AndroidHost.RunUntil for the
 * expected state and fails if TestPhone.Timeout passes first. The service is resolved from
 * ViewModelLocator, the same way the app gets it.
 */
using Android.App;
using Honeywell.EVVOTRO.Tools.DataAccess;
using Honeywell.EVVOTRO.Tools.PlutoModels.Access;
using Honeywell.EVVOTRO.Tools.PlutoModels.Model;
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using HydraCrossPlatform.Views;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    /// <summary>
    /// The page moves of the app's NavigationService, from the home a start shows.
    /// </summary>
    [Collection("Android host")]
    public class NavigationTests
    {
        /// <summary>
        /// The top page of the NavigationPage that serves as the application's MainPage.
        /// </summary>
        static Page Current => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        /// <summary>
        /// Push, then RemoveLastFromBackStack takes the page under the current one and Back
        /// returns to the home.
        /// </summary>
        [Fact]
        public void PushRemoveFromBackStackAndBack()
        {
            using var phone = new TestPhone();
            phone.StartAtHome();
            var navigation = (NavigationPage)Application.Current.MainPage;
            // Kept so the test can prove by reference that this same page is left at the bottom
            // and is the page returned to.
            var home = navigation.CurrentPage;
            var service = ViewModelLocator.Instance.Resolve<INavigationService>();

            Device.BeginInvokeOnMainThread(async () => await service.NavigateToAsync(typeof(ContactUsPageViewModel)));
            Assert.True(AndroidHost.RunUntil(() => Current is ContactUsPage, TestPhone.Timeout));
            Assert.IsType<ContactUsPageViewModel>(Current.BindingContext);

            Device.BeginInvokeOnMainThread(async () => await service.NavigateToAsync<WebPageViewModel>(new WebPageViewModelParams("FAQ", "FAQ.htm", false, false)));
            Assert.True(AndroidHost.RunUntil(() => Current is WebPage, TestPhone.Timeout));
            // Three pages now: home, the contact page and the web page.
            Assert.Equal(3, navigation.Navigation.NavigationStack.Count);

            // This removes the contact page below the web page, not the web page on show.
            Device.BeginInvokeOnMainThread(async () => await service.RemoveLastFromBackStackAsync());
            Assert.True(AndroidHost.RunUntil(() => navigation.Navigation.NavigationStack.Count == 2, TestPhone.Timeout));
            Assert.Same(home, navigation.Navigation.NavigationStack[0]);
            Assert.IsType<WebPage>(navigation.Navigation.NavigationStack[1]);

            // With the contact page gone, going back from the web page lands directly on home,
            // leaving it alone on the stack.
            Device.BeginInvokeOnMainThread(async () => await service.NavigateBackAsync());
            Assert.True(AndroidHost.RunUntil(() => Current == home, TestPhone.Timeout));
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
            using var phone = new TestPhone();
            phone.StartAtHome();
            var store = DataPersistence.PersistenceInstance;
            // The panel is saved in the Pluto store and its relay card flag set to true, so the
            // view model has a true value to load.
            int panelId = (int)store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), BaseDataAccess.SAVE, new PanelModel { Label = "Panel 1" });
            store.PerformOperation<PanelDataAccess>(typeof(PanelDataAccess), "UpdateIsRelayCardFitted", panelId, true);
            var service = ViewModelLocator.Instance.Resolve<INavigationService>();
            // Null here shows the locator has no registration for this view model, so navigation
            // must create it another way.
            Assert.Null(ViewModelLocator.Instance.Resolve(typeof(ConfigurableRelayPageViewModel)));

            Device.BeginInvokeOnMainThread(async () => await service.NavigateToAsync(typeof(ConfigurableRelayPageViewModel), panelId));
            Assert.True(AndroidHost.RunUntil(() => Current is ConfigurableRelayPage, TestPhone.Timeout));
            var viewModel = Assert.IsType<ConfigurableRelayPageViewModel>(Current.BindingContext);
            // The flag is loaded after the page appears, so it is polled rather than read once.
            Assert.True(AndroidHost.RunUntil(() => viewModel.IsRelayCardFitted, TestPhone.Timeout));
        }
    }
}
