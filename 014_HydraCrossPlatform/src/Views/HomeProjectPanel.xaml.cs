using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// The home page: projects with their Hydra and Pluto panels, connecting, sending and reading.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeProjectPanel : CustomContentPage
    {
        public HomeProjectPanel()
        {
            InitializeComponent();
        }
    }
}
