using System;
using System.IO;
using System.Runtime.CompilerServices;
using Android.App;
using HydraCrossPlatform.Droid;
using HydraCrossPlatform.Droid.Activities;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Views;
using Panel;
using Phone;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    /// <summary>
    /// A phone for the tests that start the app as Android starts it: storage under a temporary
    /// folder, the BLE library loaded, one Pluto and one Hydra panel in range, and the launcher
    /// opening SplashActivity. Tests using it belong to the "Android host" collection.
    /// </summary>
    public sealed class TestPhone : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "hydra-phone-" + Guid.NewGuid().ToString("N"));

        public PlutoPanel Pluto { get; } = new PlutoPanel();

        public HydraPanel Hydra { get; } = new HydraPanel();

        /// <summary>
        /// On a phone the app's assembly is loaded before anything runs. Here it is loaded with the
        /// tests, so that DependencyService, which reads the [assembly: Dependency] services once
        /// per process, finds the app's whichever test initialises Xamarin.Forms first.
        /// </summary>
        [ModuleInitializer]
        internal static void LoadApp()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MainActivity).TypeHandle);
        }

        /// <summary>
        /// The page on screen once MainActivity has loaded the app; null before.
        /// </summary>
        public static Page Current
        {
            get
            {
                var navigation = AndroidHost.CurrentActivity is MainActivity ? Application.Current?.MainPage as NavigationPage : null;
                return navigation?.CurrentPage;
            }
        }

        /// <summary>
        /// Starts the app from the launcher and returns its first page. Each start is a new
        /// process (AppProcess), as the app's exit kills it.
        /// </summary>
        public Page Start()
        {
            AppProcess.Start(Root, Pluto, Hydra);
            AndroidHost.Launch(typeof(SplashActivity));
            Assert.True(AndroidHost.RunUntil(() => Current != null, Timeout));
            return Current;
        }

        /// <summary>
        /// A first start on which the user accepts the licence and signs up; returns the home's
        /// view model once it has loaded.
        /// </summary>
        public HomeProjectPanelViewModel StartAtHome()
        {
            var licence = (WebPageViewModel)Start().BindingContext;
            licence.CheckBoxTapCommand.Execute(null);
            licence.AgreeTapCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => Current is UserRegistrationPage, Timeout));
            var signUp = (UserRegistrationPageViewModel)Current.BindingContext;
            signUp.UserName.Value = "Ann Lee";
            signUp.UserDesignation.Value = "Engineer";
            signUp.UserOrganization.Value = "Fire Systems Ltd";
            signUp.UserEmail.Value = "ann.lee@example.com";
            signUp.UserMobileNumber.Value = "5550100";
            signUp.GetStartedCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => Current is HomeProjectPanel, Timeout));
            var home = (HomeProjectPanelViewModel)Current.BindingContext;
            Assert.True(AndroidHost.RunUntil(() => home.ListofUsers.Count == 1, Timeout));
            return home;
        }

        /// <summary>
        /// The app's process ends before its storage goes: its services stop their threads; its
        /// store connections are left to the next start, as the app's worker threads may still
        /// be using them.
        /// </summary>
        public void Dispose()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
