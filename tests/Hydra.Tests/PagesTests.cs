/*
 * Opens every page the NavigationService maps from a view model, one after another on a started
 * phone, and gathers all problems before failing once with the whole list. Each page type comes
 * from NavigationService's private static GetPageTypeForViewModel, called by reflection. The page
 * is created and bound on the UI thread, pushed without animation, checked for named element
 * fields left unset, then popped back to home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using HydraCrossPlatform.Navigation;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.ViewModels.Base;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace Hydra.Tests
{
    [Collection("Android host")]
    public class PagesTests
    {
        /// <summary>
        /// Every view model the NavigationService maps to a page gets its page, made as the
        /// NavigationService makes it: the page opens on the app's navigation stack with the view
        /// model bound, and every element its code-behind names is there.
        /// </summary>
        [Fact]
        public void EveryMappedPageOpensWithItsViewModelAndNamedElements()
        {
            using var phone = new TestPhone();
            phone.StartAtHome();
            var navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);

            // If this private method is renamed or its signature changes, this is null and every
            // view model ends up in failures.
            MethodInfo pageTypeFor = typeof(NavigationService).GetMethod("GetPageTypeForViewModel", BindingFlags.NonPublic | BindingFlags.Static);
            // Concrete ViewModelBase subclasses whose names end in ViewModel, sorted by name so
            // failures are listed in a stable order.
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
                        // Registered view models come from the locator and the rest from their
                        // parameterless constructor, as the navigation service makes them.
                        var viewModel = ViewModelLocator.Instance.Resolve(viewModelType) ?? Activator.CreateInstance(viewModelType);
                        var opened = (Page)Activator.CreateInstance(pageType);
                        opened.BindingContext = viewModel;
                        await navigation.PushAsync(opened, false);
                        // page is set only after the push completes, so the wait below also covers
                        // the push itself.
                        page = opened;
                    });
                    if (!AndroidHost.RunUntil(() => page != null && navigation.CurrentPage == page, TestPhone.Timeout))
                    {
                        failures.Add(viewModelType.Name + ": page not shown");
                        continue;
                    }
                    // Fields declared on the page type whose type is an Element stand for named
                    // elements; one still null means that element was not created.
                    var missing = pageType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) == null)
                        .Select(f => f.Name).ToList();
                    if (missing.Count > 0)
                    {
                        failures.Add(pageType.Name + " lacks " + string.Join(", ", missing));
                    }
                    // Popping returns the stack to home before the next page is pushed.
                    Device.BeginInvokeOnMainThread(async () => await navigation.PopAsync(false));
                    AndroidHost.RunUntil(() => navigation.CurrentPage != page, TestPhone.Timeout);
                }
                catch (Exception ex)
                {
                    // MethodInfo.Invoke wraps exceptions in TargetInvocationException, so the
                    // inner exception is reported when there is one.
                    failures.Add(viewModelType.Name + ": " + (ex.InnerException ?? ex));
                }
            }
            Assert.True(failures.Count == 0, string.Join(System.Environment.NewLine, failures));
            // The count guards the scan itself: exactly 40 view models must be found, so dropping
            // some from it fails the test.
            Assert.Equal(40, viewModelTypes.Count);
        }
    }
}
