/*
 * Code-behind for a compiled XAML page; the constructor only loads its markup.
 */
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddDevicesPage : CustomContentPage
    {
        public AddDevicesPage()
        {
            // Builds the page's XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
