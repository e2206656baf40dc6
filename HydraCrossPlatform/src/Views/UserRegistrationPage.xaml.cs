using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// The sign-up page shown at start until a user is registered.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserRegistrationPage : CustomContentPage
    {
        public UserRegistrationPage()
        {
            InitializeComponent();
        }
    }
}
