/*
 * Builds in code the row template for event log entries on the panel details page: a ViewCell
 * wrapping a white grid whose icon and labels bind by property name to the row's binding context.
 * An icon sits on the left, the event name on top, time and date side by side beneath it with a
 * thin divider, and the zone on the last line. Label styles come from FindStyle by key, and the
 * shared grey field colours the secondary text and the divider.
 */
using Xamarin.Forms;
using HydraCrossPlatform.Controls;

namespace HydraCrossPlatform.Views
{
    public partial class PlutoPanelDetailsPage : CustomContentPage
    {
        /// <summary>
        /// One grey (96, 96, 96) shared by the time, date and zone labels and the divider, so the
        /// secondary details match.
        /// </summary>
        private static readonly Color EventDetailTextColor = Color.FromRgb(96, 96, 96);

        /// <summary>
        /// Returns a new cell on each call with bindings by property name only, so the cell gets
        /// its data from whatever binding context it is later given.
        /// </summary>
        private object LoadEventLogTemplate()
        {
            var cell = new ViewCell { AutomationId = "eventlogs" };

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            // Seven columns: 5-unit outer margins at 0 and 6, an auto icon column at 1, 1-unit
            // gaps at 2 and 4, an auto time column at 3, and a star column at 5 that takes the
            // remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            // Rows 0 and 4 are 2-unit top and bottom padding, and rows 1 to 3 size to their
            // content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

            var eventImage = new CustomImage
            {
                AutomationId = "eventimage",
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(eventImage, 1);
            Grid.SetColumn(eventImage, 1);
            // The bound value goes to CustomImage.ImageNameProperty as an image name rather than
            // to an image source.
            eventImage.SetBinding(CustomImage.ImageNameProperty, new Binding("EventImage"));
            grid.Children.Add(eventImage);

            var eventName = new Label
            {
                AutomationId = "eventname",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(eventName, 1);
            Grid.SetColumn(eventName, 3);
            // Spanning columns 3 to 5 lets the name run across the time, divider and date columns
            // instead of being held to the auto time column.
            Grid.SetColumnSpan(eventName, 3);
            eventName.SetBinding(Label.TextProperty, new Binding("EventName"));
            eventName.Style = FindStyle("MediumLabelStyle");
            grid.Children.Add(eventName);

            var eventTime = new Label
            {
                AutomationId = "eventtime",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(eventTime, 2);
            Grid.SetColumn(eventTime, 3);
            eventTime.SetBinding(Label.TextProperty, new Binding("EventTime"));
            eventTime.Style = FindStyle("MidMediumLabelStyle");
            eventTime.TextColor = EventDetailTextColor;
            grid.Children.Add(eventTime);

            // Placed in the 1-unit column 4, this 16-high box shows as a thin vertical bar between
            // time and date.
            var separator = new BoxView
            {
                Color = EventDetailTextColor,
                HeightRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 2);
            Grid.SetColumn(separator, 4);
            grid.Children.Add(separator);

            var eventDate = new Label
            {
                AutomationId = "eventdate",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(eventDate, 2);
            Grid.SetColumn(eventDate, 5);
            eventDate.SetBinding(Label.TextProperty, new Binding("EventDate"));
            eventDate.Style = FindStyle("MidMediumLabelStyle");
            eventDate.TextColor = EventDetailTextColor;
            grid.Children.Add(eventDate);

            var eventZone = new Label
            {
                AutomationId = "evetnzone",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(eventZone, 3);
            Grid.SetColumn(eventZone, 3);
            // Like the name, the zone spans columns 3 to 5 so long zone text can use the full
            // width.
            Grid.SetColumnSpan(eventZone, 3);
            eventZone.SetBinding(Label.TextProperty, new Binding("EventFromDeviceZone"));
            eventZone.Style = FindStyle("MidMediumLabelStyle");
            eventZone.TextColor = EventDetailTextColor;
            grid.Children.Add(eventZone);

            // The grid becomes the cell's only view, and the cell is returned as object.
            cell.View = grid;
            return cell;
        }
    }
}
