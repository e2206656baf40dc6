using System;
using Android.App;
using Android.Content;
using HydraCrossPlatform.Droid.Activities;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Views;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// The app started as Android starts it: the launcher opens SplashActivity, whose checks and
    /// start-up steps open MainActivity with the app.
    /// </summary>
    [Collection("Android host")]
    public class StartTests
    {
        /// <summary>
        /// A first run shows the licence; once it is accepted the next start asks the user to sign
        /// up, and once signed up the next start opens the home.
        /// </summary>
        [Fact]
        public void FirstPageFollowsTheKeptLicenceAndUser()
        {
            using var phone = new TestPhone();
            var licence = Assert.IsType<WebPageViewModel>(Assert.IsType<WebPage>(phone.Start()).BindingContext);
            Assert.True(licence.IsAccepting);
            licence.CheckBoxTapCommand.Execute(null);
            licence.AgreeTapCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is UserRegistrationPage, TestPhone.Timeout));

            var signUp = Assert.IsType<UserRegistrationPageViewModel>(Assert.IsType<UserRegistrationPage>(phone.Start()).BindingContext);
            signUp.UserName.Value = "Ann Lee";
            signUp.UserDesignation.Value = "Engineer";
            signUp.UserOrganization.Value = "Fire Systems Ltd";
            signUp.UserEmail.Value = "ann.lee@example.com";
            signUp.UserMobileNumber.Value = "5550100";
            signUp.GetStartedCommand.Execute(null);
            Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is HomeProjectPanel, TestPhone.Timeout));
            AssertHomeLoadsUser(TestPhone.Current);

            AssertHomeLoadsUser(phone.Start());
        }

        /// <summary>
        /// A start with the battery low warns first: Back leaves the warning up, and its OK goes
        /// on to the first page.
        /// </summary>
        [Fact]
        public void LowBatteryWarningStaysUntilOkThenTheStartGoesOn()
        {
            using var phone = new TestPhone();
            AndroidHost.BatteryPercent = 20;
            try
            {
                AppProcess.Start(phone.Root, phone.Pluto, phone.Hydra);
                AndroidHost.Launch(typeof(SplashActivity));
                Assert.True(AndroidHost.RunUntil(() => AndroidHost.Dialogs.Count == 1, TestPhone.Timeout));
                var warning = AndroidHost.Dialogs[0];
                Assert.Equal("The battery charge is low", warning.Title);

                AndroidHost.PressBack();
                AndroidHost.RunPending();
                Assert.Same(warning, Assert.Single(AndroidHost.Dialogs));

                warning.PerformClick(DialogButtonType.Positive);
                Assert.True(AndroidHost.RunUntil(() => TestPhone.Current is WebPage, TestPhone.Timeout));
            }
            finally
            {
                AndroidHost.BatteryPercent = 100;
            }
        }

        /// <summary>
        /// The home, once it has appeared and loaded, holds the one user signed up.
        /// </summary>
        static void AssertHomeLoadsUser(Page page)
        {
            var home = Assert.IsType<HomeProjectPanelViewModel>(Assert.IsType<HomeProjectPanel>(page).BindingContext);
            Assert.True(AndroidHost.RunUntil(() => home.ListofUsers.Count == 1, TestPhone.Timeout));
        }
    }
}
