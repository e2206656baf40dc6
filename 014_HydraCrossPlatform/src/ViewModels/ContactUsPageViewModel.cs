using System;
using Zenrerio.Hydra.ExceptionHandling;
using Plugin.Settings.Abstractions;
using System.Windows.Input;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using HydraCrossPlatform.Models.PanelSettings;
using Zenrerio.Hydra.Logging;
using System.Runtime.CompilerServices;
using HydraCrossPlatform.Models;
using Acr.UserDialogs;
using HydraCrossPlatform.Comparer;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using HydraCrossPlatform.Helpers;
using Zenrerio.Hydra.HydraCommunicationLayer;
using DeviceCommunicator.Helper.DbTables;
using DeviceCommunicator.ModelSettings.PanelSettings;
using DataAccess.DBTables;
using Xamarin.Forms;
using DeviceCommunicator.Converters;


namespace HydraCrossPlatform.ViewModels
{
    public class ContactUsPageViewModel : ViewModelBase
    {
      
        /// <summary>
        /// Each get creates a new Command, so bindings read at different times get different
        /// instances.
        /// </summary>
        public ICommand BackButtonCommand
        {
            get
            {
                return new Command(() => BackButtonCommandasync());
            }
        }

        public async void BackButtonCommandasync()
        {
            await NavigationService.NavigateBackAsync();
        }

        public ICommand PhoneCommand
        {
            get
            {
                // The parameter is dereferenced, so a null command parameter throws instead of
                // placing a call.
                return new Command<string>(o => PhoneCommandasync(o.ToString()));
            }
        }

        public void PhoneCommandasync(string phoneNumber)
        {
            // Requires an IShareDialog implementation registered on the platform; if none is
            // registered, Get returns null and this call throws.
            DependencyService.Get<IShareDialog>().Call(phoneNumber);
        }

        public ICommand EmailCommand
        {
            get
            {
                return new Command<string>(o => EmailCommandasync(o.ToString()));
            }
        }

        public void EmailCommandasync(string emailId)
        {
            DependencyService.Get<IShareDialog>().SendMail(emailId);
        }

    }
}
