/*
 * A Xamarin.Forms page whose code-behind builds, entirely in code, a list cell for one device: a
 * checkbox or an image on the left, and an address and type header, a description and a zone line
 * on the right. The cell's bindings draw on two contexts. Device fields such as IsDeviceSelected,
 * DeviceImage and DeviceModel.DeviceAddress come from the row item. IsChangeZone and
 * CheckBoxTapCommand come from the page's own BindingContext, through source: this. Styles and the
 * converter are fetched by key through GetStaticResource.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Views;
namespace HydraCrossPlatform.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PanelDetailsPage : CustomContentPage
	{
		public PanelDetailsPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Checks the page's Resources first and then the application's, so a page entry with the
		/// same key overrides the application entry. It returns null when neither dictionary has
		/// the key. The callers' casts then give a null Style or a binding with no converter, not
		/// an exception.
		/// </summary>
		private object GetStaticResource(string key)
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

		private ViewCell CreateDeviceCell()
		{
			// The root grid has an auto-height row for the white content grid and a 1-unit row
			// that holds nothing. The root's grey background shows through that empty row as a
			// thin separator under each cell.
			var rootGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.FromRgb(242, 242, 242)
			};
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			var contentGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};
			Grid.SetColumn(contentGrid, 0);
			Grid.SetColumnSpan(contentGrid, 6);
			Grid.SetRow(contentGrid, 0);
			// Columns are a 10-unit left pad, an auto column for the checkbox or image, a 10-unit
			// gap, a star column for the details, an auto column and a 5-unit right pad. The
			// 5/star/5 rows give vertical padding, which is why every child is placed in row 1.
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

			// The checkbox and the device image both sit in cell (1,1). Each one's visibility is
			// bound to IsChangeZone, the image's through the converter resource, so which one
			// shows depends on that page-level flag.
			var selectCheckBox = new Controls.CheckBox
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(selectCheckBox, 1);
			Grid.SetColumn(selectCheckBox, 1);
			// With source: this, the path is resolved against the page itself, so
			// BindingContext.IsChangeZone reads the page's view model and not the row item.
			selectCheckBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsChangeZone", source: this));
			// TwoWay writes the checkbox state back to the row item's IsDeviceSelected.
			selectCheckBox.SetBinding(Controls.CheckBox.CheckedProperty, new Binding("IsDeviceSelected", BindingMode.TwoWay));
			var checkBoxTap = new TapGestureRecognizer();
			checkBoxTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CheckBoxTapCommand", source: this));
			// The "." path binds to the row item itself, so the page-level command receives the
			// tapped device as its parameter.
			checkBoxTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			selectCheckBox.GestureRecognizers.Add(checkBoxTap);
			contentGrid.Children.Add(selectCheckBox);

			var deviceImage = new CustomImage();
			Grid.SetColumn(deviceImage, 1);
			deviceImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsChangeZone", converter: (IValueConverter)GetStaticResource("NegateBooleanConverter"), source: this));
			Grid.SetRow(deviceImage, 1);
			deviceImage.HorizontalOptions = LayoutOptions.Center;
			deviceImage.VerticalOptions = LayoutOptions.Center;
			deviceImage.SetBinding(CustomImage.ImageNameProperty, new Binding("DeviceImage"));
			contentGrid.Children.Add(deviceImage);

			var detailsGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(detailsGrid, 1);
			Grid.SetColumn(detailsGrid, 3);
			// Three auto rows: the header stack lands in row 0 by default, the description in row
			// 1 and the zone line in row 2.
			detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var headerStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			var lblDeviceAddress = new CustomLabel();
			// The format prefixes the address with a D, so an address of 12 is shown as "D12".
			lblDeviceAddress.SetBinding(Label.TextProperty, new Binding("DeviceModel.DeviceAddress", stringFormat: "D{0}"));
			lblDeviceAddress.HorizontalOptions = LayoutOptions.Start;
			lblDeviceAddress.VerticalOptions = LayoutOptions.Center;
			lblDeviceAddress.Style = (Style)GetStaticResource("BoldAndLargeLabelStyle");
			headerStack.Children.Add(lblDeviceAddress);

			var lblDeviceType = new CustomLabel();
			lblDeviceType.SetBinding(Label.TextProperty, new Binding("MDeviceType", BindingMode.TwoWay));
			lblDeviceType.HorizontalOptions = LayoutOptions.Start;
			lblDeviceType.VerticalOptions = LayoutOptions.Center;
			lblDeviceType.Style = (Style)GetStaticResource("LightAndLargeLabelStyle");
			headerStack.Children.Add(lblDeviceType);
			detailsGrid.Children.Add(headerStack);

			var lblDeviceLabel = new CustomLabel();
			Grid.SetRow(lblDeviceLabel, 1);
			// LabelColor from the row item drives the description's text colour through the custom
			// label's own bindable property, alongside the shared style.
			lblDeviceLabel.SetBinding(CustomLabel.LabelTextColorProperty, new Binding("LabelColor", BindingMode.TwoWay));
			lblDeviceLabel.SetBinding(Label.TextProperty, new Binding("DeviceDescription", BindingMode.TwoWay));
			lblDeviceLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
			lblDeviceLabel.VerticalOptions = LayoutOptions.Center;
			lblDeviceLabel.Style = (Style)GetStaticResource("VeryLightAndMediumLabelStyle");
			detailsGrid.Children.Add(lblDeviceLabel);

			var lblAssignedZone = new CustomLabel();
			Grid.SetRow(lblAssignedZone, 2);
			lblAssignedZone.SetBinding(Label.TextProperty, new Binding("FormattedZoneDescription", BindingMode.TwoWay));
			lblAssignedZone.HorizontalOptions = LayoutOptions.FillAndExpand;
			lblAssignedZone.VerticalOptions = LayoutOptions.Center;
			lblAssignedZone.Style = (Style)GetStaticResource("VeryLightAndMediumLabelStyle");
			detailsGrid.Children.Add(lblAssignedZone);

			contentGrid.Children.Add(detailsGrid);
			rootGrid.Children.Add(contentGrid);

			// Each call builds a new view tree, so no controls are shared between cells.
			return new ViewCell { View = rootGrid };
		}
	}
}
