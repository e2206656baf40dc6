/*
 * Loads the relay page's XAML and, when bound to its view model, hands back presses to that
 * model's back command instead of default navigation.
 */
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
namespace HydraCrossPlatform.Views
{
    public partial class ConfigurableRelayPage : CustomContentPage
    {
        public ConfigurableRelayPage()
        {
            InitializeComponent();

        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = BindingContext as ConfigurableRelayPageViewModel;

            if (viewModel != null)
            {
                viewModel.BackCommand.Execute(null); //and then execute your command
                return true;
            }

            // Any other binding context keeps the base page's back behavior.
            return base.OnBackButtonPressed();
        }
    }
}
