using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlutoPanelDetailsPage : CustomContentPage
	{
		public PlutoPanelDetailsPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A module's copy and paste menu opens at its "..." button: the module is given the button
		/// it shows in.
		/// </summary>
		void ProgZoneMoreButtonBindingContextChanged(object sender, System.EventArgs e)
		{
			if (sender is Button button && button.BindingContext is ViewModels.UIModels.DeviceDetailsViewModel module)
			{
				module.SelectedControl = button;
			}
		}
	}
}
