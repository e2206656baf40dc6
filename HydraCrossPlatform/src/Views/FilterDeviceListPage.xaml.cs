/*
 * Builds the filter page as a tree of views: a header with a close button, an action bar with the
 * device count and a clear button, a scrollable grid of three filter groups, a one-unit divider
 * and an apply button. Every list, label and command binds by path against the page's
 * BindingContext, which is assigned elsewhere. The helpers fill FilterGrid by a fixed scheme: each
 * group header goes in an even row and its list in the odd row below it. Strings come from
 * Translate and styles, colours and fonts from GetResource.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using HydraCrossPlatform.Services;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.Behaviors;
using Honeywell.EVVOTRO.Tools.Logger;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterDeviceListPage : CustomContentPage
    {
        /// <summary>
        /// Views are kept as fields once built. MainGrid's rows are 0 header (56 high), 1 actions,
        /// 2 scrolling filters (star), 3 divider (1 high) and 4 footer.
        /// </summary>
        private Grid MainGrid;
        private Grid Headergrid;
        private AnimatedImageButton BtnClose;
        private Image closeImage;
        private Label lblHeader;
        private Grid FilterActionGrid;
        private Label lblNumberOfDevices;
        private Button btnClear;
        private ScrollView scrollViewFilterDetails;
        private Grid FilterGrid;
        private Grid hdrByConfigStatus;
        private Label lblConfigStatusGroupText;
        private ListView lstByConfigStatus;
        private Grid hdrInputDeviceGroupText;
        private Label lblInputDeviceGroupText;
        private ListView lstByInputDeviceType;
        private Grid hdrOutputDeviceGroupText;
        private Label lblOutputDeviceGroupText;
        private ListView lstByOutputDeviceType;
        private Grid Footergrid;
        private Button btnApply;

        /// <summary>
        /// Builds the whole layout in code; all bindings resolve against the BindingContext set
        /// later.
        /// </summary>
        public FilterDeviceListPage ()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Each child gets its grid position before it is added, and Content is set last, so the
        /// page receives the finished tree.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "FilterDeviceListPage";

            MainGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0
            };
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            Headergrid = new Grid
            {
                Style = (Style)GetResource("HeaderGridStyle")
            };
            Grid.SetRow(Headergrid, 0);
            Grid.SetColumn(Headergrid, 0);
            Grid.SetColumnSpan(Headergrid, 5);
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            BtnClose = new AnimatedImageButton
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(BtnClose, 0);
            Grid.SetRowSpan(BtnClose, 3);
            Grid.SetColumn(BtnClose, 0);
            BtnClose.SetBinding(AnimatedImageButton.CommandProperty, "CloseCommand");
            BtnClose.SetValue(AnimatedImageButton.CommandParameterProperty, "1");
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            closeImage = new Image
            {
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("backbutton.PNG")
            };
            Grid.SetColumn(closeImage, 1);
            BtnClose.Children.Add(closeImage);
            Headergrid.Children.Add(BtnClose);

            lblHeader = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("filterdevicelist"),
                Style = (Style)GetResource("LargerHeaderLabelStyle"),
                TextColor = Color.White
            };
            Grid.SetRow(lblHeader, 1);
            Grid.SetColumn(lblHeader, 2);
            Headergrid.Children.Add(lblHeader);
            MainGrid.Children.Add(Headergrid);

            // Filter actions
            FilterActionGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F2F2F2"),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(FilterActionGrid, 1);
            Grid.SetColumn(FilterActionGrid, 0);
            Grid.SetColumnSpan(FilterActionGrid, 5);
            FilterActionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(16) });
            FilterActionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            FilterActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            FilterActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            FilterActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterActionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            lblNumberOfDevices = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            lblNumberOfDevices.SetBinding(Label.TextProperty, "NumberOfDevices");
            Grid.SetColumn(lblNumberOfDevices, 1);
            Grid.SetRow(lblNumberOfDevices, 1);
            lblNumberOfDevices.Style = (Style)GetResource("DeviceInfoLabelStyle");
            FilterActionGrid.Children.Add(lblNumberOfDevices);

            btnClear = new Button
            {
                Text = Translate("clear"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            btnClear.SetBinding(Button.CommandProperty, "ClearFilterCommand");
            btnClear.CommandParameter = "1";
            Grid.SetColumn(btnClear, 3);
            Grid.SetRow(btnClear, 1);
            btnClear.Style = (Style)GetResource("TransparentGreyButtonStyle");
            btnClear.FontSize = (double)GetResource("MidMediumSize");
            btnClear.FontFamily = (string)GetResource("HoneywellSansRegularBold");
            FilterActionGrid.Children.Add(btnClear);
            MainGrid.Children.Add(FilterActionGrid);

            // Filter details
            scrollViewFilterDetails = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(scrollViewFilterDetails, 2);
            Grid.SetColumn(scrollViewFilterDetails, 0);
            Grid.SetColumnSpan(scrollViewFilterDetails, 5);

            FilterGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            for (int row = 0; row < 6; row++)
            {
                FilterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            // By configuration status
            hdrByConfigStatus = CreateGroupHeaderGrid(0, 8);
            lblConfigStatusGroupText = CreateGroupHeaderLabel("byconfigstatus");
            hdrByConfigStatus.Children.Add(lblConfigStatusGroupText);
            FilterGrid.Children.Add(hdrByConfigStatus);

            lstByConfigStatus = CreateFilterListView(1, "ByConfigStatusFilterList", "ByConfigStatusItemSelectedCommand");
            lstByConfigStatus.ItemTemplate = new DataTemplate(CreateConfigStatusFilterCell);
            FilterGrid.Children.Add(lstByConfigStatus);

            // By input device type
            hdrInputDeviceGroupText = CreateGroupHeaderGrid(2, 16);
            lblInputDeviceGroupText = CreateGroupHeaderLabel("byinputdevicetype");
            hdrInputDeviceGroupText.Children.Add(lblInputDeviceGroupText);
            FilterGrid.Children.Add(hdrInputDeviceGroupText);

            lstByInputDeviceType = CreateFilterListView(3, "ByInputDeviceTypeFilterList", "ByInputDeviceItemSelectedCommand");
            lstByInputDeviceType.ItemTemplate = CreateInputDeviceTypeTemplate();
            FilterGrid.Children.Add(lstByInputDeviceType);

            // By output device type
            hdrOutputDeviceGroupText = CreateGroupHeaderGrid(4, 16);
            lblOutputDeviceGroupText = CreateGroupHeaderLabel("byoutputdevicetype");
            hdrOutputDeviceGroupText.Children.Add(lblOutputDeviceGroupText);
            FilterGrid.Children.Add(hdrOutputDeviceGroupText);

            lstByOutputDeviceType = CreateFilterListView(5, "ByOutputDeviceTypeFilterList", "ByOutputDeviceItemSelectedCommand");
            lstByOutputDeviceType.ItemTemplate = new DataTemplate(LoadByOutputDeviceTypeTemplate);
            FilterGrid.Children.Add(lstByOutputDeviceType);

            scrollViewFilterDetails.Content = FilterGrid;
            MainGrid.Children.Add(scrollViewFilterDetails);

            // Bottom line
            var bottomLine = new BoxView();
            Grid.SetRow(bottomLine, 3);
            Grid.SetColumn(bottomLine, 0);
            Grid.SetColumnSpan(bottomLine, 5);
            bottomLine.BackgroundColor = (Color)GetResource("GrayShadeBottomLine");
            MainGrid.Children.Add(bottomLine);

            // Footer
            Footergrid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Footergrid, 4);
            Grid.SetColumn(Footergrid, 0);
            Grid.SetColumnSpan(Footergrid, 5);
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            Footergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            Footergrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Footergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            btnApply = new Button
            {
                Text = Translate("apply"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(btnApply, 1);
            Grid.SetColumn(btnApply, 1);
            btnApply.SetBinding(Button.CommandProperty, "ApplyFilterCommand");
            btnApply.Style = (Style)GetResource("GeneralButtonStyle");
            btnApply.Margin = new Thickness(0, 5, 0, 5);
            Footergrid.Children.Add(btnApply);
            MainGrid.Children.Add(Footergrid);

            Content = MainGrid;
        }

        /// <summary>
        /// topRowHeight is the gap above the group title: 8 for the first group, 16 for the later
        /// two.
        /// </summary>
        private Grid CreateGroupHeaderGrid(int row, double topRowHeight)
        {
            var header = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.FromHex("#F2F2F2")
            };
            // Spanning all five FilterGrid columns lets the grey background run under the 20-unit
            // side margins too.
            Grid.SetColumn(header, 0);
            Grid.SetColumnSpan(header, 5);
            Grid.SetRow(header, row);
            // For CreateGroupHeaderGrid(2, 16) the rows are 16, auto and 8 high, so the title sits
            // in the auto row with 16 units of grey above it and 8 below.
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(topRowHeight) });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8) });
            // The 20-wide side columns line the title up with FilterGrid's own 20-unit margins.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            return header;
        }

        private Label CreateGroupHeaderLabel(string textKey)
        {
            var label = new Label
            {
                Text = Translate(textKey),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Row 1, column 1 is the auto-height, star-width cell of a CreateGroupHeaderGrid grid,
            // so the label only lines up when added to one.
            Grid.SetColumn(label, 1);
            Grid.SetRow(label, 1);
            label.Style = (Style)GetResource("DeviceInfoLabelStyle");
            return label;
        }

        /// <summary>
        /// row must be the odd FilterGrid row directly under its group header (1, 3 or 5).
        /// </summary>
        private ListView CreateFilterListView(int row, string itemsSourcePath, string itemTappedCommandPath)
        {
            // RecycleElement reuses cells, so item templates must take all their state from
            // bindings rather than from per-cell setup.
            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = Color.FromHex("#E7E7E7"),
                RowHeight = 55,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The path names a collection on the page's binding context, not on a list item.
            listView.SetBinding(ListView.ItemsSourceProperty, itemsSourcePath);
            // No column is set, so the list starts at column 0 and the span covers all five
            // columns.
            Grid.SetRow(listView, row);
            Grid.SetColumnSpan(listView, 5);
            // The tap command goes through ItemTappedCommandListView's attached property, so the
            // same binding path must exist on the page's binding context.
            listView.SetBinding(ItemTappedCommandListView.ItemTappedCommandProperty, itemTappedCommandPath);
            return listView;
        }

        /// <summary>
        /// Strings go through TranslateExtension, the same path a XAML markup extension uses.
        /// </summary>
        private static string Translate(string key)
        {
            // Calls ProvideValue with a null service provider, so the lookup must not depend on
            // one; the cast means a missing or non-string result comes back as null or throws.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Returns object, so every caller casts. For example, (double)GetResource("MidMediumSize")
        /// throws InvalidCastException unless the stored value is a boxed double.
        /// </summary>
        private object GetResource(string key)
        {
            object value;
            // Page resources take precedence; if the key is absent here, the indexer on the
            // application dictionary throws rather than returning null.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // Application.Current must already exist when the page is constructed, or this line
            // throws.
            return Application.Current.Resources[key];
        }
    }
}
