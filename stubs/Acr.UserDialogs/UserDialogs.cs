// Stand-in for Acr.UserDialogs: toasts, action sheets, alerts, prompts and the loading message,
// built as Android stand-in dialogs on the top activity, on the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs.Builders;
using Android.App;
using Android.OS;
using Android.Widget;

namespace Acr.UserDialogs
{
    public enum InputType
    {
        Default,
        Email,
        Name,
        Number,
        DecimalNumber,
        NumericPassword,
        Password,
        Phone,
        Url,
    }

    public class ActionSheetOption
    {
        /// <summary>
        /// The item icon is ignored in this stub, while the ActionSheetOption in Acr.UserDialogs
        /// keeps it as ItemIcon.
        /// </summary>
        public ActionSheetOption(string text, Action action = null, string itemIcon = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }

        public Action Action { get; set; }
    }

    public class ActionSheetConfig
    {
        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }

        public ActionSheetOption Cancel { get; set; }

        public ActionSheetOption Destructive { get; set; }

        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null)
        {
            Cancel = new ActionSheetOption(text ?? DefaultCancelText, action, icon);
            return this;
        }

        public ActionSheetConfig SetDestructive(string text = null, Action action = null, string icon = null)
        {
            Destructive = new ActionSheetOption(text, action, icon);
            return this;
        }
    }

    public class AlertConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;

        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;

        public string CancelText { get; set; } = DefaultCancelText;

        public Action<bool> OnAction { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }

        public string Text { get; }

        public string Value => Text;
    }

    public class PromptConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;

        public string CancelText { get; set; } = DefaultCancelText;

        public string Text { get; set; }

        public string Placeholder { get; set; }

        public int? MaxLength { get; set; }

        public InputType InputType { get; set; } = InputType.Default;

        public Action<PromptResult> OnAction { get; set; }

        public PromptConfig SetTitle(string title) { Title = title; return this; }

        public PromptConfig SetMessage(string message) { Message = message; return this; }

        public PromptConfig SetOkText(string text) { OkText = text; return this; }

        public PromptConfig SetCancelText(string text) { CancelText = text; return this; }

        public PromptConfig SetText(string text) { Text = text; return this; }

        public PromptConfig SetPlaceholder(string placeholder) { Placeholder = placeholder; return this; }

        public PromptConfig SetMaxLength(int maxLength) { MaxLength = maxLength; return this; }

        public PromptConfig SetInputMode(InputType inputType) { InputType = inputType; return this; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class DisposableAction : IDisposable
    {
        readonly Action action;

        public DisposableAction(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            action();
        }
    }

    public interface IUserDialogs
    {
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        IDisposable Toast(ToastConfig config);

        IDisposable ActionSheet(ActionSheetConfig config);

        IDisposable Alert(string message, string title = null, string okText = null);

        void ShowLoading(string title = null);

        void HideLoading();

        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        static IUserDialogs instance;

        public static IUserDialogs Instance => instance
            ?? throw new ArgumentException("[Acr.UserDialogs] In android, you must call UserDialogs.Init(Activity) from your first activity OR UserDialogs.Init(App) from your custom application OR provide a factory function to get the current top activity via UserDialogs.Init(() => supply top activity)");

        public static void Init(Activity activity)
        {
            instance = new UserDialogsImpl(() => AndroidHost.CurrentActivity ?? activity);
        }

        public static void Init(Func<Activity> topActivityFactory)
        {
            instance = new UserDialogsImpl(topActivityFactory);
        }
    }

    class UserDialogsImpl : IUserDialogs
    {
        readonly Func<Activity> topActivity;
        Dialog loading;

        public UserDialogsImpl(Func<Activity> topActivity)
        {
            this.topActivity = topActivity;
        }

        IDisposable Show(Func<Activity, Dialog> build)
        {
            Dialog dialog = null;
            var activity = topActivity();
            activity.RunOnUiThread(() =>
            {
                dialog = build(activity);
                dialog.Show();
            });
            return new DisposableAction(() => activity.RunOnUiThread(() => dialog?.Dismiss()));
        }

        /// <summary>
        /// In this stub, dismissTimer is ignored and every toast is a long Android Toast. Disposing
        /// the result does nothing, unlike Acr.UserDialogs, whose toast uses the duration and can
        /// be dismissed early.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            var activity = topActivity();
            activity.RunOnUiThread(() => Android.Widget.Toast.MakeText(activity, title, ToastLength.Long).Show());
            return new DisposableAction(() => { });
        }

        public IDisposable Toast(ToastConfig config) => Toast(config.Message);

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            return Show(activity =>
            {
                var texts = new string[config.Options.Count];
                for (var i = 0; i < texts.Length; i++)
                    texts[i] = config.Options[i].Text;
                var builder = new AlertDialog.Builder(activity).SetTitle(config.Title)
                    .SetItems(texts, (s, e) => config.Options[e.Which].Action?.Invoke());
                if (config.Cancel != null)
                    builder.SetNegativeButton(config.Cancel.Text, (s, e) => config.Cancel.Action?.Invoke());
                if (config.Destructive != null)
                    builder.SetPositiveButton(config.Destructive.Text, (s, e) => config.Destructive.Action?.Invoke());
                var dialog = builder.Create();
                dialog.CancelEvent += (s, e) => config.Cancel?.Action?.Invoke();
                return dialog;
            });
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            var config = new AlertConfig { Message = message, Title = title, OkText = okText ?? AlertConfig.DefaultOkText };
            return Show(activity => new AlertBuilder().Build(activity, config));
        }

        /// <summary>
        /// The loading message stays on screen, not cancellable, until HideLoading.
        /// </summary>
        public void ShowLoading(string title = null)
        {
            var activity = topActivity();
            activity.RunOnUiThread(() =>
            {
                loading?.Dismiss();
                var builder = new AlertDialog.Builder(activity).SetMessage(title ?? "Loading").SetCancelable(false);
                loading = builder.Show();
            });
        }

        public void HideLoading()
        {
            topActivity().RunOnUiThread(() =>
            {
                loading?.Dismiss();
                loading = null;
            });
        }

        /// <summary>
        /// A dialog with an EditText to type into; OK answers its text (cut to MaxLength).
        /// </summary>
        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            // In this stub, Placeholder and InputType are never applied to the EditText. MaxLength
            // does not stop typing; it only cuts the answered text, so with MaxLength 3, typing
            // "abcdef" answers "abc". Acr.UserDialogs instead sets the hint, the input type and a
            // length filter on the field.
            var tcs = new TaskCompletionSource<PromptResult>();
            var disp = Show(activity =>
            {
                var input = new EditText(activity) { Text = config.Text };
                string Text() => config.MaxLength.HasValue && input.Text?.Length > config.MaxLength ? input.Text.Substring(0, config.MaxLength.Value) : input.Text ?? "";
                void Answer(bool ok)
                {
                    var result = new PromptResult(ok, Text());
                    config.OnAction?.Invoke(result);
                    tcs.TrySetResult(result);
                }
                var dialog = new AlertDialog.Builder(activity).SetTitle(config.Title).SetMessage(config.Message).SetView(input)
                    .SetPositiveButton(config.OkText, (s, e) => Answer(true))
                    .SetNegativeButton(config.CancelText, (s, e) => Answer(false))
                    .Create();
                dialog.CancelEvent += (s, e) => Answer(false);
                return dialog;
            });
            cancelToken?.Register(() =>
            {
                disp.Dispose();
                tcs.TrySetCanceled();
            });
            return tcs.Task;
        }
    }
}

namespace Acr.UserDialogs.Builders
{
    public class AlertBuilder
    {
        public Dialog Build(Activity activity, AlertConfig config)
        {
            return new AlertDialog.Builder(activity).SetCancelable(false).SetTitle(config.Title).SetMessage(config.Message)
                .SetPositiveButton(config.OkText, (s, e) => config.OnAction?.Invoke())
                .Create();
        }
    }

    public class ConfirmBuilder
    {
        public Dialog Build(Activity activity, ConfirmConfig config)
        {
            return new AlertDialog.Builder(activity).SetCancelable(false).SetTitle(config.Title).SetMessage(config.Message)
                .SetPositiveButton(config.OkText, (s, e) => config.OnAction?.Invoke(true))
                .SetNegativeButton(config.CancelText, (s, e) => config.OnAction?.Invoke(false))
                .Create();
        }
    }
}
