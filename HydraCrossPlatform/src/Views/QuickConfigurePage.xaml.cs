/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickConfigurePage : CustomContentPage
    {
        public QuickConfigurePage()
        {
            // Builds the XAML-declared elements, so it must run before any of them are used.
            InitializeComponent();
        }
    }
}
