/*
 * Builds, in code, the list cell that shows one device and its programmed zones. Every binding
 * except the button's command resolves against the item the cell displays. The grid places a
 * device image on the left, a row with loop number, address and device type, a description line, a
 * zones text and a "more info" button. The button's command comes from the page's view model and
 * receives the item as its parameter. GetStyle finds each label's style, looking in the page's
 * resources first and then in the application's.
 */
using Honeywell.EVVOTRO.Tools.Logger;
using HydraCrossPlatform.Behaviors;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.ViewModels;
using Plugin.StoreReview;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamStorage;
namespace HydraCrossPlatform.Views
{
	public partial class PlutoPanelDetailsPage : CustomContentPage
	{
		/// <summary>
		/// Page-level Resources are checked first so a style defined on this page wins over an
		/// application style with the same key. If neither dictionary has the key, the application
		/// indexer throws, and a value that is not a Style fails the cast.
		/// </summary>
		private Style GetStyle(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
			{
				return (Style)value;
			}
			return (Style)Application.Current.Resources[key];
		}

		private ViewCell CreateProgZoneDeviceCell()
		{
			ViewCell viewCell = new ViewCell();
			viewCell.AutomationId = "outputdevices";

			Grid grid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 3.0
			};
			// The row height is read from the item's ProgZoneDeviceGridHeight, so the item, not
			// layout measurement, sets how tall the cell is.
			grid.SetBinding(VisualElement.HeightRequestProperty, new Binding("ProgZoneDeviceGridHeight", BindingMode.OneWay));
			// Columns: 5-unit left gutter, image, 10-unit spacer, content that takes the remaining
			// width, button, 5-unit right gutter.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
			// The two star rows, 0 and 4, share the height left over by the three auto rows
			// between them, which centres the content vertically.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			CustomImage devimage = new CustomImage
			{
				AutomationId = "devimage",
				Margin = new Thickness(5.0, 0.0, 0.0, 0.0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(devimage, 1);
			Grid.SetRow(devimage, 1);
			// Rows 1 to 3 are spanned so the image sits beside all three text rows.
			Grid.SetRowSpan(devimage, 3);
			devimage.SetBinding(CustomImage.ImageNameProperty, new Binding("DeviceImage"));
			grid.Children.Add(devimage);

			StackLayout stackLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn(stackLayout, 3);
			Grid.SetRow(stackLayout, 1);

			Label lblLoop = new Label
			{
				StyleId = "lblLoop1",
				AutomationId = "lblloop",
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			// StringFormat adds the prefix, so LoopNumber 2 shows as "L2", and the address below
			// shows 15 as "M15".
			lblLoop.SetBinding(Label.TextProperty, new Binding("LoopNumber", stringFormat: "L{0}"));
			lblLoop.Style = GetStyle("BoldAndLargeLabelStyle");
			stackLayout.Children.Add(lblLoop);

			Label lblDeviceAddress = new Label
			{
				StyleId = "lblDeviceAddress1",
				AutomationId = "lbldevaddress",
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			lblDeviceAddress.SetBinding(Label.TextProperty, new Binding("DeviceAddress", stringFormat: "M{0}"));
			lblDeviceAddress.Style = GetStyle("BoldAndLargeLabelStyle");
			stackLayout.Children.Add(lblDeviceAddress);

			Label lblDeviceType = new Label
			{
				StyleId = "lblDeviceType1",
				AutomationId = "lbldevtype",
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			lblDeviceType.SetBinding(Label.TextProperty, new Binding("MDeviceType", BindingMode.OneWay));
			lblDeviceType.Style = GetStyle("LittleLabelStyle");
			stackLayout.Children.Add(lblDeviceType);
			grid.Children.Add(stackLayout);

			CustomLabel devdescriptn = new CustomLabel
			{
				AutomationId = "devdescriptn",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(devdescriptn, 2);
			Grid.SetColumn(devdescriptn, 3);
			// The description's colour follows the item's LabelColor, so each device can show its
			// own colour.
			devdescriptn.SetBinding(CustomLabel.LabelTextColorProperty, new Binding("LabelColor", BindingMode.OneWay));
			devdescriptn.SetBinding(Label.TextProperty, new Binding("DeviceDescription", BindingMode.OneWay));
			devdescriptn.Style = GetStyle("LittleLabelStyle");
			grid.Children.Add(devdescriptn);

			CustomLabel progzonetext = new CustomLabel
			{
				AutomationId = "progzonetext",
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(progzonetext, 3);
			Grid.SetColumn(progzonetext, 3);
			Grid.SetColumnSpan(progzonetext, 2);
			progzonetext.SetBinding(Label.TextProperty, new Binding("ProgZonesText", BindingMode.OneWay));
			progzonetext.Style = GetStyle("LittleLabelStyle");
			// This is set after Style, and a locally set value overrides a style setter, so this
			// grey holds whatever LittleLabelStyle sets.
			progzonetext.TextColor = Color.FromRgb(96, 96, 96);
			grid.Children.Add(progzonetext);

			AnimatedImageButton progMore = new AnimatedImageButton
			{
				StyleId = "btnprogMore",
				AutomationId = "btnmoreinfo",
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn(progMore, 4);
			Grid.SetColumnSpan(progMore, 2);
			Grid.SetRow(progMore, 2);
			Grid.SetRowSpan(progMore, 2);
			// The cell's BindingContext is the item, so the source is the page itself and the path
			// reads MoreInfoProgZoneCommand from the page's view model.
			progMore.SetBinding(AnimatedImageButton.CommandProperty, new Binding("BindingContext.MoreInfoProgZoneCommand", source: this));
			// The path "." passes the whole bound item as the command parameter.
			progMore.SetBinding(AnimatedImageButton.CommandParameterProperty, new Binding("."));
			// The 10-unit side columns pad the button, and the 24x24 icon is centred in the middle
			// column.
			progMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
			progMore.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			progMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

			CustomImage image = new CustomImage
			{
				WidthRequest = 24.0,
				HeightRequest = 24.0,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(image, 1);
			image.SetValue(CustomImage.ImageNameProperty, "MoreIconblack.png");
			progMore.Children.Add(image);
			grid.Children.Add(progMore);

			// The grid becomes the cell's content, and the caller supplies each item as its
			// BindingContext.
			viewCell.View = grid;
			return viewCell;
		}
	}
}
