using System;
using Android.App;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Views;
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
        /// The home, once it has appeared and loaded, holds the one user signed up.
        /// </summary>
        static void AssertHomeLoadsUser(Page page)
        {
            var home = Assert.IsType<HomeProjectPanelViewModel>(Assert.IsType<HomeProjectPanel>(page).BindingContext);
            Assert.True(AndroidHost.RunUntil(() => home.ListofUsers.Count == 1, TestPhone.Timeout));
        }
    }
}
