/*
 * Builds the rows of a list of found panels for a page whose layout comes from compiled XAML. Each
 * row shows a radio button beside the panel's name and location, all bound to the row's data item.
 * Tapping the button runs a command found on the page's own binding context and passes it the
 * row's item. Label styles are looked up by key, first in the page's resources and then in the
 * application's.
 */
using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewConnectionPanelFound2 : CustomContentPage
    {
        public NewConnectionPanelFound2()
        {
            InitializeComponent();
        }

        private ViewCell CreatePanelCell()
        {
            var cell = new ViewCell();

            var rowLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };

            var radioButton = new CustomRadioButton
            {
                Margin = new Thickness(-5, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // Two-way binding writes the checked state back to the item's IsPanelSelected.
            radioButton.SetBinding(CustomRadioButton.CheckedProperty, new Binding("IsPanelSelected", BindingMode.TwoWay));

            var tapGesture = new TapGestureRecognizer();
            // With source set to the page, the path resolves against the page's BindingContext and
            // not the row item, so the page's view model must expose SelectedPanelCommand.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedPanelCommand", source: this));
            // "." passes the whole row item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            radioButton.GestureRecognizers.Add(tapGesture);
            rowLayout.Children.Add(radioButton);

            var textLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical
            };

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = FindStyle("MediumLabelStyle"),
                TextColor = Color.FromHex("#101010")
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("PanelName"));
            textLayout.Children.Add(nameLabel);

            var locationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = FindStyle("MediumLabelStyle"),
                FontSize = 14
            };
            locationLabel.SetBinding(Label.TextProperty, new Binding("PanelLocation"));
            textLayout.Children.Add(locationLabel);

            rowLayout.Children.Add(textLayout);
            cell.View = rowLayout;
            return cell;
        }

        private Style FindStyle(string key)
        {
            object value;
            // A key in the page's resources hides one in the application's. If the found value is
            // not a Style, this returns null without trying the application's resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            // A null style leaves the label with its default look.
            return null;
        }
    }
}
