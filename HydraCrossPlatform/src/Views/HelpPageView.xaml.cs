/*
 * Page code-behind whose only logic is loading the layout declared in its paired XAML.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Views
{
    public partial class HelpPageView : CustomContentPage
    {
        public HelpPageView()
        {
            InitializeComponent();
        }
    }
}
