using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Newtonsoft.Json;
using HydraCrossPlatform.Behaviors;
using HydraCrossPlatform.Controls;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// This page takes the current project settings to copy to another project
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyProjectSettingsPage : CustomContentPage
    {
        public CopyProjectSettingsPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Called when the back button is about to be pressed.
        /// </summary>
        /// <returns>true if we handle it, otherwise false</returns>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The cast assumes the binding context is always a CopyProjectSettingsPageViewModel;
            // any other context throws here.
            var bindingContext = (HydraCrossPlatform.ViewModels.CopyProjectSettingsPageViewModel)BindingContext;
            // While searching, back only closes the search bar and returns true so the page stays
            // open; otherwise false lets the platform navigate back.
            if (bindingContext.IsSearchLayoutVisible)
            {
                bindingContext.HideSearchView();
                return true;
            }
            return false;
        }
    }
}
