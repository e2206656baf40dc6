/*
 * Builds the zone list's rows in code rather than XAML and assigns that builder as the list's item
 * template. Each row binds to one zone item. It shows a radio button tied two-way to the item's
 * IsSelected, a "Zone" header with an image, and a coloured description line. Tapping the radio
 * button runs ItemSelectedCommand from the page's own BindingContext, passing the row's item.
 * Named styles are resolved first from the page's resources, then from the application's.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Acr.UserDialogs;
using HydraCrossPlatform.Controls;
using Honeywell.EVVOTRO.Tools.DataAccess;

namespace HydraCrossPlatform.Views
{
    public partial class SelectZonePage : CustomContentPage
    {
        /// <summary>
        /// Initializes a new instance of the SelectZonePage class.
        /// </summary>
        public SelectZonePage()
        {
            // This must run first because it creates lstZones from the XAML; touching the list
            // before it would fail on a null field.
            InitializeComponent();
            // The factory runs for each cell the list creates, so every row gets its own set of
            // controls and bindings.
            lstZones.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }

        /// <summary>
        /// Builds the list row that shows one zone.
        /// </summary>
        private object LoadDataTemplate()
        {
            var rowGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            // Columns are a 5-unit left margin, an auto-sized radio button column, a 20-unit gap,
            // then all remaining width for the text; rows give 5 units of padding above and below
            // a stretching middle row.
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            var radioButton = new CustomRadioButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(radioButton, 1);
            Grid.SetRow(radioButton, 0);
            // Spanning all three rows centres the button over the full row height, padding
            // included.
            Grid.SetRowSpan(radioButton, 3);
            // TwoWay means a tap that checks the button writes IsSelected back to the zone item,
            // and item changes update the button.
            radioButton.SetBinding(CustomRadioButton.CheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));

            var tapGesture = new TapGestureRecognizer();
            // The cell's BindingContext is the zone item, so the command is reached through the
            // page's BindingContext instead; without a matching property the tap runs nothing.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: this));
            // "." passes the whole zone item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            radioButton.GestureRecognizers.Add(tapGesture);
            rowGrid.Children.Add(radioButton);

            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(contentGrid, 3);
            // Only the middle row holds content, so the 5-unit padding rows stay empty.
            Grid.SetRow(contentGrid, 1);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var headerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(headerLayout, 0);

            var lblZoneAddress = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // For example, an Address of 3 displays as "Zone 3".
            lblZoneAddress.SetBinding(Label.TextProperty, new Binding("Address", stringFormat: "Zone {0}"));
            // GetStyle may return null, which leaves the default style; the colour and font set
            // next are local values and override any matching style setters.
            lblZoneAddress.Style = GetStyle("LightAndLargeLabelStyle");
            lblZoneAddress.TextColor = Color.FromRgb(16, 16, 16);
            lblZoneAddress.FontFamily = "HoneywellSansRegularMedium";
            headerLayout.Children.Add(lblZoneAddress);

            var zoneImage = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            zoneImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));
            headerLayout.Children.Add(zoneImage);
            contentGrid.Children.Add(headerLayout);

            var lblZoneDescription = new CustomLabel();
            Grid.SetRow(lblZoneDescription, 1);
            // The description colour follows the item's LabelColor through the custom label's
            // bindable property.
            lblZoneDescription.SetBinding(CustomLabel.LabelTextColorProperty, new Binding("LabelColor", BindingMode.TwoWay));
            lblZoneDescription.SetBinding(Label.TextProperty, new Binding("Description"));
            lblZoneDescription.HorizontalOptions = LayoutOptions.FillAndExpand;
            lblZoneDescription.VerticalOptions = LayoutOptions.Center;
            lblZoneDescription.Style = GetStyle("LightAndMediumLabelStyle");
            lblZoneDescription.FontFamily = "HoneywellSansRegularBookLight";
            lblZoneDescription.TextColor = Color.FromRgb(96, 96, 96);
            contentGrid.Children.Add(lblZoneDescription);

            rowGrid.Children.Add(contentGrid);

            // The factory's return type is object, so the cell is returned untyped.
            return new ViewCell { View = rowGrid };
        }

        /// <summary>
        /// Page resources win over application resources for the same key. A missing key, or a
        /// value that isn't a Style, yields null, because "as" gives null on a type mismatch.
        /// </summary>
        private Style GetStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }
    }
}
