/*
 * Builds the row template for the input-device-type filter list. Each row is a ViewCell holding a
 * grid with a checkbox bound two-way to the item's IsFilterChecked and a label showing its
 * FilterText. Tapping the checkbox runs the page's ByInputDeviceItemSelectedCommand with that
 * row's item. Label styles are looked up in page resources first, then in application resources.
 */
using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using CheckBox = HydraCrossPlatform.Controls.CheckBox;

namespace HydraCrossPlatform.Views
{
    public partial class FilterDeviceListPage : CustomContentPage
    {
        private DataTemplate CreateInputDeviceTypeTemplate()
        {
            return new DataTemplate(() =>
            {
                var byInputDeviceTypeDetailsGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Columns are a 5-unit left margin, the checkbox column sized to its content, a
                // 20-unit gap, and the label column taking all remaining width.
                byInputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
                byInputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                byInputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                byInputDeviceTypeDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                byInputDeviceTypeDetailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var chkBoxInputDeviceType = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // TwoWay writes checkbox toggles straight back to the row item, independent of the
                // tap command.
                chkBoxInputDeviceType.SetBinding(CheckBox.CheckedProperty, new Binding("IsFilterChecked", BindingMode.TwoWay));
                Grid.SetColumn(chkBoxInputDeviceType, 1);

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ByInputDeviceItemSelectedCommand", source: this));
                // "." passes the whole row item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                chkBoxInputDeviceType.GestureRecognizers.Add(tapGesture);
                byInputDeviceTypeDetailsGrid.Children.Add(chkBoxInputDeviceType);

                var lblInputDeviceTypeFilter = new CustomLabel
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Style = FindStyle("VeryLightAndMediumLabelStyle")
                };
                Grid.SetRow(lblInputDeviceTypeFilter, 0);
                Grid.SetColumn(lblInputDeviceTypeFilter, 3);
                lblInputDeviceTypeFilter.SetBinding(Label.TextProperty, new Binding("FilterText"));
                byInputDeviceTypeDetailsGrid.Children.Add(lblInputDeviceTypeFilter);

                return new ViewCell { View = byInputDeviceTypeDetailsGrid };
            });
        }

        private Style FindStyle(string key)
        {
            object value;
            // A page-level entry wins over an application-level one with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                // A value that is not a Style yields null here rather than falling through to the
                // application lookup.
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            // Null when neither dictionary has the key; the label then keeps its default
            // appearance.
            return null;
        }
    }
}
