using HydraCrossPlatform.ViewModels;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// The home page: projects with their Hydra and Pluto panels, connecting, sending and reading.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeProjectPanel : CustomContentPage
    {
        public HomeProjectPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Back key on the home closes an open panel session or overlay, else asks to close
        /// the app (HomeProjectPanelViewModel.CloseApplication).
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((HomeProjectPanelViewModel)BindingContext).CloseApplication();
            return true;
        }

        /// <summary>
        /// A panel row's menu opens at its "..." button: the panel is given the button it shows in.
        /// </summary>
        void MoreButtonBindingContextChanged(object sender, System.EventArgs e)
        {
            if (sender is Xamarin.Forms.Button button && button.BindingContext is ViewModels.UIModels.PanelSiteViewModel panel)
            {
                panel.SelectedControl = button;
            }
        }
    }
}
