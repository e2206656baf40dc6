// Stand-in for android.app: activities with their lifecycle, the application, services and
// alert dialogs. Starting, binding and showing go through AndroidHost, which keeps what is
// running and what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>
        /// The application context of the running app.
        /// </summary>
        public static Context Context => AndroidHost.App;
    }

    /// <summary>
    /// An activity: created, started and resumed by AndroidHost when an intent names it, paused
    /// and stopped when another comes on top, destroyed after Finish.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        readonly FrameLayout content;
        readonly Dictionary<int, View> views = new Dictionary<int, View>();

        public Activity()
        {
            content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            views[content.Id] = content;
        }

        public Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        internal bool Resumed { get; set; }

        internal bool Stopped { get; set; }

        public Window Window { get; } = new Window();

        public Application Application => AndroidHost.App;

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// No layouts are packed in this stand-in: the content becomes one empty frame.
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            SetContentView(new FrameLayout(this));
        }

        public void SetContentView(View view)
        {
            content.RemoveAllViews();
            content.AddView(view);
        }

        /// <summary>
        /// The view with that id; a view an inflated layout would hold is made on first lookup.
        /// </summary>
        public View FindViewById(int id)
        {
            // Any id yields a view here, made as an empty FrameLayout and kept for later lookups;
            // on Android an id the content's hierarchy does not hold gives null.
            if (!views.TryGetValue(id, out var view))
                views[id] = view = new FrameLayout(this) { Id = id };
            return view;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return FindViewById(id) as T;
        }

        /// <summary>
        /// True once the user has turned the permission down.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            return AndroidHost.WasDenied(permission);
        }

        /// <summary>
        /// Asks the user, who answers as AndroidHost.UserAllowsPermissions says; the result comes
        /// to OnRequestPermissionsResult on the main thread.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = AndroidHost.AskUser(permissions);
            Looper.Main.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidHost.Activities.Start(this, intent, requestCode);
        }

        public void Finish()
        {
            AndroidHost.Activities.Finish(this);
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.Main.IsCurrentThread)
                action();
            else
                Looper.Main.Post(action);
        }
    }

    public abstract class Service : ContextWrapper
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual void OnCreate()
        {
        }

        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public virtual bool OnUnbind(Intent intent)
        {
            return false;
        }

        public virtual void OnTaskRemoved(Intent rootIntent)
        {
        }

        public virtual void OnDestroy()
        {
        }

        public void StopSelf()
        {
            AndroidHost.Services.Stop(GetType());
        }
    }

    public abstract class Dialog : Java.Lang.Object
    {
        protected Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public event EventHandler CancelEvent;

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public virtual void Show()
        {
            IsShowing = true;
            // Only an AlertDialog can be shown or dismissed in this stub, as the cast throws for
            // any other Dialog subclass; on Android every dialog can.
            AndroidHost.Show((AlertDialog)this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            AndroidHost.Hide((AlertDialog)this);
        }

        /// <summary>
        /// What Back does to a dialog that lets itself be cancelled.
        /// </summary>
        public void Cancel()
        {
            // This stub does nothing when the dialog is not cancelable; on Android, Cancel called
            // from code cancels the dialog anyway, and the flag only stops Back and touches
            // outside.
            if (!Cancelable)
                return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public abstract T FindViewById<T>(int id) where T : View;
    }

    /// <summary>
    /// A dialog on screen: title, message, an optional custom view (a prompt's EditText), up to
    /// three buttons or a list of items. The host answers it with PerformClick or PerformItemClick,
    /// as a tap would.
    /// </summary>
    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons;
        readonly EventHandler<DialogClickEventArgs> itemHandler;

        AlertDialog(Builder b) : base(b.Context)
        {
            Title = b.Title;
            Message = b.Message;
            View = b.View;
            Items = b.Items ?? new string[0];
            itemHandler = b.ItemHandler;
            buttons = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>(b.Buttons);
            SetCancelable(b.IsCancelable);
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public View View { get; }

        public IReadOnlyList<string> Items { get; }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// The text of a button, or null when the dialog has none there.
        /// </summary>
        public string ButtonText(DialogButtonType which)
        {
            return buttons.TryGetValue(which, out var b) ? b.text : null;
        }

        public void PerformClick(DialogButtonType which)
        {
            if (!buttons.TryGetValue(which, out var b))
                throw new InvalidOperationException("The dialog has no " + which + " button.");
            // The dialog is dismissed before the handler runs, so IsShowing is already false
            // inside it; on Android the click listener runs first and the dismissal follows.
            Dismiss();
            b.handler?.Invoke(this, new DialogClickEventArgs((int)which));
        }

        public void PerformItemClick(int index)
        {
            if (index < 0 || index >= Items.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            Dismiss();
            itemHandler?.Invoke(this, new DialogClickEventArgs(index));
        }

        public override T FindViewById<T>(int id)
        {
            // Only the custom view itself matches here; Android searches the dialog's whole view
            // tree, so in this stub the ids of views nested inside the custom view give null.
            return View != null && View.Id == id ? View as T : null;
        }

        public class Builder : Java.Lang.Object
        {
            internal readonly Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)> Buttons =
                new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context)
            {
                Context = context;
            }

            /// <summary>
            /// The theme id is ignored here; Android builds the dialog with that theme.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context { get; }
            internal string Title { get; private set; }
            internal string Message { get; private set; }
            internal View View { get; private set; }
            internal string[] Items { get; private set; }
            internal EventHandler<DialogClickEventArgs> ItemHandler { get; private set; }
            internal bool IsCancelable { get; private set; } = true;

            public Builder SetTitle(string title) { Title = title; return this; }

            public Builder SetMessage(string message) { Message = message; return this; }

            public Builder SetView(View view) { View = view; return this; }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                Items = items;
                ItemHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, text, handler);

            public Builder SetCancelable(bool cancelable) { IsCancelable = cancelable; return this; }

            public AlertDialog Create()
            {
                return new AlertDialog(this);
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons[which] = (text, handler);
                return this;
            }
        }
    }
}
