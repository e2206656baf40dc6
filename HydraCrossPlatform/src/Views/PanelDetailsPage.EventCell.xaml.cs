/*
 * Builds, in code, the row cell that displays one event on the panel details page. The cell's
 * image and labels are bound to properties of whatever object becomes its binding context:
 * EventImage, EventName, EventTime, EventDate and EventFromDeviceZone. CreateEventCell lays these
 * out in a white grid with seven columns and five rows. FindStyle resolves the named label styles,
 * looking in the page's resources first and then in the application's. The cell keeps no state of
 * its own, so every value it shows comes through its bindings.
 */
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class PanelDetailsPage : CustomContentPage
    {
        /// <summary>
        /// Returns a new cell on each call, with its whole view tree built up front. The only
        /// per-item data arrives later through the bindings set below.
        /// </summary>
        private ViewCell CreateEventCell()
        {
            var cell = new ViewCell();

            var contentLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            // Column indices are 0 for the 5-unit left margin, 1 for the image, 2 for a 1-unit
            // spacer, 3 for the name and time, 4 for the 1-unit dash, 5 for the date and 6 for the
            // 5-unit right margin. The star column at index 5 absorbs whatever width is left.
            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("5")
            });

            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
            });

            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1")
            });

            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
            });

            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1")
            });

            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
            });

            contentLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("5")
            });

            // Row indices are 0 and 4 for 2-unit top and bottom padding, 1 for the event name, 2
            // for the time, dash and date line, and 3 for the time zone.
            contentLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2")
            });

            contentLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
            });

            contentLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
            });

            contentLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
            });

            contentLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2")
            });


            var image = new Controls.CustomImage
            {
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            // The image sits alone in Auto column 1, so that column is as wide as the image's
            // 24-unit request.
            Grid.SetRow(image, 1);
            Grid.SetColumn(image, 1);
            image.SetBinding(Controls.CustomImage.ImageNameProperty, new Binding { Path = "EventImage" });
            contentLayout.Children.Add(image);

            var eventName = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(eventName, 1);
            Grid.SetColumn(eventName, 3);
            // Spanning columns 3 to 5 lets the name run across the area that the time, dash and
            // date share in the row below.
            Grid.SetColumnSpan(eventName, 3);
            eventName.SetBinding(Label.TextProperty, new Binding { Path = "EventName" });
            // FindStyle returns null when the key is found in neither resource dictionary. In that
            // case the label is left without an explicit style.
            eventName.Style = FindStyle("MediumLabelStyle");
            contentLayout.Children.Add(eventName);

            var alarmTime = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(alarmTime, 2);
            Grid.SetColumn(alarmTime, 3);
            alarmTime.SetBinding(Label.TextProperty, new Binding { Path = "EventTime" });
            alarmTime.Style = FindStyle("MidMediumLabelStyle");
            // This grey is set directly on the label, so it takes precedence over any text color
            // the style sets.
            alarmTime.TextColor = Color.FromRgba(96, 96, 96, 255);
            contentLayout.Children.Add(alarmTime);

            var dash = new BoxView
            {
                Color = Color.FromRgba(96, 96, 96, 255),
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // Column 4 is only 1 unit wide, so this fill-and-expand box becomes a thin vertical
            // bar, 16 units high, between the time and the date.
            Grid.SetRow(dash, 2);
            Grid.SetColumn(dash, 4);
            contentLayout.Children.Add(dash);

            var alarmDate = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(alarmDate, 2);
            // The date goes in the star column, so it starts right after the Auto-sized time and
            // dash and takes the rest of the row's width.
            Grid.SetColumn(alarmDate, 5);
            alarmDate.SetBinding(Label.TextProperty, new Binding { Path = "EventDate" });
            alarmDate.Style = FindStyle("MidMediumLabelStyle");
            alarmDate.TextColor = Color.FromRgba(96, 96, 96, 255);
            contentLayout.Children.Add(alarmDate);

            var deviceTimeZone = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(deviceTimeZone, 3);
            Grid.SetColumn(deviceTimeZone, 3);
            // This label spans the same columns as the event name, lining up under it on its own
            // row.
            Grid.SetColumnSpan(deviceTimeZone, 3);
            deviceTimeZone.SetBinding(Label.TextProperty, new Binding { Path = "EventFromDeviceZone" });
            deviceTimeZone.Style = FindStyle("MidMediumLabelStyle");
            deviceTimeZone.TextColor = Color.FromRgba(96, 96, 96, 255);
            contentLayout.Children.Add(deviceTimeZone);

            cell.View = contentLayout;
            return cell;
        }

        /// <summary>
        /// Looks up the page's resources first, so a page-level style overrides an application
        /// style with the same key. The cast throws if the resource found under the key is not a
        /// Style. The method returns null when neither dictionary has the key or when there is no
        /// current application.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (Style)value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return (Style)value;
            return null;
        }
    }
}
