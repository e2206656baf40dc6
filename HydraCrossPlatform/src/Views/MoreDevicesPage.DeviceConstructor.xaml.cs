/*
 * Sets up the device page by loading its XAML, wrapping the given device in a MoreDeviceViewModel
 * and binding it, logging and alerting any setup failure instead of throwing.
 */
using Acr.UserDialogs;
using ExceptionHandling;
using Microsoft.Practices.Unity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreDevicesPage : CustomContentPage
    {        
        public MoreDevicesPage(Device device)
        {
            try
            {
                InitializeComponent();
                viewModel = new MoreDeviceViewModel(device);
                // Assigned only after the view model exists, so XAML bindings resolve against it
                // rather than an empty context.
                BindingContext = viewModel;
            }
            catch (Exception ex)
            {
                // The page is still constructed on failure, but BindingContext may stay unset,
                // leaving bindings empty.
                LoggingService.ErrorLog("MoreDevicesPage-->MoreDevicesPage(Device device)", "Unable to initialize view model");
                AlertExceptionMessage(ex.ExceptionNotifyMessageAlert("MoreDevicesPage-->MoreDevicesPage(Device device)"));
            }
        }   

        /// <summary>
        /// OnAppearing Event
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
