/*
 * Code-behind for a Xamarin.Forms page; its constructor only loads the layout defined in XAML.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.Logger {
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage {
        public MainPage() {
            InitializeComponent();
        }
    }
}
