/*
 * Builds the template cell for a zone row on the panel details page. It is a white grid holding
 * the zone name and a device count, both bound by property name to whatever object the list
 * assigns as the cell's binding context. A data trigger recolours the count when the bound
 * DeviceCount matches "0". GetStyle resolves the named label styles from the page's resources
 * before the application's.
 */
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class PanelDetailsPage : CustomContentPage
    {
        private ViewCell CreateZoneCell()
        {
            var grid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // Rows are 10-unit top padding, the name, a star filler that takes any spare height so
            // the two labels sit at top and bottom, the count, then 10-unit bottom padding.
            grid.RowDefinitions.Add(new RowDefinition { Height = 10 });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = 10 });
            // A fixed 20-unit left indent, after which the second column sizes to the wider label.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var zoneNameLabel = new Label
            {
                Style = GetStyle("MediumBoldLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(zoneNameLabel, 1);
            Grid.SetColumn(zoneNameLabel, 1);
            zoneNameLabel.SetBinding(Label.TextProperty, "ZoneFullName");
            grid.Children.Add(zoneNameLabel);

            var deviceCountLabel = new Label
            {
                Style = GetStyle("MidMediumGrayLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(deviceCountLabel, 3);
            Grid.SetColumn(deviceCountLabel, 1);
            deviceCountLabel.SetBinding(Label.TextProperty, "DeviceCountText", BindingMode.TwoWay);

            // The trigger compares the bound value with the string "0", and when it stops matching
            // the label returns to its style's colour.
            var noDevicesTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("DeviceCount"),
                Value = "0"
            };
            noDevicesTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = Color.FromHex("#606060")
            });
            deviceCountLabel.Triggers.Add(noDevicesTrigger);
            grid.Children.Add(deviceCountLabel);

            return new ViewCell { View = grid };
        }

        private Style GetStyle(string key)
        {
            object style;
            // Page resources win over application ones, and a key found in neither makes the
            // application indexer throw, while a non-Style value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out style))
                return (Style)style;
            return (Style)Application.Current.Resources[key];
        }
    }
}
