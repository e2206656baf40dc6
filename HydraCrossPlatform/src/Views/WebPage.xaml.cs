/*
 * A Xamarin.Forms page whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPage : CustomContentPage {
        public WebPage() {
            // Builds the controls declared in the XAML; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
