/*
 * Constructs the panel details page, turning on navigation messages and marking its
 * screen-visibility flag before building the XAML-compiled layout.
 */
using HydraCrossPlatform.Definitions;
using HydraCrossPlatform.IoC;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PanelDetailsPage : CustomContentPage
	{
		public PanelDetailsPage ()
		{
			this.GenerateNavigationMessages = true;
			this.ScreenVisibleFlag = ProjectConstants.InclusiveScreensFlag.PanelDetailsScreen;

			// Builds the XAML-declared controls after both inherited flags are assigned.
			InitializeComponent();
		}
	}
}
