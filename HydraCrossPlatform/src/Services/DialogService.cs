/*
 * Declares two dialog contracts, one with alerts, confirmations and a loading indicator and one
 * with a single async confirm, plus DialogService, which implements IDialogService by forwarding
 * each call. None of the forwarding methods passes a cancellation token, so the optional tokens
 * stay null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using HydraCrossPlatform.Navigation;
using Xamarin.Forms;

namespace HydraCrossPlatform.Services
{
    public interface IExtendedDialogService
    {
        Task ShowAlertAsync(String message, string title,
            string buttonLabel,
            CancellationToken? cancelToken = null);

        Task<bool> ConfirmAlertAsync(String message, string title,
            string buttonLabel, string buttonLabel1,
            CancellationToken? cancelToken = null);
        void ShowLoading(string message);
        void HideLoading();

    }
    public interface iosDialogService
        {
        Task<bool> ShowConfirmAsync(
                    string message,
                    string title,
                    string okButton,
                    string cancelButton,
                    CancellationToken? cancelToken = null);

        }

    /// <summary>
    /// The view models' dialogs: alerts, confirmations and the busy indicator go through the
    /// platform's IExtendedDialogService, toasts and plain alerts through Acr.UserDialogs.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Looked up through DependencyService on every access rather than cached, so each call
        /// uses whatever implementation is registered at that moment.
        /// </summary>
        IExtendedDialogService Dialogs
        {
            get { return DependencyService.Get<IExtendedDialogService>(); }
        }

        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return Dialogs.ShowAlertAsync(message, title, buttonLabel);
        }

        public Task<bool> ConfirmAlertAsync(string message, string title, string okButtonLabel, string cancelButtonLabel)
        {
            // The result is whatever the platform dialog returns for the choice between the two
            // labelled buttons.
            return Dialogs.ConfirmAlertAsync(message, title, okButtonLabel, cancelButtonLabel);
        }

        public void ShowLoading()
        {
            // The loading indicator is shown without a message.
            Dialogs.ShowLoading(null);
        }

        public void HideLoading()
        {
            Dialogs.HideLoading();
        }

        public void ShowToast(string message)
        {
            UserDialogs.Instance.Toast(message);
        }

        public void Alert(string message)
        {
            UserDialogs.Instance.Alert(message);
        }
    }
}
