using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// Kind of message passed to SetAlert.
    /// </summary>
    public enum MessageTypeEnum
    {
    }

    /// <summary>
    /// Base of the app's pages: tells the view model when its page appears and shows two-button
    /// alerts.
    /// </summary>
    public class CustomContentPage : ContentPage
    {
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ViewModelBase viewModel = BindingContext as ViewModelBase;
            if (viewModel != null)
            {
                await viewModel.OnPageAppeared();
            }
        }

        /// <summary>
        /// Shows the message on customPage, or on this page, and runs the command of the button
        /// pressed with the parameter.
        /// </summary>
        public virtual async void SetAlert(string title, string message, string leftButtonText, string rightButtonText, MessageTypeEnum messageType, Command leftCommand, Command rightCommand, object parameter = null, CustomContentPage customPage = null)
        {
            Page page = customPage ?? this;
            bool left = await page.DisplayAlert(title, message, leftButtonText, rightButtonText);
            Command command = left ? leftCommand : rightCommand;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
