/*
 * Builds the list cell for one pattern on the panel details page: a white grid with fixed padding
 * around two stacked labels, the pattern name above and the device count below. Both label texts
 * are bound by path, so each cell shows whichever item the list assigns as its binding context.
 */
using HydraCrossPlatform.Helpers;
using Xamarin.Forms;

namespace HydraCrossPlatform.Views
{
    public partial class PanelDetailsPage : CustomContentPage
    {
        private ViewCell CreatePatternCell()
        {
            var grid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // Rows 0 and 4 add 10 units of top and bottom padding, and the star row 2 takes any
            // leftover height, pushing the name towards the top and the count towards the bottom.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            // Columns 0 and 2 are 20-unit side margins, so the labels sit only in column 1.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            var patternNameLabel = new Label
            {
                Style = FindStyle("MediumBoldLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(patternNameLabel, 1);
            Grid.SetColumn(patternNameLabel, 1);
            patternNameLabel.SetBinding(Label.TextProperty, new Binding("PatternName", BindingMode.TwoWay));
            grid.Children.Add(patternNameLabel);

            var deviceCountLabel = new Label
            {
                Style = FindStyle("MidMediumGrayLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // Row 3 is auto-sized, so the count sits directly above the bottom padding.
            Grid.SetRow(deviceCountLabel, 3);
            Grid.SetColumn(deviceCountLabel, 1);
            deviceCountLabel.SetBinding(Label.TextProperty, new Binding("DeviceCount", BindingMode.TwoWay));
            grid.Children.Add(deviceCountLabel);

            return new ViewCell { View = grid };
        }
    }
}
