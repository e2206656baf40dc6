/*
 * Builds the list row used when filtering by output device type: a single-row grid holding a
 * checkbox and a label, wrapped in a ViewCell. The checkbox and label bind to the row item's
 * IsFilterChecked and FilterText, while a tap on the checkbox runs a command taken from the page's
 * own view model.
 */
using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CheckBox = HydraCrossPlatform.Controls.CheckBox;

namespace HydraCrossPlatform.Views
{
    public partial class FilterDeviceListPage : CustomContentPage
    {
        private ViewCell LoadByOutputDeviceTypeTemplate()
        {
            var byOutputDeviceTypeDetailsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Four columns: a 5-unit left margin, an auto-sized checkbox column, a 20-unit gap,
            // then the label filling the remaining width. Columns 0 and 2 stay empty.
            byOutputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            byOutputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            byOutputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            byOutputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            byOutputDeviceTypeDetailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var chkBoxOutputDeviceType = new CheckBox
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // Two-way binding, so toggling the checkbox writes back to the row item's
            // IsFilterChecked.
            chkBoxOutputDeviceType.SetBinding(CheckBox.CheckedProperty, new Binding("IsFilterChecked", BindingMode.TwoWay));
            Grid.SetColumn(chkBoxOutputDeviceType, 1);

            var outputDeviceTypeTapGesture = new TapGestureRecognizer();
            // The binding source is the page, so the command comes from the page's BindingContext
            // instead of the row item, which is the cell's context.
            outputDeviceTypeTapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ByOutputDeviceItemSelectedCommand", source: this));
            // The "." path passes the whole row item as the command parameter.
            outputDeviceTypeTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            chkBoxOutputDeviceType.GestureRecognizers.Add(outputDeviceTypeTapGesture);
            byOutputDeviceTypeDetailsGrid.Children.Add(chkBoxOutputDeviceType);

            var lblOutputDeviceTypeFilter = new CustomLabel();
            Grid.SetRow(lblOutputDeviceTypeFilter, 0);
            Grid.SetColumn(lblOutputDeviceTypeFilter, 3);
            lblOutputDeviceTypeFilter.SetBinding(Label.TextProperty, "FilterText");
            lblOutputDeviceTypeFilter.HorizontalOptions = LayoutOptions.FillAndExpand;
            lblOutputDeviceTypeFilter.VerticalOptions = LayoutOptions.Center;
            lblOutputDeviceTypeFilter.Style = FindStyle("VeryLightAndMediumLabelStyle");
            byOutputDeviceTypeDetailsGrid.Children.Add(lblOutputDeviceTypeFilter);

            return new ViewCell { View = byOutputDeviceTypeDetailsGrid };
        }
    }
}
