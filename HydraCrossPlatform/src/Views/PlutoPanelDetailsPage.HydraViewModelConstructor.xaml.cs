/*
 * Builds the page from its compiled XAML, then makes a view model given this page and binds it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.Helpers;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlutoPanelDetailsPage : CustomContentPage
    {
        public PlutoPanelDetailsPage()
        {
            InitializeComponent();

            // XAML elements already exist here, since InitializeComponent ran first.
            _viewModel = new PanelDetailsPageViewModel(this);
            BindingContext = _viewModel;
        }
    }
}
