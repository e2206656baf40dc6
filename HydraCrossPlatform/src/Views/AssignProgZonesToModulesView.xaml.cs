/*
 * Loads the zone-to-module assignment page's XAML and hands hardware back presses to the bound
 * view model's asynchronous back command.
 */
using System;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class AssignProgZonesToModulesView : CustomContentPage
	{
        public AssignProgZonesToModulesView()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ((AssignProgZonesToModulesViewModel)this.BindingContext).BackCommandAsync();

            });
            // Returning true stops default navigation, and the queued command runs after this
            // method returns.
            return true;
        }
    }
}
