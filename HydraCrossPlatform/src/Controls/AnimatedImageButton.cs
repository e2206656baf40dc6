/*
 * Makes a Grid act as a button. The constructor attaches a tap recognizer whose command calls
 * OnTapped. OnTapped forwards the tap to the bindable Command with CommandParameter, honouring
 * IsEnabled and CanExecute.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// A grid of images and labels that acts as one button: a tap runs Command with
    /// CommandParameter.
    /// </summary>
    public class AnimatedImageButton : Grid
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(AnimatedImageButton), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create("CommandParameter", typeof(object), typeof(AnimatedImageButton), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public AnimatedImageButton()
        {
            // The recognizer's own command takes no parameter. OnTapped reads CommandParameter at
            // tap time, so later binding changes apply.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        void OnTapped()
        {
            // A disabled grid, a missing command or a false CanExecute makes the tap do nothing.
            // The same parameter goes to both CanExecute and Execute.
            if (IsEnabled && Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
