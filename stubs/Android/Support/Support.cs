// Stand-in for the Android support libraries the Android parts use: AppCompat (with PopupMenu,
// shown on AndroidHost.PopupMenus), the v4 compat helpers, FileProvider and Snackbar (shown on
// AndroidHost.Snackbars).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace Android.Support.V7.Widget
{
    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// A menu anchored to a view; Show puts it on AndroidHost.PopupMenus and the host chooses an
    /// item with PerformItemClick, as a tap would.
    /// </summary>
    public class PopupMenu : Java.Lang.Object
    {
        readonly PopupMenuItems menu = new PopupMenuItems();

        /// <summary>
        /// Context and gravity are dropped here; Android's PopupMenu uses the gravity to place the
        /// menu against its anchor.
        /// </summary>
        public PopupMenu(Context context, View anchor, int gravity)
        {
            Anchor = anchor;
        }

        public View Anchor { get; }

        public IMenu Menu => menu;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show()
        {
            AndroidHost.Show(this);
        }

        public void Dismiss()
        {
            AndroidHost.Hide(this);
        }

        public void PerformItemClick(int index)
        {
            Dismiss();
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, menu.GetItem(index)));
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        sealed class PopupMenuItems : Java.Lang.Object, IMenu
        {
            readonly List<Item> items = new List<Item>();

            public IMenuItem Add(string title)
            {
                // Each item's id is its position in the menu (0, 1, 2, ...), unlike Android, where
                // Add(title) gives every item the id 0.
                var item = new Item(items.Count, new Java.Lang.String(title));
                items.Add(item);
                return item;
            }

            public IMenuItem GetItem(int index) => items[index];

            public int Size() => items.Count;
        }

        sealed class Item : Java.Lang.Object, IMenuItem
        {
            public Item(int id, Java.Lang.ICharSequence title)
            {
                ItemId = id;
                TitleFormatted = title;
            }

            public int ItemId { get; }

            public Java.Lang.ICharSequence TitleFormatted { get; private set; }

            public IMenuItem SetTitle(Java.Lang.ICharSequence title)
            {
                TitleFormatted = title;
                return this;
            }
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return activity.ShouldShowRequestPermissionRationale(permission);
        }

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }

        public static Drawable GetDrawable(Context context, int id)
        {
            return context.Resources.GetDrawable(id);
        }
    }

    public static class FileProvider
    {
        /// <summary>
        /// A content URI under the provider's authority for a file in shared storage.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            // The URI path is the file's path relative to AndroidHost.StorageRoot, with no check;
            // Android's FileProvider builds it from a configured root's name and throws
            // IllegalArgumentException for a file outside every configured root.
            var path = System.IO.Path.GetRelativePath(AndroidHost.StorageRoot, file.AbsolutePath).Replace('\\', '/');
            return Android.Net.Uri.Parse("content://" + authority + "/" + path);
        }
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>
    /// A message at the bottom of the screen with an optional action; Show puts it on
    /// AndroidHost.Snackbars and the host taps the action with PerformAction.
    /// </summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;
        Action<View> action;

        Snackbar(View view, string text)
        {
            Text = text;
            View = new Android.Widget.FrameLayout(view.Context);
        }

        public string Text { get; }

        public string ActionText { get; private set; }

        public View View { get; }

        /// <summary>
        /// The duration is ignored, so the bar stays on AndroidHost.Snackbars until it is
        /// dismissed; Android hides a short or long one by itself.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration)
        {
            return new Snackbar(view, text);
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            ActionText = text;
            action = clickHandler;
            return this;
        }

        public void Show()
        {
            AndroidHost.Show(this);
        }

        public void Dismiss()
        {
            AndroidHost.Hide(this);
        }

        public void PerformAction()
        {
            Dismiss();
            action?.Invoke(View);
        }
    }
}
