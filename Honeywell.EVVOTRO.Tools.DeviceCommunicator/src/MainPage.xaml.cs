/*
 * A Xamarin.Forms page whose constructor only loads the layout declared in its XAML.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Honeywell.EVVOTRO.Tools.DeviceCommunicator
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
