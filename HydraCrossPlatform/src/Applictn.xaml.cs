/*
 * Hosts the Xamarin.Forms application. The two-flag constructor clears persisted properties, loads
 * the XAML resources, and adds a hex-string twin for every Color resource. It then hands the
 * registration and license flags to the resolved navigation service, which picks the root page.
 * After that, the start, sleep and resume events are passed to the view model bound to the topmost
 * page of the main page's navigation stack, and OnStart also starts App Center crash reporting.
 */
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform {
	public partial class Applictn : Xamarin.Forms.Application {

        ///////////////////////////////////////////////////////////////////////
        public Applictn() {
			
            // Loads only the XAML resources; this path neither adds hex-string resources nor sets
            // up navigation.
            InitializeComponent();
        }

        public Applictn(bool isUserRegistered, bool isLicenseAccepted)
        {
            // Properties is emptied before anything else, so values persisted from an earlier run
            // are not visible to the rest of startup.
            Application.Current.Properties.Clear();
            InitializeComponent();

            // Must follow InitializeComponent, because the Color resources it converts only exist
            // once the XAML has been loaded.
            AdaptColorsToHexString();

            // Navigate to root page
            InitNavigation(isUserRegistered, isLicenseAccepted);
        }

        private Task InitNavigation(bool isUserRegistered, bool isLicenseAccepted)
        {
            var navigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
            // The navigation service comes from the locator, so whichever INavigationService it
            // holds decides the root page for these two flags.
            return navigationService.InitializeAsync(isUserRegistered, isLicenseAccepted);
        }
        private void AdaptColorsToHexString()
        {
            // Count is re-read on each pass, so entries added below are visited too; they are
            // strings, not Colors, and are skipped. For example, a Color under key "Accent" gains
            // an entry "AccentHexString" holding ColorHelper's string form.
            for (int i = 0; i < Resources.Count; i++)
            {
                var key = Resources.Keys.ElementAt<string>(i);
                var resource = Resources[key];
                if (resource is Color)
                {
                    var resourceColor = (Color)resource;
                    Resources.Add(key + "HexString", ColorHelper.ToHexString(resourceColor));
                }
            }
        }

        protected override void OnStart() {
            base.OnStart();
            // Handle when your app starts
            AppCenter.Start("ios={ios-app-secret};" +
                            "android={android-app-secret}",
                            typeof(Crashes));

            if (Application.Current.MainPage != null)
            {
                var stack = Application.Current.MainPage.Navigation.NavigationStack;
                // The last element of NavigationStack is the page currently shown; its binding
                // context gets the lifecycle call only if it derives from ViewModelBase.
                var page = stack.ToList()[stack.ToList().Count - 1];
                var context = page.BindingContext as ViewModelBase;
                if (context != null)
                {
                    context.OnStart();
                }
            }
        }

        protected override void OnSleep() {
            if (Application.Current.MainPage != null)
            {
                var stack = Application.Current.MainPage.Navigation.NavigationStack;
                var page = stack.ToList()[stack.ToList().Count - 1];
                var context = page.BindingContext as ViewModelBase;
                if (context != null)
                {
                    // The view model is told before base.OnSleep runs, which is the reverse of
                    // start and resume, where base runs first.
                    context.OnSleep();
                }
            }
            base.OnSleep();
        }

        protected override void OnResume() {
            base.OnResume();
            if (Application.Current.MainPage != null)
            {
                var stack = Application.Current.MainPage.Navigation.NavigationStack;
                var page = stack.ToList()[stack.ToList().Count - 1];
                var context = page.BindingContext as ViewModelBase;
                if (context != null)
                {
                    context.OnResume();
                }
            }
        }
    }
}
