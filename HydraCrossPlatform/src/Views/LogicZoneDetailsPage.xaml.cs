/*
 * Only loads the logic zone details page's XAML; back presses use the base page's handling.
 */
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class LogicZoneDetailsPage : CustomContentPage
    {
        public LogicZoneDetailsPage()
        {
            InitializeComponent();
        }
    }
}
