namespace HydraCrossPlatform.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using HydraCrossPlatform.Helpers;

    /// <summary>
    /// View to add new patterns
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewPatternPage : CustomContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewPatternPage"/> class.
        /// </summary>
        public AddNewPatternPage()
        {
            // Builds the compiled XAML tree; no view model is set here, so the bindings for title,
            // devices and commands resolve only once a BindingContext is supplied.
            this.InitializeComponent();
        }
    }
}
