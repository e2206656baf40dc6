using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CheckBox = HydraCrossPlatform.Controls.CheckBox;

namespace HydraCrossPlatform.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MoreDevicesPage : CustomContentPage
	{
		public MoreDevicesPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds the device rows of the list: a check box that runs the page's
		/// RadioButtonTapCommand with the device, then address, type, label and zone.
		/// </summary>
		internal class DeviceRowTemplateLoader
		{
			/// <summary>
			/// root is the page itself. The command bindings use it as their source because each
			/// row's BindingContext is the device, not the page's view model.
			/// </summary>
			internal object[] parentValues;
			internal MoreDevicesPage root;

			internal object LoadDataTemplate()
			{
				var grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, ColumnSpacing = 0 };
				// The columns are a 20-unit left margin, the check box sized to fit, the details
				// taking the rest, and a 5-unit right margin. Rows 0 and 2 are 2-unit padding.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

				var checkBox = new CheckBox { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
				checkBox.SetBinding(CheckBox.CheckedProperty, new Binding("IsDeviceSelected", BindingMode.TwoWay));
				var tap = new TapGestureRecognizer();
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RadioButtonTapCommand", source: root));
				// The "." path passes the row's own item, the device, as the command parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				checkBox.GestureRecognizers.Add(tap);
				grid.Children.Add(checkBox, 1, 1);

				var details = new Grid { ColumnSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
				details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				details.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
				details.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var header = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
				var lblDeviceAddress = new CustomLabel { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Style = FindStyle("BoldAndLargeLabelStyle") };
				// This prefixes the address with D; for example, DeviceAddress 12 shows as "D12".
				lblDeviceAddress.SetBinding(Label.TextProperty, new Binding("DeviceAddress", stringFormat: "D{0}"));
				header.Children.Add(lblDeviceAddress);
				var lblDeviceType = new CustomLabel { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Style = FindStyle("LightAndLargeLabelStyle") };
				lblDeviceType.SetBinding(Label.TextProperty, new Binding("MDeviceType", BindingMode.TwoWay));
				header.Children.Add(lblDeviceType);
				// Column 0 of the details grid is a 10-unit indent, so all three text rows start
				// in column 1.
				details.Children.Add(header, 1, 0);

				var lblDeviceLabel = new CustomLabel { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Style = FindStyle("LightAndMediumLabelStyle") };
				lblDeviceLabel.SetBinding(CustomLabel.LabelTextColorProperty, new Binding("LabelColor", BindingMode.TwoWay));
				lblDeviceLabel.SetBinding(Label.TextProperty, new Binding("DeviceDescription", BindingMode.TwoWay));
				details.Children.Add(lblDeviceLabel, 1, 1);

				var lblAssignedZone = new CustomLabel { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Style = FindStyle("VeryLightAndMediumLabelStyle") };
				lblAssignedZone.SetBinding(Label.TextProperty, new Binding("FormattedZoneDescription", BindingMode.TwoWay));
				details.Children.Add(lblAssignedZone, 1, 2);

				grid.Children.Add(details, 2, 1);
				return new ViewCell { View = grid };
			}
		}

		/// <summary>
		/// Builds the group headers of the list: title, subtitle and the expand or collapse icon;
		/// a tap runs the page's ItemSelectedCommand with the group.
		/// </summary>
		internal class GroupHeaderTemplateLoader
		{
			internal object[] parentValues;
			internal MoreDevicesPage root;

			internal object LoadDataTemplate()
			{
				var grid = new Grid { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, ColumnSpacing = 0, RowSpacing = 0 };
				// These are 8-unit padding rows above and below the title and subtitle rows, with
				// 20-unit side margins.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

				var tap = new TapGestureRecognizer();
				// The tap is attached to the whole header grid, so a tap anywhere in it runs
				// ItemSelectedCommand with the group item as the parameter.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: root));
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				grid.GestureRecognizers.Add(tap);

				var lblTitle = new Label { Style = FindStyle("MediumLabelStyle"), TextColor = Color.FromHex("#1792E5"), VerticalOptions = LayoutOptions.Center };
				lblTitle.SetBinding(Label.TextProperty, new Binding("Title"));
				grid.Children.Add(lblTitle, 1, 1);

				var stateIcon = new CustomImage { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
				stateIcon.SetBinding(CustomImage.ImageNameProperty, new Binding("StateIcon", BindingMode.OneWay));
				grid.Children.Add(stateIcon, 2, 1);
				// Spanning rows 1 and 2 centres the icon beside both the title and the subtitle.
				Grid.SetRowSpan(stateIcon, 2);

				var lblSubTitle = new Label { Style = FindStyle("VeryLightAndMediumLabelStyle"), VerticalOptions = LayoutOptions.Center };
				lblSubTitle.SetBinding(Label.TextProperty, new Binding("SubTitle"));
				grid.Children.Add(lblSubTitle, 1, 2);

				return new ViewCell { View = grid, Height = 60 };
			}
		}

		/// <summary>
		/// The application's style for the key, or null when it has none.
		/// </summary>
		static Style FindStyle(string key)
		{
			object value;
			// This gives null when there is no current Application, the key is missing, or the
			// resource is not a Style. The control then keeps its default look.
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value as Style;
			}
			return null;
		}
	}
}
