/*
 * Shows confirm and alert dialogs through the Acr.UserDialogs builders and turns each dialog's
 * button callback into an awaitable task. ConfirmAlertAsync and ShowAlertAsync build a config,
 * hook its OnAction to a TaskCompletionSource, and display it through Confirm or AlertExtension.
 * Both of those pass a builder delegate to Show, which builds and restyles the dialog on the UI
 * thread. Show returns a disposable that dismisses the dialog, and Cancel uses it when the
 * caller's token fires. The loading indicator calls go straight to UserDialogs.Instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.Support.V7.App;
using Acr.UserDialogs;
using Acr.UserDialogs.Builders;
using System.Threading.Tasks;
using System.Threading;
using HydraCrossPlatform.Services;
using HydraCrossPlatform.Droid.ControlRenderers.Extensions;
using Plugin.CurrentActivity;

namespace HydraCrossPlatform.Droid.DependencyServices
{
    public class AcrDialogExtension : IExtendedDialogService
    {
        /// <summary>
        /// Set once in the constructor from the activity that is current at that moment, so every
        /// later dialog is attached to that activity; it is null when that activity is not an
        /// AppCompatActivity.
        /// </summary>
        protected internal AppCompatActivity TopActivityFunc { get; set; }

        public AcrDialogExtension()
        {
            TopActivityFunc = CrossCurrentActivity.Current.Activity as AppCompatActivity;
        }
        [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
        public async Task<bool> ConfirmAlertAsync(string message, string title, string buttonLabel, string buttonLabel1, CancellationToken? cancelToken = null)
        {
            // The task completes with the pressed button's result (OK gives true, Cancel gives
            // false) or is cancelled through the token.
            var tcs = new TaskCompletionSource<bool>();

            var config = new ConfirmConfig
            {
                Message = message,
                Title = title,
                CancelText = buttonLabel1 ?? ConfirmConfig.DefaultCancelText,
                OkText = buttonLabel ?? ConfirmConfig.DefaultOkText
            };

            // The completion hook below replaces OnAction, so a config that already carries an
            // action is rejected rather than silently losing it.
            if (config.OnAction != null)
                throw new ArgumentException("No Action");

            config.OnAction = x => tcs.TrySetResult(x);
            var disp = this.Confirm(config);
            // Register returns null when no token is given, and using accepts null; the
            // registration is disposed once the await finishes, so a later cancellation no longer
            // dismisses anything.
            using (cancelToken?.Register(() => this.Cancel(disp, tcs)))
            {
                return await tcs.Task;
            }
        }

        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
        public async Task ShowAlertAsync(string message, string title, string buttonLabel, CancellationToken? cancelToken = null)
        {
            // There is no result to report, so the task completes with null when OK is pressed.
            var tcs = new TaskCompletionSource<object>();

            var config = new AlertConfig
            {
                Message = message,
                Title = title,
                OkText = buttonLabel ?? AlertConfig.DefaultOkText
            };

            if (config.OnAction != null)
                throw new ArgumentException("No Action");

            config.OnAction = () => tcs.TrySetResult(null);
            var disp = this.AlertExtension(config);
            using (cancelToken?.Register(() => this.Cancel(disp, tcs)))
            {
                await tcs.Task;
            }
        }

        public void ShowLoading(string message)
        {
            UserDialogs.Instance.ShowLoading(message);
        }

        public IDisposable Confirm(ConfirmConfig config)
        {
            var activity = TopActivityFunc;
            return this.Show(activity, () => new ConfirmBuilder().Build(activity, config));
        }

        /// <summary>
        /// Dialog creation must happen on the UI thread, so the builder runs inside RunOnUiThread
        /// and this method may return before the dialog exists.
        /// </summary>
        protected virtual IDisposable Show(Activity activity, Func<Dialog> dialogBuilder)
        {
            Dialog dialog = null;
            activity.RunOnUiThread(() =>
            {
                dialog = dialogBuilder();
                // The title bar is requested off before Show, because a window feature cannot be
                // requested once the dialog's content is shown.
                dialog.Window.RequestFeature(Android.Views.WindowFeatures.NoTitle);
                dialog.Show();
                
                // The views are looked up only after Show, when the dialog layout has been
                // inflated; each one found is passed to the SetTypeFace extension and missing ones
                // are skipped.
                global::Android.Widget.TextView dialogMessage = dialog.FindViewById<global::Android.Widget.TextView>(Resource.Id.alertTitle);
                if (dialogMessage != null)
                {
                    dialogMessage.SetTypeFace();
                }

                global::Android.Widget.TextView dialogHeader = dialog.FindViewById<global::Android.Widget.TextView>(Android.Resource.Id.Message);
                if (dialogHeader != null)
                {
                    dialogHeader.SetTypeFace();
                }

                // In Android's alert layout Button2 is the negative button and Button1 the
                // positive one.
                global::Android.Widget.Button negativeButton = dialog.FindViewById<global::Android.Widget.Button>(Android.Resource.Id.Button2);
                if (negativeButton != null)
                {
                    negativeButton.SetTypeFace();
                }

                global::Android.Widget.Button positiveButton = dialog.FindViewById<global::Android.Widget.Button>(Android.Resource.Id.Button1);
                if (positiveButton != null)
                {
                    positiveButton.SetTypeFace();
                }
            });

            // Dismissal is posted back to the UI thread and reads the dialog variable when it
            // runs, not when the disposable is created.
            return new DisposableAction(() => activity.RunOnUiThread(dialog.Dismiss));
        }

        public IDisposable AlertExtension(AlertConfig config)
        {
            var activity = TopActivityFunc;
            return this.Show(activity, () => new AlertBuilder().Build(activity, config));
        }

        /// <summary>
        /// The dialog is dismissed first and then the task is cancelled, so an awaiting caller gets
        /// a TaskCanceledException; TrySetCanceled does nothing if a button already completed the
        /// task.
        /// </summary>
        void Cancel<TResult>(IDisposable disp, TaskCompletionSource<TResult> tcs)
        {
            disp.Dispose();
            tcs.TrySetCanceled();
        }
    }
}
