/*
 * Sets up the Xamarin.Forms application: clears stored properties, loads the XAML resources, adds
 * a hex-string copy of each colour resource, shows an image-only page and hands startup to the
 * navigation service. Start, sleep and resume events are passed on to the view model of the top
 * page on the navigation stack.
 */
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.Utils;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		public App(bool isUserRegistered, bool isLicenseAccepted)
		{
			// Anything persisted in Properties from an earlier run is dropped each time the app is
			// constructed.
			Application.Current.Properties.Clear();

			InitializeComponent();
            
		    // Runs after InitializeComponent so that the XAML resources already exist.
		    AdaptColorsToHexString();

		    MainPage = new ContentPage
		    {
		        Content = new Image
		        {
		            Source = new FileImageSource
		            {
		                File = "background.png"
		            }
		        }
		    };

		    // The returned task is not awaited, so the constructor finishes before navigation has
		    // initialized.
		    InitNavigation(isUserRegistered, isLicenseAccepted);
		}

		private Task InitNavigation(bool isUserRegistered, bool isLicenseAccepted)
		{
			var navigationService = ViewModelLocator.Instance.Resolve<INavigationService>();
			return navigationService.InitializeAsync(isUserRegistered, isLicenseAccepted);
		}

	    private void AdaptColorsToHexString()
	    {
	        // Count is read on every pass, so entries added inside the loop are visited too; they
	        // are strings, so they are skipped.
	        for (var i = 0; i < Resources.Count; i++)
	        {
	            var key = Resources.Keys.ElementAt(i);

	            var currentValue = Resources[key];

	            if (currentValue is Color)
	            {
	                var currentColor = (Color) currentValue;
	                // For example, a Color under "Primary" also becomes available as
	                // "PrimaryHexString".
	                Resources.Add(key + "HexString", currentColor.ToHexString());
	            }
	        }
	    }

	    protected override void OnStart()
		{
			base.OnStart();

			// The `as` cast gives null when the binding context is not a ViewModelBase, and the
			// null-conditional call then does nothing.
			var lastPage = Application.Current.MainPage.Navigation.NavigationStack
											.Last()
											.BindingContext as ViewModelBase;

            lastPage?.OnStart();
        }

        protected override void OnSleep()
        {
            var lastPage = Application.Current.MainPage.Navigation.NavigationStack
                                            .Last()
                                            .BindingContext as ViewModelBase;

            // The view model is notified before the base method runs here, while in start and
            // resume it is notified after.
            lastPage?.OnSleep();

            base.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();

            var lastPage = Application.Current.MainPage.Navigation.NavigationStack
                                            .Last()
                                            .BindingContext as ViewModelBase;

            lastPage?.OnResume();
        }
    }
}
