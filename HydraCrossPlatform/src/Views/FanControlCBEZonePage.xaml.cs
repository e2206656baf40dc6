/*
 * Only loads the CBE zone fan-control page's XAML; back presses keep the base page's default
 * handling.
 */
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;

namespace HydraCrossPlatform.Views
{
    public partial class FanControlCBEZonePage : CustomContentPage
    {
        public FanControlCBEZonePage()
        {
            InitializeComponent();

        }
    }
}
