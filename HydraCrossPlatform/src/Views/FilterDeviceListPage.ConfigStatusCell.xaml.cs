/*
 * Builds the list cell for one configuration-status filter option: a checkbox two-way bound to the
 * item's IsFilterChecked beside a label bound to its FilterText. Tapping the checkbox runs the
 * page view model's ByConfigStatusItemSelectedCommand with that item. The label style comes from
 * page resources, falling back to application resources.
 */
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using HydraCrossPlatform.Services;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Controls;


namespace HydraCrossPlatform.Views
{
    public partial class FilterDeviceListPage : CustomContentPage
    {
        private ViewCell CreateConfigStatusFilterCell()
        {
            var byConfigStatusDetailsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Four columns: a 5-unit left margin, an auto-sized checkbox column, a 20-unit gap,
            // then the label taking all remaining width.
            byConfigStatusDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            byConfigStatusDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            byConfigStatusDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            byConfigStatusDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            byConfigStatusDetailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var chkBoxConfigStatus = new Controls.CheckBox
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            chkBoxConfigStatus.SetBinding(Controls.CheckBox.CheckedProperty, new Binding("IsFilterChecked", BindingMode.TwoWay));
            Grid.SetColumn(chkBoxConfigStatus, 1);

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The source is the page, so the command is looked up on the page's BindingContext
            // rather than on the cell's item.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ByConfigStatusItemSelectedCommand", source: this));
            // The "." path passes the cell's own bound item as the command parameter.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            chkBoxConfigStatus.GestureRecognizers.Add(tapGestureRecognizer);
            byConfigStatusDetailsGrid.Children.Add(chkBoxConfigStatus);

            var lblConfigStatusFilter = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblConfigStatusFilter, 0);
            Grid.SetColumn(lblConfigStatusFilter, 3);
            lblConfigStatusFilter.SetBinding(Label.TextProperty, new Binding("FilterText"));

            object labelStyle = null;
            // Page resources are checked first; a null dictionary or a missing key falls through
            // to the application-wide lookup.
            if (Resources == null || !Resources.TryGetValue("VeryLightAndMediumLabelStyle", out labelStyle))
            {
                Application.Current.Resources.TryGetValue("VeryLightAndMediumLabelStyle", out labelStyle);
            }
            // If neither dictionary has the key, labelStyle stays null and the label gets no
            // explicit style.
            lblConfigStatusFilter.Style = (Style)labelStyle;
            byConfigStatusDetailsGrid.Children.Add(lblConfigStatusFilter);

            return new ViewCell { View = byConfigStatusDetailsGrid };
        }
    }
}
