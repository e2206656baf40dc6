/*
 * Only loads the logic zone output page's XAML; back presses use the base page's handling.
 */
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class LogicZoneOutputPage : CustomContentPage
    {
        public LogicZoneOutputPage()
        {
            InitializeComponent();
        }
    }
}
