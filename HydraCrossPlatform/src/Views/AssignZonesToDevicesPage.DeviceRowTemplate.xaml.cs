/*
 * Builds in code the list cell for the assign-zones page: a ViewCell whose grid places a selection
 * checkbox, a three-row details block and a device image side by side, each bound to the row's
 * item. A tap on the checkbox runs a command on the page's binding context, with the row item as
 * parameter, while the checked state is also bound two-way to the item's selection flag. Label
 * styles are looked up by key in the application resources while the row is built.
 */
using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using CheckBox = HydraCrossPlatform.Controls.CheckBox;

namespace HydraCrossPlatform.Views
{
    public partial class AssignZonesToDevicesPage : CustomContentPage
    {
        /// <summary>
        /// Builds the list row that shows a device with its selection, description and assigned zone
        /// </summary>   
        internal object LoadDataTemplate()
        {
            var radioButtonTap = new TapGestureRecognizer();
            // The binding source is the page itself, so this path reaches the command on the
            // page's view model; the row's own item, which is the cell's context, is not where the
            // command is looked up.
            radioButtonTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RadioButtonTapCommand", source: this));
            // The path "." passes the whole row item as the parameter, so the command knows which
            // device was tapped.
            radioButtonTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var deviceCheckBox = new CheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                GestureRecognizers = { radioButtonTap }
            };
            // TwoWay lets a change to the checkbox write back into the item's selection flag,
            // alongside the tap command above.
            deviceCheckBox.SetBinding(CheckBox.CheckedProperty, new Binding("IsDeviceSelected", BindingMode.TwoWay));
            Grid.SetColumn(deviceCheckBox, 1);
            Grid.SetRow(deviceCheckBox, 0);
            // Spanning rows 0 to 2 covers both 10-unit margins as well as the content row, so the
            // checkbox is centred on the full cell height.
            Grid.SetRowSpan(deviceCheckBox, 3);

            var deviceAddressLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style) Application.Current.Resources["BoldAndLargeLabelStyle"]
            };
            // The format prefixes the bound address, so an address of 5 shows as "D5".
            deviceAddressLabel.SetBinding(Label.TextProperty, new Binding("DeviceModel.DeviceAddress", stringFormat: "D{0}"));

            var deviceTypeLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style) Application.Current.Resources["LightAndLargeLabelStyle"]
            };
            // Binds the item's MDeviceType value, shown beside the address in the first details
            // row.
            deviceTypeLabel.SetBinding(Label.TextProperty, new Binding("MDeviceType"));

            var deviceLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style) Application.Current.Resources["LightAndMediumLabelStyle"]
            };
            // The text colour comes from the item, so a change to LabelColor recolours the
            // description without rebuilding the row.
            deviceLabel.SetBinding(CustomLabel.LabelTextColorProperty, new Binding("LabelColor", BindingMode.TwoWay));
            deviceLabel.SetBinding(Label.TextProperty, new Binding("DeviceDescription"));
            // The description goes in the middle details row, under the address and type.
            Grid.SetRow(deviceLabel, 1);

            var assignedZoneLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style) Application.Current.Resources["VeryLightAndMediumLabelStyle"]
            };
            assignedZoneLabel.SetBinding(Label.TextProperty, new Binding("FormattedZoneDescription"));
            // The zone text takes the bottom details row.
            Grid.SetRow(assignedZoneLabel, 2);

            // The three equal star rows split the details height evenly between the address line,
            // the description and the zone text.
            var detailsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                    {
                        new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                    },
                Children =
                {
                    new StackLayout
                    {
                        // With no row set, this stack stays in row 0 and keeps the address and
                        // type on one horizontal line.
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            deviceAddressLabel,
                            deviceTypeLabel
                        }
                    },
                    deviceLabel,
                    assignedZoneLabel
                }
            };
            // Column 2 is the star column, so the details take whatever width the Auto-sized
            // checkbox and image columns leave.
            Grid.SetColumn(detailsGrid, 2);
            Grid.SetRow(detailsGrid, 1);

            var deviceImage = new CustomImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(deviceImage, 3);
            Grid.SetRow(deviceImage, 0);
            // Like the checkbox, the image spans all three outer rows, so it is centred vertically
            // against the whole cell.
            Grid.SetRowSpan(deviceImage, 3);
            deviceImage.SetBinding(CustomImage.ImageNameProperty, new Binding("DeviceImage"));

            // The 10-unit absolute rows and columns act as margins. For example, on a 360-wide row
            // with a 40-wide checkbox and a 50-wide image, the details column gets 360 - 20 - 40 -
            // 50 = 260.
            return new ViewCell
            {
                View = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    #region Rows
                    RowDefinitions =
                        {
                            new RowDefinition{Height = new GridLength(10, GridUnitType.Absolute)},
                            new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                            new RowDefinition{Height = new GridLength(10, GridUnitType.Absolute)}
                        },
                    #endregion
                    #region Columns
                    ColumnDefinitions =
                        {
                            new ColumnDefinition{ Width = new GridLength(10, GridUnitType.Absolute)},
                            new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                            new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                            new ColumnDefinition{Width = new GridLength(10, GridUnitType.Absolute)},
                        },
                    #endregion
                    Children =
                    {
                        deviceCheckBox,
                        detailsGrid,
                        deviceImage
                    }
                }
            };
        }
    }
}
