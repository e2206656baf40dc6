/*
 * Builds the zone assignment page in code: a six-row grid holding a header, a device count with
 * select-all and clear buttons, a loop picker, the device list, a footer and a busy layer. Its
 * actions and changing values come from bindings to properties and commands on the BindingContext,
 * so the page holds no logic of its own.
 */
using HydraCrossPlatform.Behaviors;
using HydraCrossPlatform.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignZonesToDevicesPage : CustomContentPage
    {
        /// <summary>
        /// Only these views are kept in fields; every other view is a local that stays reachable
        /// only through MainGrid.
        /// </summary>
        private Grid MainGrid;
        private Grid Headergrid;
        private AnimatedImageButton Btnback;
        private Label lblHeader;
        private NoBorderPicker pickerLoopDDL;
        private Label lblLoopLabel;
        private ListView lstViewDeviceDetails;
        private Grid Footergrid;
        private Button btn04;
        private Frame ProgressGrid;
        private Label lblConfigure;

        public AssignZonesToDevicesPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }

        #region Private Methods

        /// <summary>
        /// The busy overlay and progress frame are added last and span all six rows and five
        /// columns, so they draw above every earlier child while IsBusy is true.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "AssignZonesToDevicesPage";

            MainGrid = new Grid
            {
                BackgroundColor = Color.FromHex("#F2F2F2"),
                RowSpacing = 0
            };
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });

            // Header
            Headergrid = new Grid
            {
                Style = (Style)GetResource("HeaderGridStyle")
            };
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            Btnback = new AnimatedImageButton
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Btnback.SetBinding(AnimatedImageButton.CommandProperty, "BackCommand");
            Btnback.SetValue(AnimatedImageButton.CommandParameterProperty, "1");
            Btnback.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            Btnback.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Btnback.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var backImage = new Image
            {
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("backbutton.PNG")
            };
            AddToGrid(Btnback, backImage, 0, 1);
            AddToGrid(Headergrid, Btnback, 0, 0, 3, 1);

            lblHeader = new Label
            {
                Style = (Style)GetResource("LargerHeaderLabelStyle"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("assignzones")
            };
            AddToGrid(Headergrid, lblHeader, 1, 2);
            AddToGrid(MainGrid, Headergrid, 0, 0, 1, 5);

            // Device count and selection state
            var deviceCountLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 10),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            var numberOfDevicesLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("DeviceInfoLabelStyle"),
                TextColor = Color.FromHex("#606060")
            };
            numberOfDevicesLabel.SetBinding(Label.TextProperty, "NumberOfDevices");
            deviceCountLayout.Children.Add(numberOfDevicesLabel);

            var devicesLabel = new Label
            {
                Text = "devices",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("DeviceInfoLabelStyle"),
                TextColor = Color.FromHex("#606060")
            };
            deviceCountLayout.Children.Add(devicesLabel);

            var selectedLabel = new Label
            {
                Text = Translate("selected"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("DeviceInfoLabelStyle")
            };
            selectedLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAllSelected");
            deviceCountLayout.Children.Add(selectedLabel);
            AddToGrid(MainGrid, deviceCountLayout, 1, 1, 1, 2);

            var selectAllButton = new Button
            {
                Text = Translate("selectall"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("LabelTypeButtonStyle"),
                TextColor = Color.FromHex("#606060"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            selectAllButton.SetBinding(Button.CommandProperty, "SelectAllCommand");
            selectAllButton.SetBinding(VisualElement.IsVisibleProperty, "IsSelectAllVisible");
            AddToGrid(MainGrid, selectAllButton, 1, 3, 1, 2);

            var clearButton = new Button
            {
                Text = Translate("clear"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("LabelTypeButtonStyle"),
                TextColor = Color.FromHex("#606060"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            clearButton.SetBinding(VisualElement.IsVisibleProperty, "IsClearVisible");
            AddToGrid(MainGrid, clearButton, 1, 3, 1, 2);

            // Loop selection
            var loopGrid = new Grid
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            loopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            loopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            loopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            loopGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            loopGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            pickerLoopDDL = new NoBorderPicker
            {
                Margin = new Thickness(10, 0, 0, 0),
                BackgroundColor = Color.White,
                FontSize = 15,
                Title = "Select Loop",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#1792E5")
            };
            pickerLoopDDL.SetBinding(NoBorderPicker.ItemsSourceProperty, "LoopNameList", BindingMode.TwoWay);
            pickerLoopDDL.SetBinding(NoBorderPicker.SelectedItemProperty, "SelectedLoop", BindingMode.TwoWay);
            AddToGrid(loopGrid, pickerLoopDDL, 0, 0);

            var dropDownImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("dropdownicon.PNG")
            };
            var dropDownTap = new TapGestureRecognizer
            {
                CommandParameter = pickerLoopDDL
            };
            dropDownTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.PickerDDLImageClicked", source: this));
            dropDownImage.GestureRecognizers.Add(dropDownTap);
            AddToGrid(loopGrid, dropDownImage, 0, 1);

            var loopSeparator = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F2F2F2")
            };
            AddToGrid(loopGrid, loopSeparator, 1, 0, 1, 3);
            AddToGrid(MainGrid, loopGrid, 2, 0, 1, 5);

            lblLoopLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("DeviceInfoLabelStyle"),
                TextColor = Color.FromHex("#606060")
            };
            lblLoopLabel.SetBinding(Label.TextProperty, "LoopLabel");
            AddToGrid(MainGrid, lblLoopLabel, 2, 1, 1, 4);

            // Device list
            lstViewDeviceDetails = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                RowHeight = 100,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = Color.FromHex("#E7E7E7")
            };
            lstViewDeviceDetails.SetBinding(ListView.ItemsSourceProperty, "DeviceDetailList");
            lstViewDeviceDetails.SetBinding(ItemTappedCommandListView.ItemTappedCommandProperty, "ItemSelectedCommand");
            lstViewDeviceDetails.ItemTemplate = new DataTemplate(LoadDataTemplate);
            AddToGrid(MainGrid, lstViewDeviceDetails, 3, 0, 1, 5);

            var bottomLine = new BoxView
            {
                BackgroundColor = (Color)GetResource("GrayShadeBottomLine")
            };
            AddToGrid(MainGrid, bottomLine, 4, 0, 1, 5);

            // Footer
            Footergrid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Footergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            Footergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4) });
            Footergrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            AddToGrid(Footergrid, new BoxView { BackgroundColor = Color.FromHex("#BFBFBF") }, 0, 0, 1, 6);
            AddToGrid(Footergrid, new BoxView { BackgroundColor = Color.FromHex("#1792E5") }, 0, 0, 1, 6);

            btn04 = new Button
            {
                Text = Translate("label04on05"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("TransparentsmallButtonStyle")
            };
            AddToGrid(Footergrid, btn04, 1, 1, 1, 2);

            var changeZoneButton = new Button
            {
                Text = Translate("changezone"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("LabelTypeButtonStyle")
            };
            changeZoneButton.SetBinding(Button.CommandProperty, "AssignCommand");
            AddToGrid(Footergrid, changeZoneButton, 1, 3);

            var doneButton = new Button
            {
                Text = Translate("done"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("LabelTypeButtonStyle")
            };
            doneButton.SetBinding(Button.CommandProperty, "SkipCommand");
            AddToGrid(Footergrid, doneButton, 1, 4);
            AddToGrid(MainGrid, Footergrid, 5, 0, 1, 5);

            // Busy overlay
            var busyOverlay = new BoxView
            {
                Color = Color.Black,
                Opacity = 0.6,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            busyOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            AddToGrid(MainGrid, busyOverlay, 0, 0, 6, 5);

            ProgressGrid = new Frame
            {
                OutlineColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            ProgressGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var progressContent = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            progressContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3) });
            progressContent.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            progressContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3) });
            progressContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3) });
            progressContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            progressContent.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            progressContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3) });

            var busyIndicator = new ActivityIndicator
            {
                Color = Color.FromHex("#1792E5"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = new OnPlatform<double> { iOS = 100, Android = 100, WinPhone = 400 }
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            AddToGrid(progressContent, busyIndicator, 1, 1);

            lblConfigure = new Label
            {
                Style = (Style)GetResource("MediumColorLabelStyle"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            lblConfigure.SetBinding(Label.TextProperty, "ConfiguringText");
            AddToGrid(progressContent, lblConfigure, 2, 1);

            ProgressGrid.Content = progressContent;
            AddToGrid(MainGrid, ProgressGrid, 0, 0, 6, 5);

            Content = MainGrid;
        }

        /// <summary>
        /// Row and column are zero-based and the spans default to one cell, so a view placed with
        /// no spans fills exactly one cell. Overlays such as the busy layer pass spans that cover
        /// every row and column.
        /// </summary>
        private static void AddToGrid(Grid grid, View view, int row, int column, int rowSpan = 1, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            Grid.SetRowSpan(view, rowSpan);
            Grid.SetColumnSpan(view, columnSpan);
            grid.Children.Add(view);
        }

        private static object GetResource(string key)
        {
            // The indexer throws when the key is missing, so every style key used here must exist
            // in the application resources.
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // ProvideValue gets null because this extension is given no service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        #endregion
    }
}
