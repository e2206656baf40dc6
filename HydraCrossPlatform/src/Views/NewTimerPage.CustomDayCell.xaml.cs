/*
 * Builds in code the template cell for one custom day: a grid holding a check box and a label,
 * both bound to the row's item. The check box binds two ways to IsDayChecked, and a tap on it runs
 * the page view model's CheckboxButtonTapCommand with the row item as parameter. The label's style
 * is looked up in the page's resources first, then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.ViewModels;
using HydraCrossPlatform.Controls;

namespace HydraCrossPlatform.Views
{
    public partial class NewTimerPage : CustomContentPage
    {
        /// <summary>
        /// Builds one row of the custom days list: a check box and the day's label
        /// </summary>
        private ViewCell LoadCustomDayCell()
        {
            Grid grid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Columns 0, 2 and 4 are fixed gaps of 5, 10 and 5 units; the check box sits in
            // auto-sized column 1 and the label fills the remaining width in column 3.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Controls.CheckBox checkBox = new Controls.CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.SetBinding(Controls.CheckBox.CheckedProperty, new Binding("IsDayChecked", BindingMode.TwoWay));

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // The command comes from the page's BindingContext, not the cell's, because the cell's
            // context is the day item; the "." parameter binding passes that item itself.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CheckboxButtonTapCommand", source: this));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            checkBox.GestureRecognizers.Add(tapGesture);

            Grid.SetColumn(checkBox, 1);
            Grid.SetRow(checkBox, 0);
            grid.Children.Add(checkBox);

            // If neither dictionary yields a Style under MediumLabelStyle, the "as Style" cast
            // gives null and the label keeps its default style.
            object style = null;
            if (Resources == null || !Resources.TryGetValue("MediumLabelStyle", out style))
            {
                if (Application.Current != null && Application.Current.Resources != null)
                {
                    Application.Current.Resources.TryGetValue("MediumLabelStyle", out style);
                }
            }

            Label dayLabel = new Label
            {
                Style = style as Style,
                TextColor = Color.FromRgb(96, 96, 96),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            dayLabel.SetBinding(Label.TextProperty, "DayLabel");

            Grid.SetColumn(dayLabel, 3);
            Grid.SetRow(dayLabel, 0);
            grid.Children.Add(dayLabel);

            // Each call returns a new ViewCell, so every row gets its own grid and bindings.
            return new ViewCell { View = grid };
        }
    }
}
