/*
 * Code-behind for the relay outputs page; it only loads the XAML layout.
 */
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class RelayOutputsPage : CustomContentPage
    {
        public RelayOutputsPage()
        {
            InitializeComponent();
        }
    }
}
