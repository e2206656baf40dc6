using HydraCrossPatform.Validations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MoreDevicesPage : CustomContentPage
	{
	}
}
