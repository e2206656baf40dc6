using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// A project's or panel's general settings and detection timers.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanelSettings : CustomContentPage
    {
        public PanelSettings()
        {
            InitializeComponent();
        }
    }
}
