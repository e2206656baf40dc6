/*
 * Builds the page's view model from either a panel id or a card group, plus a device address,
 * passes it the page's Navigation, and makes it the BindingContext before the XAML is loaded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Controls;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlutoPanelDetailsPage : CustomContentPage
    {
        public PlutoPanelDetailsPage(int idPanel, int deviceAddress)
        {
            BindingContext = new PlutoPanelDetailsPageModel(idPanel, deviceAddress)
            {
                Navigation = Navigation
            };
            // The BindingContext is already set here, so bindings created while the XAML loads
            // pick up the view model as their source.
            InitializeComponent();
        }

        public PlutoPanelDetailsPage(CardGroup cardGroup, int deviceAddress)
        {
            BindingContext = new PlutoPanelDetailsPageModel(cardGroup, deviceAddress)
            {
                Navigation = Navigation
            };
            InitializeComponent();
        }
    }
}
