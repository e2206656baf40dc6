using System.Threading.Tasks;

namespace HydraCrossPlatform.Navigation
{
    /// <summary>
    /// Alerts, confirmations, the busy indicator and toasts for the view models.
    /// </summary>
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);

        /// <summary>
        /// True when the first button is pressed.
        /// </summary>
        Task<bool> ConfirmAlertAsync(string message, string title, string okButtonLabel, string cancelButtonLabel);

        void ShowLoading();

        void HideLoading();

        void ShowToast(string message);

        void Alert(string message);
    }
}
