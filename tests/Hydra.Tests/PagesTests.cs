using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using HydraCrossPlatform;
using HydraCrossPlatform.DependencyServices;
using HydraCrossPlatform.Droid.DependencyServices;
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    [Collection("Android host")]
    public class PagesTests
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Starts Xamarin.Forms and the app as MainActivity does, for a registered user who
        /// accepted the licence; the stores are opened beforehand, as SplashActivity does.
        /// </summary>
        class HostActivity : FormsAppCompatActivity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                Forms.Init(this, savedInstanceState);
                CrossCurrentActivity.Current.Init(this, savedInstanceState);
                LoadApplication(new App(true, true));
            }
        }

        /// <summary>
        /// Every view model the NavigationService maps to a page gets its page, made as the
        /// NavigationService makes it: the page opens on the app's navigation stack with the view
        /// model bound, and every element its code-behind names is there.
        /// </summary>
        [Fact]
        public void EveryMappedPageOpensWithItsViewModelAndNamedElements()
        {
            var root = Path.Combine(Path.GetTempPath(), "hydra-pages-" + Guid.NewGuid().ToString("N"));
            AndroidHost.Start(root);
            try
            {
                StoreSetup.OpenHydra(root);
                StoreSetup.OpenPluto(root);
                DependencyService.Register<INativeSnackBarPopup, NativeSnackBarPopup>();
                AndroidHost.Launch(typeof(HostActivity));
                var navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);
                Assert.True(AndroidHost.RunUntil(() => navigation.CurrentPage.GetType().Name == "HomeProjectPanel", Timeout));

                MethodInfo pageTypeFor = typeof(NavigationService).GetMethod("GetPageTypeForViewModel", BindingFlags.NonPublic | BindingFlags.Static);
                var viewModelTypes = typeof(ViewModelBase).Assembly.GetTypes()
                    .Where(t => typeof(ViewModelBase).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("ViewModel"))
                    .OrderBy(t => t.Name).ToList();
                var failures = new List<string>();
                foreach (Type viewModelType in viewModelTypes)
                {
                    try
                    {
                        var pageType = (Type)pageTypeFor.Invoke(null, new object[] { viewModelType });
                        Page page = null;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var viewModel = ViewModelLocator.Instance.Resolve(viewModelType) ?? Activator.CreateInstance(viewModelType);
                            var opened = (Page)Activator.CreateInstance(pageType);
                            opened.BindingContext = viewModel;
                            await navigation.PushAsync(opened, false);
                            page = opened;
                        });
                        if (!AndroidHost.RunUntil(() => page != null && navigation.CurrentPage == page, Timeout))
                        {
                            failures.Add(viewModelType.Name + ": page not shown");
                            continue;
                        }
                        var missing = pageType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) == null)
                            .Select(f => f.Name).ToList();
                        if (missing.Count > 0)
                        {
                            failures.Add(pageType.Name + " lacks " + string.Join(", ", missing));
                        }
                        Device.BeginInvokeOnMainThread(async () => await navigation.PopAsync(false));
                        AndroidHost.RunUntil(() => navigation.CurrentPage != page, Timeout);
                    }
                    catch (Exception ex)
                    {
                        failures.Add(viewModelType.Name + ": " + (ex.InnerException ?? ex));
                    }
                }
                Assert.True(failures.Count == 0, string.Join(System.Environment.NewLine, failures));
                Assert.Equal(40, viewModelTypes.Count);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
