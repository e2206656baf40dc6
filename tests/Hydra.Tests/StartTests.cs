using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Honeywell.EVVOTRO.Tools.DataAccess;
using HydraCrossPlatform.Droid;
using HydraCrossPlatform.Droid.Activities;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Views;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    /// <summary>
    /// The app started as Android starts it: the launcher opens SplashActivity, whose checks and
    /// start-up steps open MainActivity with the app.
    /// </summary>
    [Collection("Android host")]
    public class StartTests
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// The page on screen once MainActivity has loaded the app; null before.
        /// </summary>
        static Page Current
        {
            get
            {
                var navigation = AndroidHost.CurrentActivity is MainActivity ? Application.Current?.MainPage as NavigationPage : null;
                return navigation?.CurrentPage;
            }
        }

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

        static readonly FieldInfo PlutoStore = typeof(DataPersistence).GetField("_Plutoinstance", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// A phone whose storage is under root, its app started from the launcher; returns the
        /// first page. Each start is a new process, as the app's exit kills it: the Pluto store,
        /// whose models LoadSetup registers once per process, starts out empty.
        /// </summary>
        static Page Start(string root)
        {
            PlutoStore.SetValue(null, null);
            AndroidHost.Start(root);
            AndroidHost.Launch(typeof(SplashActivity));
            Assert.True(AndroidHost.RunUntil(() => Current != null, Timeout));
            return Current;
        }

        /// <summary>
        /// The home, once it has appeared and loaded, holds the one user signed up.
        /// </summary>
        static void AssertHomeLoadsUser(Page page)
        {
            var home = Assert.IsType<HomeProjectPanelViewModel>(Assert.IsType<HomeProjectPanel>(page).BindingContext);
            Assert.True(AndroidHost.RunUntil(() => home.ListofUsers.Count == 1, Timeout));
        }

        /// <summary>
        /// A first run shows the licence; once it is accepted the next start asks the user to sign
        /// up, and once signed up the next start opens the home.
        /// </summary>
        [Fact]
        public void FirstPageFollowsTheKeptLicenceAndUser()
        {
            var root = Path.Combine(Path.GetTempPath(), "hydra-start-" + Guid.NewGuid().ToString("N"));
            var otherTestsStore = PlutoStore.GetValue(null);
            try
            {
                var licence = Assert.IsType<WebPageViewModel>(Assert.IsType<WebPage>(Start(root)).BindingContext);
                Assert.True(licence.IsAccepting);
                licence.CheckBoxTapCommand.Execute(null);
                licence.AgreeTapCommand.Execute(null);
                Assert.True(AndroidHost.RunUntil(() => Current is UserRegistrationPage, Timeout));

                var signUp = Assert.IsType<UserRegistrationPageViewModel>(Assert.IsType<UserRegistrationPage>(Start(root)).BindingContext);
                signUp.UserName.Value = "Ann Lee";
                signUp.UserDesignation.Value = "Engineer";
                signUp.UserOrganization.Value = "Fire Systems Ltd";
                signUp.UserEmail.Value = "ann.lee@example.com";
                signUp.UserMobileNumber.Value = "5550100";
                signUp.GetStartedCommand.Execute(null);
                Assert.True(AndroidHost.RunUntil(() => Current is HomeProjectPanel, Timeout));
                AssertHomeLoadsUser(Current);

                AssertHomeLoadsUser(Start(root));
            }
            finally
            {
                DataPersistence.PersistenceInstance.ReleaseConnection();
                PlutoStore.SetValue(null, otherTestsStore);
                Directory.Delete(root, true);
            }
        }
    }
}
