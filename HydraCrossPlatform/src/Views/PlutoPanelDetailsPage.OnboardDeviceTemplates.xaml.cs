/*
 * Builds the list-row templates for onboard input and output devices on the panel details page in
 * code instead of XAML. Both templates use the same white grid, with a state icon in column 1 and
 * a device name label in column 3, each bound to a property of the row's item. Input rows add the
 * icon first and output rows add the label first; the two sit in different cells, so this changes
 * only child order, not position. The label style is looked up by key each time a row is built,
 * from page resources first and then application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;

namespace HydraCrossPlatform.Views
{
    public partial class PlutoPanelDetailsPage : CustomContentPage
    {
        /// <summary>
        /// Resolved through FindStyle; if neither dictionary holds it, the label gets a null style
        /// and keeps its default look.
        /// </summary>
        private const string DeviceLabelStyleKey = "LightAndLargeLabelStyle";

        private DataTemplate CreateOnboardInputDeviceTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets its own
            // grid, icon and label, and the bindings resolve against that cell's item.
            return new DataTemplate(() =>
            {
                Grid grid = CreateDeviceCellGrid();

                CustomImage stateIcon = CreateStateIcon();
                stateIcon.SetBinding(CustomImage.ImageNameProperty, new Binding("OnboardInputDeviceImage", BindingMode.OneWay));
                grid.Children.Add(stateIcon);

                Label nameLabel = CreateDeviceNameLabel();
                nameLabel.SetBinding(Label.TextProperty, new Binding("OnboardInputDeviceName", BindingMode.OneWay));
                grid.Children.Add(nameLabel);

                return new ViewCell { View = grid };
            });
        }

        private DataTemplate CreateOnboardOutputDeviceTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = CreateDeviceCellGrid();

                Label nameLabel = CreateDeviceNameLabel();
                nameLabel.SetBinding(Label.TextProperty, new Binding("OnboardOutputDeviceName", BindingMode.OneWay));
                grid.Children.Add(nameLabel);

                CustomImage stateIcon = CreateStateIcon();
                stateIcon.SetBinding(CustomImage.ImageNameProperty, new Binding("OnboardOutputDeviceImage", BindingMode.OneWay));
                grid.Children.Add(stateIcon);

                return new ViewCell { View = grid };
            });
        }

        private static Grid CreateDeviceCellGrid()
        {
            Grid grid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // For example, a 300-wide row with a 40-wide icon gives the name column 300 - 10 - 40
            // - 10 - 5 = 235.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            // Content goes only in the middle row, so vertical centering happens inside the 5-unit
            // top and bottom padding.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            return grid;
        }

        private static CustomImage CreateStateIcon()
        {
            CustomImage stateIcon = new CustomImage
            {
                AutomationId = "stateicon",
                Margin = new Thickness(5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(stateIcon, 1);
            Grid.SetColumn(stateIcon, 1);
            return stateIcon;
        }

        private Label CreateDeviceNameLabel()
        {
            Label nameLabel = new Label
            {
                Style = FindStyle(DeviceLabelStyleKey),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 1);
            Grid.SetColumn(nameLabel, 3);
            return nameLabel;
        }

        private Style FindStyle(string key)
        {
            object value;
            // A page entry wins even if it is not a Style: the cast then yields null and
            // application resources are never checked.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            // Application.Current is checked because the page may be built while no application is
            // set.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }
    }
}
