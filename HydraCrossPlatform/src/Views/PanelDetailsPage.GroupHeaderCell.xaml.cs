/*
 * Builds, in code, the list cell for panel items on this page. Each cell is a grid with a white
 * item row over a one-unit row that shows the gray root background as a separator. The item row
 * holds a group checkbox and a content area with the title, subtitle and state icon. Item fields
 * bind to the cell's own item, while the commands and the change-zone flag bind to the page's view
 * model. FindResource supplies the styles and the converter used here.
 */
using BraneRen;
using Honeywell.EVVOTRO.Tools.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class PanelDetailsPage : CustomContentPage
	{
		/// <summary>
		/// Looks in the page's resources first, then the application's, so a page-level entry wins
		/// over an app-wide one with the same key; gives null when neither dictionary has the key.
		/// </summary>
		private object FindResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		private ViewCell CreatePanelItemCell()
		{
			// The fixed height of 66 holds the top padding row, both text rows and the bottom
			// padding row, plus the one-unit separator.
			ViewCell cell = new ViewCell { Height = 66 };

			Grid rootGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#F2F2F2"),
				RowSpacing = 0,
				ColumnSpacing = 0
			};
			// Only row 0 gets a child; the one-unit row 1 stays empty, so the #F2F2F2 root
			// background shows there as a divider under the white item grid.
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			Grid itemGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				ColumnSpacing = 0,
				RowSpacing = 0
			};
			Grid.SetRow(itemGrid, 0);
			// This gives a 15-unit left gutter, an auto-width checkbox column and a star column
			// that takes the rest of the width for the content.
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			Controls.CheckBox groupCheckBox = new Controls.CheckBox
			{
				Margin = new Thickness(0, 0, 15, 0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(groupCheckBox, 0);
			Grid.SetColumn(groupCheckBox, 1);
			// The checkbox is enabled by the item's Expanded value, but shown only when the page's
			// view model has IsChangeZone set; that binding uses source: this because the cell's
			// BindingContext is the item, not the page model.
			groupCheckBox.SetBinding(VisualElement.IsEnabledProperty, new Binding("Expanded"));
			groupCheckBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsChangeZone", source: this));
			// TwoWay lets a tick write IsGroupSelected back to the item.
			groupCheckBox.SetBinding(Controls.CheckBox.CheckedProperty, new Binding("IsGroupSelected", BindingMode.TwoWay));

			TapGestureRecognizer loopTap = new TapGestureRecognizer();
			loopTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LoopSelectCommand", source: this));
			// The "." path passes the whole item to the page's LoopSelectCommand.
			loopTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			groupCheckBox.GestureRecognizers.Add(loopTap);
			itemGrid.Children.Add(groupCheckBox);

			Grid contentGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};
			Grid.SetRow(contentGrid, 0);
			Grid.SetColumn(contentGrid, 2);
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3) });
			// Columns are a zero-width lead, a star text column, two auto columns and a 10-unit
			// right margin.
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

			// This tap is attached to the content grid, so it sends the item to
			// ItemSelectedCommand; the checkbox sits outside that grid and has its own recognizer.
			TapGestureRecognizer itemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: this));
			itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			contentGrid.GestureRecognizers.Add(itemTap);

			Label titleLabel = new Label
			{
				TextColor = Color.FromHex("#1792E5"),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindResource("MediumLabelStyle")
			};
			Grid.SetRow(titleLabel, 1);
			Grid.SetColumn(titleLabel, 1);
			// Spanning columns 1 to 3 lets the title extend into the columns the state image uses.
			Grid.SetColumnSpan(titleLabel, 3);
			// If the converter resource is missing, the converter is null and the title is shown
			// unchanged.
			titleLabel.SetBinding(Label.TextProperty, new Binding("Title", converter: (IValueConverter)FindResource("ToUpperStringConverter")));
			contentGrid.Children.Add(titleLabel);

			Controls.CustomImage stateImage = new Controls.CustomImage
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetRow(stateImage, 1);
			// The image spans both text rows and sits in the last auto column, on the right before
			// the margin.
			Grid.SetRowSpan(stateImage, 2);
			Grid.SetColumn(stateImage, 3);
			stateImage.SetBinding(Controls.CustomImage.ImageNameProperty, new Binding("StateIcon", BindingMode.TwoWay));
			contentGrid.Children.Add(stateImage);

			Label subTitleLabel = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				Style = (Style)FindResource("VeryLightAndMediumLabelStyle")
			};
			Grid.SetRow(subTitleLabel, 2);
			Grid.SetColumn(subTitleLabel, 1);
			Grid.SetColumnSpan(subTitleLabel, 3);
			subTitleLabel.SetBinding(Label.TextProperty, new Binding("SubTitle"));
			contentGrid.Children.Add(subTitleLabel);

			itemGrid.Children.Add(contentGrid);
			rootGrid.Children.Add(itemGrid);
			cell.View = rootGrid;
			return cell;
		}
	}
}
