using System.Windows.Input;
using Xamarin.Forms;

namespace HydraCrossPlatform.Controls
{
    /// <summary>
    /// Abstract class for a button used in a TabBar.
    /// </summary>
    public abstract class TabButton : ContentView
    {
        /// <summary>
        /// Text to display on the tabbar button.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                nameof(Text),
                typeof(string),
                typeof(TabButton),
                string.Empty);

        /// <summary>
        /// Color of the text.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(
                    nameof(TextColor),
                    typeof(Color),
                    typeof(TabButton),
                    Color.Black);

        /// <summary>
        /// Size of the text.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(
                    nameof(TextSize),
                    typeof(float),
                    typeof(TabButton),
                    16f);

        /// <summary>
        /// Color of the text when the button is selected.
        /// </summary>
        public static readonly BindableProperty SelectedTextColorProperty =
            BindableProperty.Create(
                    nameof(SelectedTextColor),
                    typeof(Color),
                    typeof(TabButton),
                    Color.Black);

        /// <summary>
        /// Color of the selection.
        /// </summary>
        public static readonly BindableProperty SelectionColorProperty =
            BindableProperty.Create(
                nameof(SelectionColor),
                typeof(Color),
                typeof(TabButton),
                Color.Black);

        
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof(Command),
                typeof(ICommand),
                typeof(TabButton),
                null,
                BindingMode.OneWay,
                propertyChanged: OnTapCommandPropertyChanged);

        /// <summary>
        /// Plain field, not a bindable property, so Selected cannot be bound or styled; subclasses
        /// extend the setter to update visuals.
        /// </summary>
        private bool selected;

        public TabButton()
        {
            // Binds the button to itself so its XAML can bind to Text, TextColor and the other
            // properties directly.
            BindingContext = this;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Gets or sets the size of the text.
        /// </summary>
        /// <value>The size of the text.</value>
        public float TextSize
        {
            get => (float)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of the selection.
        /// </summary>
        /// <value>The color of the selection.</value>
        public Color SelectionColor
        {
            get => (Color)GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }



        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        /// <value>The color of the text.</value>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }



        /// <summary>
        /// Gets or sets the color of the text when this button is selected.
        /// </summary>
        /// <value>The color of the selected text.</value>
        public Color SelectedTextColor
        {
            get => (Color)GetValue(SelectedTextColorProperty);
            set => SetValue(SelectedTextColorProperty, value);
        }



        /// <summary>
        /// Gets or sets the command executed when this button is tapped.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Executes the command if it can be executed.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        public static void Execute(ICommand command)
        {
            if (command == null)
            {
                return;
            }

            if (command.CanExecute(null))
            {

                command.Execute(null);
            }
        }

        /// <summary>
        /// Binding property changed for property <see cref="Command"/>.
        /// </summary>
        /// <param name="bindable">This TabButton.</param>
        /// <param name="oldValue">Value before this change.</param>
        /// <param name="newValue">Value after this change.</param>
        private static void OnTapCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TabButton tabButton)
            {
                if (newValue is ICommand value)
                {
                    // Sets the same value again through the property; it adds no behaviour beyond
                    // the binding itself.
                    tabButton.Command = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this button is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        public virtual bool Selected
        {
            get => selected;

            set => selected = value;
        }
    }
}
