/*
 * Builds the device list page in code: a header with back and search buttons, a search bar that
 * shares row 0 with it, a filter bar, a grouped device list and a footer add-devices button, all
 * bound to the page's binding context.
 */
namespace HydraCrossPlatform.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using HydraCrossPlatform.Behaviors;
    using HydraCrossPlatform.Controls;
    using HydraCrossPlatform.Triggers;
    
    
    public partial class MoreDevicesPage : HydraCrossPlatform.Views.CustomContentPage {
        private Grid MainGrid;
        private Grid Headergrid;
        private AnimatedImageButton BtnClose;
        private Label lblHeader;
        private AnimatedImageButton Btnsearch;
        private AnimatedImageButton btnDeviceFilter;
        private Grid searchGrid;
        /// <summary>
        /// A data trigger focuses this entry when IsSearchLayoutVisible becomes "True" and
        /// unfocuses it when it changes away.
        /// </summary>
        private MyEntry entrySerach;
        private AnimatedImageButton BtnClosesearch;
        private Image closeBlackImage;
        private Grid FilterGrid;
        private Grid ListGrid;
        private ListView lstDevices;
        private Grid FooterGrid;

        /// <summary>
        /// Header and search bar share row 0; IsHeaderLayoutVisible and IsSearchLayoutVisible pick
        /// which one shows.
        /// </summary>
        private void InitializeComponent() {
            Title = "MoreDevicesPage";

            MainGrid = new Grid {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });

            // Header
            Headergrid = new Grid();
            Grid.SetRow(Headergrid, 0);
            Grid.SetColumn(Headergrid, 0);
            Grid.SetColumnSpan(Headergrid, 3);
            Headergrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHeaderLayoutVisible", BindingMode.TwoWay));
            Headergrid.Style = (Style)Application.Current.Resources["HeaderGridStyle"];
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            BtnClose = new AnimatedImageButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(BtnClose, 0);
            Grid.SetRowSpan(BtnClose, 3);
            Grid.SetColumn(BtnClose, 0);
            BtnClose.SetBinding(AnimatedImageButton.CommandProperty, new Binding("CloseCommand"));
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            var backImage = new CustomImage {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(backImage, 1);
            backImage.SetValue(CustomImage.ImageNameProperty, "backbutton.PNG");
            BtnClose.Children.Add(backImage);
            Headergrid.Children.Add(BtnClose);

            lblHeader = new Label {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblHeader, 1);
            Grid.SetColumn(lblHeader, 2);
            lblHeader.Style = (Style)Application.Current.Resources["LargerHeaderLabelStyle"];
            lblHeader.SetBinding(Label.TextProperty, new Binding("PageTitle"));
            Headergrid.Children.Add(lblHeader);

            Btnsearch = new AnimatedImageButton {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(Btnsearch, 1);
            Grid.SetColumn(Btnsearch, 3);
            Btnsearch.SetBinding(AnimatedImageButton.CommandProperty, new Binding("SearchCommand"));
            Btnsearch.SetValue(AnimatedImageButton.CommandParameterProperty, "1");
            Btnsearch.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var searchImage = new Image {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("Search.png")
            };
            Grid.SetColumn(searchImage, 0);
            Btnsearch.Children.Add(searchImage);
            Headergrid.Children.Add(Btnsearch);
            MainGrid.Children.Add(Headergrid);

            // Search bar
            searchGrid = new Grid {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(searchGrid, 0);
            Grid.SetColumn(searchGrid, 0);
            Grid.SetColumnSpan(searchGrid, 3);
            searchGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSearchLayoutVisible", BindingMode.TwoWay));
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition());

            BtnClosesearch = new AnimatedImageButton {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(BtnClosesearch, 0);
            Grid.SetRowSpan(BtnClosesearch, 3);
            Grid.SetColumn(BtnClosesearch, 1);
            BtnClosesearch.SetBinding(AnimatedImageButton.CommandProperty, new Binding("CloseSearchCommand"));
            BtnClosesearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            BtnClosesearch.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            BtnClosesearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            closeBlackImage = new Image {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("backgrey.PNG")
            };
            Grid.SetColumn(closeBlackImage, 1);
            BtnClosesearch.Children.Add(closeBlackImage);
            searchGrid.Children.Add(BtnClosesearch);

            entrySerach = new MyEntry {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Search...",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(entrySerach, 0);
            Grid.SetRowSpan(entrySerach, 3);
            Grid.SetColumn(entrySerach, 3);
            entrySerach.SetBinding(Entry.TextProperty, new Binding("FilterText", BindingMode.TwoWay));
            var searchFocusTrigger = new DataTrigger(typeof(Entry)) {
                Binding = new Binding("IsSearchLayoutVisible", BindingMode.TwoWay),
                Value = "True"
            };
            searchFocusTrigger.EnterActions.Add(new EntryFocusTriggerAction { Focused = true });
            searchFocusTrigger.ExitActions.Add(new EntryFocusTriggerAction { Focused = false });
            entrySerach.Triggers.Add(searchFocusTrigger);
            searchGrid.Children.Add(entrySerach);
            MainGrid.Children.Add(searchGrid);

            // Filter bar
            FilterGrid = new Grid {
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(FilterGrid, 1);
            Grid.SetColumn(FilterGrid, 0);
            Grid.SetColumnSpan(FilterGrid, 3);
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            FilterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            FilterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            FilterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var filterButtonGrid = new Grid {
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(filterButtonGrid, 1);
            filterButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            filterButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            filterButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            btnDeviceFilter = new AnimatedImageButton {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(btnDeviceFilter, 0);
            Grid.SetColumn(btnDeviceFilter, 2);
            btnDeviceFilter.SetBinding(AnimatedImageButton.CommandProperty, new Binding("FilterDevicesCommand"));
            btnDeviceFilter.SetValue(AnimatedImageButton.CommandParameterProperty, "1");
            btnDeviceFilter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            btnDeviceFilter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var filterImage = new Image {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("Filter.png")
            };
            Grid.SetColumn(filterImage, 1);
            btnDeviceFilter.Children.Add(filterImage);
            filterButtonGrid.Children.Add(btnDeviceFilter);
            FilterGrid.Children.Add(filterButtonGrid);

            var filterSeparator = new BoxView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = new Color(0.9490196108818054, 0.9490196108818054, 0.9490196108818054, 1)
            };
            Grid.SetRow(filterSeparator, 1);
            Grid.SetColumn(filterSeparator, 0);
            Grid.SetColumnSpan(filterSeparator, 3);
            FilterGrid.Children.Add(filterSeparator);
            MainGrid.Children.Add(FilterGrid);

            // Device list
            ListGrid = new Grid {
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(ListGrid, 2);
            Grid.SetColumn(ListGrid, 0);
            Grid.SetColumnSpan(ListGrid, 3);
            ListGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ListGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            lstDevices = new ListView(ListViewCachingStrategy.RecycleElement) {
                GroupDisplayBinding = new Binding("Title"),
                GroupShortNameBinding = new Binding("ShortName"),
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsGroupingEnabled = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorColor = new Color(0.9490196108818054, 0.9490196108818054, 0.9490196108818054, 1)
            };
            lstDevices.SetBinding(ItemTappedCommandListView.ItemTappedCommandProperty, new Binding("ItemSelectedCommand"));
            lstDevices.SetBinding(ListView.ItemsSourceProperty, new Binding("ListOfViewDevices", BindingMode.TwoWay));

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new HydraCrossPlatform.Views.MoreDevicesPage.DeviceRowTemplateLoader();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, lstDevices, ListGrid, MainGrid, this };
            itemTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = new System.Func<object>(itemTemplateLoader.LoadDataTemplate);
            lstDevices.ItemTemplate = itemTemplate;

            var groupHeaderTemplate = new DataTemplate();
            var groupHeaderTemplateLoader = new HydraCrossPlatform.Views.MoreDevicesPage.GroupHeaderTemplateLoader();
            groupHeaderTemplateLoader.parentValues = new object[] { groupHeaderTemplate, lstDevices, ListGrid, MainGrid, this };
            groupHeaderTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)groupHeaderTemplate).LoadTemplate = new System.Func<object>(groupHeaderTemplateLoader.LoadDataTemplate);
            lstDevices.GroupHeaderTemplate = groupHeaderTemplate;

            ListGrid.Children.Add(lstDevices);
            MainGrid.Children.Add(ListGrid);

            var bottomLine = new BoxView();
            Grid.SetRow(bottomLine, 3);
            Grid.SetColumn(bottomLine, 0);
            Grid.SetColumnSpan(bottomLine, 3);
            bottomLine.BackgroundColor = (Color)Application.Current.Resources["GrayShadeBottomLine"];
            MainGrid.Children.Add(bottomLine);

            // Footer
            FooterGrid = new Grid {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(FooterGrid, 4);
            Grid.SetColumn(FooterGrid, 0);
            Grid.SetColumnSpan(FooterGrid, 3);
            FooterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            FooterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            FooterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            FooterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var addDevicesButton = new Button {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(addDevicesButton, 0);
            Grid.SetColumn(addDevicesButton, 1);
            addDevicesButton.SetBinding(Button.CommandProperty, new Binding("AddDevicesCommand"));
            addDevicesButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsButtonEnable", BindingMode.TwoWay));
            addDevicesButton.Style = (Style)Application.Current.Resources["TransparentButtonStyle"];
            addDevicesButton.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "addevices" }).ProvideValue(null);
            addDevicesButton.SetBinding(Button.TextColorProperty, new Binding("SaveButtonColor", BindingMode.TwoWay));
            FooterGrid.Children.Add(addDevicesButton);
            MainGrid.Children.Add(FooterGrid);

            Content = MainGrid;
        }
    }
}
