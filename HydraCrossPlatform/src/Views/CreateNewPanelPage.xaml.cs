using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// Creates or edits a Hydra panel of a project.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewPanelPage : CustomContentPage
    {
        public CreateNewPanelPage()
        {
            InitializeComponent();
        }
    }
}
