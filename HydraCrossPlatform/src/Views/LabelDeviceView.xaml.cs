/*
 * Builds, in code, a list cell template that shows one device per row, next to the page's
 * XAML-loaded content. Each cell is a white grid with thin fixed-size spacer rows and columns
 * around its content. The first content row holds a bold address label, a type label and an image.
 * The second content row holds a description whose text colour also comes from the bound item. All
 * values are bound by path against each item's binding context: DeviceModel.DeviceAddress,
 * MDeviceType, DeviceImage, LabelColor and DeviceDescription.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelDeviceView : CustomContentPage
    {
        public LabelDeviceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every row gets its own
        /// grid and controls and nothing is shared between rows.
        /// </summary>
        public DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

                // Rows 0 and 3 are 2-unit spacers and columns 0 and 4 are 5-unit margins, so
                // content sits in rows 1–2 and columns 1–3, with the star row and column taking
                // the leftover space.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Absolute) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Absolute) });

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) });

                var labelAddress = new Controls.CustomLabel()
                {
                    TextColor = new Color(0.062745101749897, 0.062745101749897, 0.062745101749897, 1.0),
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The format prefixes the address with D, so an address of 7 shows as "D7".
                labelAddress.SetBinding(Label.TextProperty, new Binding("DeviceModel.DeviceAddress", stringFormat: "D{0}"));
                labelAddress.SetValue(Grid.RowProperty, 1);
                labelAddress.SetValue(Grid.ColumnProperty, 1);

                grid.Children.Add(labelAddress);

                var labelType = new Controls.CustomLabel()
                {
                    TextColor = new Color(0.062745101749897, 0.062745101749897, 0.062745101749897, 1.0),
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                };
                labelType.SetBinding(Label.TextProperty, new Binding("MDeviceType", BindingMode.TwoWay));
                labelType.SetValue(Grid.RowProperty, 1);
                labelType.SetValue(Grid.ColumnProperty, 2);

                grid.Children.Add(labelType);

                var image = new Controls.CustomImage()
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                };
                image.SetValue(Grid.ColumnProperty, 3);
                image.SetValue(Grid.RowProperty, 1);
                // Spanning rows 1 and 2 in column 3 keeps the image beside both the header labels
                // and the description.
                image.SetValue(Grid.RowSpanProperty, 2);
                image.SetBinding(Controls.CustomImage.ImageNameProperty, new Binding("DeviceImage", BindingMode.TwoWay));
                grid.Children.Add(image);

                var labelText = new Controls.CustomLabel()
                {
                    FontSize=15,
                    HorizontalOptions =LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // The colour comes per item from LabelColor through CustomLabel's own property,
                // unlike the fixed TextColor on the labels above.
                labelText.SetBinding(Controls.CustomLabel.LabelTextColorProperty, new Binding("LabelColor", BindingMode.TwoWay));
                labelText.SetValue(Grid.RowProperty, 2);
                labelText.SetValue(Grid.ColumnProperty, 1);
                // Spanning columns 1 and 2 lets the description run under both the address and
                // type labels while staying left of the image.
                labelText.SetValue(Grid.ColumnSpanProperty, 2);
                labelText.SetBinding(Label.TextProperty, new Binding("DeviceDescription", BindingMode.TwoWay));
                grid.Children.Add(labelText);
                // A ListView item template has to produce a cell, so the grid is wrapped in a
                // ViewCell.
                return new ViewCell { View = grid };
            });
        }
    }
}
