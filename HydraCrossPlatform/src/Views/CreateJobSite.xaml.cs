/*
 * Builds the screen for creating a job site: the constructor loads the compiled XAML layout, and a
 * static helper constructs list rows for project types. Each row lays out, from left to right, a
 * label bound to the item's Name and an image bound to its ImageURL, at a fixed height.
 */
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    /// <summary>
    /// Hydra View - Interaction logic for CreateJobSite.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateJobSite : CustomContentPage
    {
        #region constructor

        public CreateJobSite()
        {
            InitializeComponent();
        }
        #endregion

        #region project type template

        /// <summary>
        /// Builds a project type row: the type's name followed by its image.
        /// </summary>
        private static ViewCell CreateProjectTypeCell()
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var nameLabel = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The path is resolved against each row's own binding context, so every cell shows the
            // name of the item it represents.
            nameLabel.SetBinding(Label.TextProperty, "Name");
            object labelStyle;
            // The shared style is applied only if the application and its resources exist and hold
            // this key; otherwise the label keeps the colours and alignment set above.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue("MediumLabelStyle", out labelStyle))
            {
                // If the resource is not a Style, this assigns null.
                nameLabel.Style = labelStyle as Style;
            }
            layout.Children.Add(nameLabel);

            var typeImage = new CustomImage
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The item's ImageURL feeds the custom control's ImageName property, not a standard
            // image source.
            typeImage.SetBinding(CustomImage.ImageNameProperty, "ImageURL");
            layout.Children.Add(typeImage);

            // ViewCell height is only honoured when the list uses uneven row heights.
            return new ViewCell
            {
                Height = 65d,
                View = layout
            };
        }
        #endregion
    }
}
