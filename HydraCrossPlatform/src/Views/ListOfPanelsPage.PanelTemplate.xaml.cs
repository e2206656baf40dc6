/*
 * Builds the list-row template for this page: each row shows a fixed panel image beside two grey
 * labels bound to the item's Name and Address. Label styles come from FindStyle, which checks the
 * page's resources before the application's.
 */
using Acr.UserDialogs;
using HydraCrossPlatform.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class ListOfPanelsPage : CustomContentPage
	{
		private DataTemplate CreatePanelTemplate ()
		{
			// The factory lambda runs once for each cell the list creates, so every row gets its
			// own grid, image and labels, and none are shared.
			return new DataTemplate (() =>
			{
				var grid = new Grid
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				// The fixed 10-unit columns at each edge pad the row. The image sits in the
				// auto-sized column 1, and both labels share star column 2, which takes the
				// remaining width.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (10) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (10) });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

				var image = new Image
				{
					Margin = new Thickness (5),
					HeightRequest = 45,
					WidthRequest = 69,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Source = "Newpanel.png"
				};
				Grid.SetColumn (image, 1);
				Grid.SetRow (image, 0);
				// Spanning both rows centres the image beside the two lines of text.
				Grid.SetRowSpan (image, 2);
				grid.Children.Add (image);

				var lblname = new Label
				{
					Margin = new Thickness (5, 1, 5, 1),
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center
				};
				lblname.SetBinding (Label.TextProperty, "Name");
				Grid.SetColumn (lblname, 2);
				Grid.SetRow (lblname, 0);
				lblname.Style = FindStyle ("MediumLabelStyle");
				lblname.TextColor = Color.FromHex ("#606060");
				grid.Children.Add (lblname);

				var lblmacaddress = new Label
				{
					Margin = new Thickness (5, 1, 5, 1),
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn (lblmacaddress, 2);
				Grid.SetRow (lblmacaddress, 1);
				// Address goes on the second row, and WordWrap lets a long value wrap instead of
				// being cut off.
				lblmacaddress.SetBinding (Label.TextProperty, "Address");
				lblmacaddress.Style = FindStyle ("MediumLabelStyle");
				lblmacaddress.LineBreakMode = LineBreakMode.WordWrap;
				lblmacaddress.TextColor = Color.FromHex ("#606060");
				grid.Children.Add (lblmacaddress);

				return new ViewCell { View = grid };
			});
		}

		/// <summary>
		/// A key found in the page's dictionary takes precedence over the application's. The cast
		/// throws if the stored value is not a Style.
		/// </summary>
		private Style FindStyle (string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue (key, out value))
				return (Style)value;
			return (Style)Application.Current.Resources[key];
		}
	}
}
