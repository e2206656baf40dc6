/*
 * Backs a contact page with three commands. One navigates back, and the other two hand a phone
 * number or email address, given as the command parameter, to the platform IShareDialog service.
 * Each command property builds a new Command every time it is read.
 */
using System;
using Honeywell.EVVOTRO.Tools.ExceptionHandling;
using System.Windows.Input;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using HydraCrossPlatform.Helpers;
using Xamarin.Forms;


namespace HydraCrossPlatform.ViewModels
{
    public class ContactUsPageViewModel : ViewModelBase
    {
      
        public ICommand BackButtonCommand
        {
            get
            {
                // The lambda discards the returned work, so navigation runs without the command
                // waiting on it.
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
                return new Command<string>(o => PhoneCommandasync(o.ToString()));
            }
        }

        public void PhoneCommandasync(string phoneNumber)
        {
            // DependencyService.Get resolves the platform's registered IShareDialog implementation
            // on every call.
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
