using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace HydraCrossPlatform.Services
{
    /// <summary>
    /// Dialog contract; ConfirmAlertAsync returns a bool from a two-button prompt, and ShowLoading
    /// and HideLoading are meant to be called in pairs.
    /// </summary>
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
    /// <summary>
    /// Separate confirmation contract declared alongside the main dialog service.
    /// </summary>
    public interface iosDialogService
        {
        Task<bool> ShowConfirmAsync(
                    string message,
                    string title,
                    string okButton,
                    string cancelButton,
                    CancellationToken? cancelToken = null);

        }

}
