/*
 * Code-behind for a compiled XAML page built on CustomContentPage; its constructor loads the
 * page's markup.
 */
using HydraCrossPlatform.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgrammableGroupsPage : CustomContentPage
    {
        public ProgrammableGroupsPage()
        {
           // Builds the XAML-declared controls; named elements stay null until this runs.
           InitializeComponent();
        }
    }
}
