using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// Creates or edits a device on a loop.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateOrEditDevicePage : CustomContentPage
    {
        public CreateOrEditDevicePage()
        {
            InitializeComponent();
        }
    }
}
