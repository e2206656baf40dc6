/*
 * Code-behind for a zone-entry page that puts the cursor in an empty description field when shown
 * and sends the hardware back button to the view model's GoBackCommand.
 */
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddZonePage : CustomContentPage
    {
        public AddZonePage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {

            base.OnAppearing();
            // Focus is taken only when the field is empty, so text already entered keeps its
            // state.
            if (string.IsNullOrEmpty(txtDescription.Text))
            {
                txtDescription.Focus();
            }
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            (BindingContext as AddZonePageViewModel).GoBackCommand.Execute(null);
            // Returning true marks the press as handled, so the command decides the navigation.
            return true;
        }
    }
}
