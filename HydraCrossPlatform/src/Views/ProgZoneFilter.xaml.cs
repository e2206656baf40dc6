using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// Filters the programmable zone devices by zone type and output device type.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgZoneFilter : CustomContentPage
    {
        public ProgZoneFilter()
        {
            InitializeComponent();
        }
    }
}
