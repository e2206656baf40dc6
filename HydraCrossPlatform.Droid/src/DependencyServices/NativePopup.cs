/*
 * Shows a native Android popup menu anchored to a Xamarin.Forms view. Each dictionary key becomes
 * a styled menu item, and a click invokes the action stored under the clicked item's title.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Xamarin.Forms.View;
using Plugin.CurrentActivity;
using Android.Runtime;
using Android.App;
using Android.Text.Style;
using AndroidNative = Android.Views;
using HydraCrossPlatform.PopupControl;
using Honeywell.EVVOTRO.Tools.DeviceCommunicator.DependencyServices.Native;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    class NativePopup : INativePopup
    {
        public void DisplayNativePopup(View viewRoot, Dictionary<string, Action> menus)
        {
            var activity = DependencyService.Get<IGetNativeResources>().GetResource<Activity>(ResourceName.Activity, out var error);

            // Nothing is shown when the activity could not be resolved.
            if (error == null)
            {
                // The Forms view's native renderer supplies the Android view the popup anchors to.
                var renderer = Platform.GetRenderer(viewRoot);
                
                var popup = new PopupMenu(new AndroidNative.ContextThemeWrapper(activity, Resource.Style.Theme_MyPopup), renderer.ViewGroup, (int)GravityFlags.End);

                // Items are added in the dictionary's key order, so index i in the loop below
                // refers to the i-th added key.
                foreach (var item in menus.Keys)
                {
                    popup.Menu.Add(item);
                }

                for (int i = 0; i < menus.Keys.Count; i++)
                {
                    var menu = popup.Menu.GetItem(i);

                    // The font asset is loaded again for every item.
                    Typeface tf = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "HoneywellSans-Medium.otf");
                    SpannableString spanStr = new SpannableString(menu.TitleFormatted.ToString());
                    // The span covers the whole title, so every item uses the font.
                    spanStr.SetSpan(new CustomTypefaceSpan("", tf), 0, spanStr.Length(), SpanTypes.InclusiveExclusive);

                    if (menu.TitleFormatted.ToString() == "Share Configuration File(Premium)")
                    {
                        // Index 24 is where "(Premium)" starts in this exact title, so only that
                        // suffix turns blue and underlined.
                        spanStr.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Blue), 24, spanStr.Length(), SpanTypes.InclusiveExclusive);
                        spanStr.SetSpan(new UnderlineSpan(), 24, spanStr.Length(), 0);
                    }
                    menu.SetTitle(spanStr);
                }

                // ToString drops the spans and yields the plain title again, so it matches the
                // original dictionary key.
                popup.MenuItemClick += (sender, e) =>
                {
                    var clickedMenu = e.Item.TitleFormatted.ToString();
                    if (menus.ContainsKey(clickedMenu))
                    {
                        menus[clickedMenu].Invoke();
                    }
                };

                popup.Show();
            }
        }
    }
}
