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
	}
}
