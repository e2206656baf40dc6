/*
 * Code-behind that hands page appearance and the back button to its
 * NewConnectionPanelFoundViewModel binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.ViewModels;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewConnectionPanelFound : CustomContentPage
    {
        public NewConnectionPanelFound()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws if BindingContext is not that view model.
            await ((NewConnectionPanelFoundViewModel)this.BindingContext).OnPageAppeared();
        }

        protected override bool OnBackButtonPressed()
        {
            ((NewConnectionPanelFoundViewModel) BindingContext).CloseCommandAsync();
            // Returning true cancels default back navigation; the close command runs without being
            // awaited.
            return true;
        }
    }
}
