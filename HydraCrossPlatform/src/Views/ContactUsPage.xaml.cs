using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// The regional phone numbers and mail addresses of support.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : CustomContentPage
    {
        public ContactUsPage()
        {
            InitializeComponent();
        }
    }
}
