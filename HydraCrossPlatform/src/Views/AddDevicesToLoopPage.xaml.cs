/*
 * Compiled-XAML page that, each time it appears, moves input focus to lblsensorcount while that
 * element's text is still null or empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddDevicesToLoopPage : CustomContentPage
    {
        public AddDevicesToLoopPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Once the text is non-empty, returning to the page leaves focus where it was.
            if (string.IsNullOrEmpty(lblsensorcount.Text))
            {
                lblsensorcount.Focus();
            }
        }

    }
}
