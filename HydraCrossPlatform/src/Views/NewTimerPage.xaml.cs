/*
 * Builds the timer editing page entirely in code: a header with a back button and a bound title, a
 * settings grid with start time, stop time and repeat rows, a delete button, a create or save
 * button, and two pop-ups. Static helpers make the repeated pieces from shared application styles,
 * fixed colours and translated text. InitializeComponent then places those pieces in MainGrid in
 * drawing order. All behaviour flows through bindings to the page's binding context.
 * IsRepeatModeVisible and IsCustomRepeatVisible each show one pop-up together with its dimming
 * overlay, and the custom days list builds its rows with LoadCustomDayCell.
 */
using System;
using HydraCrossPlatform.Behaviors;
using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    public partial class NewTimerPage : CustomContentPage
    {
        private Grid MainGrid;
        private Grid Headergrid;
        /// <summary>
        /// Runs CloseCommand with the parameter "1" and fills the header's left Auto column.
        /// </summary>
        private AnimatedImageButton BtnClose;
        private Label lblHeader;
        private TimePicker substarttimer;
        private TimePicker substoptimer;
        /// <summary>
        /// Shows SelectedRepeatMode as its text and runs RepeatModeCommand when tapped.
        /// </summary>
        private Button subrepeat;
        private Button btnDeletetimer;
        private Button btnCreate;
        /// <summary>
        /// Rows come from ListOfCustomDays, and LoadCustomDayCell builds each one with a check box
        /// bound two-way to IsDayChecked.
        /// </summary>
        private ListView lstCustomdays;
        private Button btncancel;
        private Button btnok;
        private Button btndaily;
        private Button btnmontofri;
        private Button btncustom;

        #region Alert messaging

        /// <summary>
        /// Sets an alert screen, which asks the user their action.  
        /// Calls the AlertMessage event in the caller on each button press.
        /// </summary>
        /// <param name="title">The title of the message</param>
        /// <param name="message">The body of the message</param>  
        /// <param name="messageType">Used to set the type of message and get user response</param>  
        /// <param name="leftCommand">ICommand to execute if left button pressed</param>  
        /// <param name="rightCommand">ICommand to execute if right button pressed</param>  
        /// <param name="leftButtonText">The text of the left button</param>  
        /// <param name="rightButtonText">The text of the right button</param>  
        /// <param name="parameter">Object return on event for binding</param>
        public override async void SetAlert(string title, string message, string leftButtonText, string rightButtonText, MessageTypeEnum messageType, Command leftCommand, Command rightCommand, object parameter = null, CustomContentPage customPage = null)
        {
            // This only forwards to the base page with all arguments unchanged.
            base.SetAlert(title, message, leftButtonText, rightButtonText, messageType, leftCommand, rightCommand, parameter, customPage);
        }
        #endregion
        public NewTimerPage()
        {
            // InitializeComponent builds the whole view tree and assigns Content, so the page
            // stays empty without it.
            InitializeComponent();
        }

        /// <summary>
        /// The resource dictionary indexer throws when the key is absent, so every style key used
        /// here must exist in the application resources.
        /// </summary>
        private static object GetResource(string key)
        {
            // Application.Current must be non-null here, so the page can only be built once the
            // application object exists.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// No service provider is passed, so this works only while the extension's ProvideValue
        /// ignores its argument. The result is cast to string.
        /// </summary>
        private static string Translate(string key)
        {
            // If ProvideValue returns something other than a string, this cast throws.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static Color GreyTextColor
        {
            // #606060 is RGB 96, 96, 96, the same grey LoadCustomDayCell uses for its day labels.
            get { return Color.FromHex("#606060"); }
        }

        private static Color SeparatorColor
        {
            // #F2F2F2 is 242/255 ≈ 0.949 per channel, the same separator colour MoreDevicesPage
            // uses.
            get { return Color.FromHex("#F2F2F2"); }
        }

        private static Color DialogButtonTextColor
        {
            // Text colour for the cancel and ok buttons of the custom days pop-up.
            get { return Color.FromHex("#1792E5"); }
        }

        private static BoxView CreateSeparator()
        {
            // Each call returns a new BoxView, so every separator is its own child, and its 1-unit
            // height matches the 1-unit separator rows of contentGrid.
            return new BoxView
            {
                BackgroundColor = SeparatorColor,
                HeightRequest = 1d,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// The row puts the translated label on the left and the value view followed by a right
        /// arrow on the right. The caller still places the row in its grid.
        /// </summary>
        private static StackLayout CreateSettingRow(string labelKey, View valueView)
        {
            var row = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // FillAndExpand lets the label take the spare width on the left, while valueLayout,
            // with EndAndExpand, is pushed to the right edge.
            var label = new Label
            {
                Style = (Style)GetResource("MediumLabelStyle"),
                TextColor = GreyTextColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate(labelKey)
            };
            row.Children.Add(label);

            var valueLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // The value view goes first so the arrow always follows it.
            valueLayout.Children.Add(valueView);
            // The string Source converts implicitly to a file image source.
            valueLayout.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Source = "arrowright.PNG"
            });
            row.Children.Add(valueLayout);

            return row;
        }

        /// <summary>
        /// The overlay spans all three columns and both rows of MainGrid, so it dims the header as
        /// well as the content. It therefore only fits when added to MainGrid.
        /// </summary>
        private static BoxView CreateOverlay(string visibilityPath)
        {
            // Black at opacity 0.6 leaves 40% of the brightness of whatever lies beneath it.
            var overlay = new BoxView
            {
                Color = Color.FromRgba(0d, 0d, 0d, 1d),
                Opacity = 0.6,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Bind this to the same property as its pop-up frame so the dimming and the dialog
            // show and hide together.
            overlay.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            // Covers columns 0 to 2 and rows 0 to 1 of MainGrid, which is the whole page.
            Grid.SetColumn(overlay, 0);
            Grid.SetColumnSpan(overlay, 3);
            Grid.SetRow(overlay, 0);
            Grid.SetRowSpan(overlay, 2);
            return overlay;
        }

        /// <summary>
        /// Builds one full-width choice in the stacked repeat-mode pop-up, styled like the repeat
        /// row's value button.
        /// </summary>
        private static Button CreateRepeatOptionButton(string textKey, string commandPath)
        {
            var button = new Button
            {
                Text = Translate(textKey),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)GetResource("TransparentGreyButtonStyle"),
                TextColor = GreyTextColor
            };
            // The command comes only from the binding context, so the button does nothing until a
            // view model exposing this path is set.
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// The button sits in row 1 of the custom-days grid, under the list. Columns 2 and 3 are
        /// Auto columns after the star column, so passing 2 for cancel and 3 for ok keeps them
        /// right-aligned in that order.
        /// </summary>
        private static Button CreateDialogButton(string textKey, string commandPath, int column)
        {
            var button = new Button
            {
                Text = Translate(textKey),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("TransparentButtonStyle"),
                TextColor = DialogButtonTextColor
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            // Row 1 is the Auto row under the list, which fills the star row 0 above it.
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, column);
            return button;
        }

        /// <summary>
        /// Later children of MainGrid draw on top of earlier ones. The order is header, content,
        /// custom-days overlay and frame, then repeat overlay and frame, so each pop-up covers the
        /// page. Moving those adds earlier would hide the pop-ups beneath the content. The content
        /// rows are 0/2/4 settings, 1/3/5 separators, 6 delete, 7 star spacer, 8 bottom line, 9
        /// create, 10 padding.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "NewTimerPage";

            MainGrid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            Headergrid = new Grid { Style = (Style)GetResource("HeaderGridStyle") };
            Grid.SetRow(Headergrid, 0);
            Grid.SetColumn(Headergrid, 0);
            Grid.SetColumnSpan(Headergrid, 3);
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            Headergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Headergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            BtnClose = new AnimatedImageButton();
            Grid.SetRow(BtnClose, 0);
            Grid.SetRowSpan(BtnClose, 3);
            Grid.SetColumn(BtnClose, 0);
            BtnClose.SetBinding(AnimatedImageButton.CommandProperty, "CloseCommand");
            BtnClose.SetValue(AnimatedImageButton.CommandParameterProperty, "1");
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            BtnClose.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            var backImage = new Image
            {
                WidthRequest = 24d,
                HeightRequest = 24d,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = "backbutton.PNG"
            };
            Grid.SetColumn(backImage, 1);
            BtnClose.Children.Add(backImage);
            Headergrid.Children.Add(BtnClose);

            lblHeader = new Label
            {
                Style = (Style)GetResource("LargerHeaderLabelStyle"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblHeader, 1);
            Grid.SetColumn(lblHeader, 2);
            lblHeader.SetBinding(Label.TextProperty, "LblTimerTitle");
            Headergrid.Children.Add(lblHeader);

            MainGrid.Children.Add(Headergrid);

            // Timer settings
            var contentGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentGrid, 1);
            Grid.SetColumn(contentGrid, 0);
            Grid.SetColumnSpan(contentGrid, 3);
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            substarttimer = new TimePicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = GreyTextColor
            };
            substarttimer.SetBinding(TimePicker.TimeProperty, "SelectedStartTime");
            var startRow = CreateSettingRow("starttimer", substarttimer);
            Grid.SetRow(startRow, 0);
            Grid.SetColumn(startRow, 1);
            contentGrid.Children.Add(startRow);

            var startSeparator = CreateSeparator();
            Grid.SetRow(startSeparator, 1);
            Grid.SetColumnSpan(startSeparator, 3);
            contentGrid.Children.Add(startSeparator);

            substoptimer = new TimePicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = GreyTextColor
            };
            substoptimer.SetBinding(TimePicker.TimeProperty, "SelectedStopTime");
            var stopRow = CreateSettingRow("stoptimer", substoptimer);
            Grid.SetRow(stopRow, 2);
            Grid.SetColumn(stopRow, 1);
            contentGrid.Children.Add(stopRow);

            var stopSeparator = CreateSeparator();
            Grid.SetRow(stopSeparator, 3);
            Grid.SetColumnSpan(stopSeparator, 3);
            contentGrid.Children.Add(stopSeparator);

            subrepeat = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)GetResource("TransparentGreyButtonStyle"),
                TextColor = GreyTextColor
            };
            subrepeat.SetBinding(Button.TextProperty, "SelectedRepeatMode");
            subrepeat.SetBinding(Button.CommandProperty, "RepeatModeCommand");
            var repeatRow = CreateSettingRow("repeat", subrepeat);
            Grid.SetRow(repeatRow, 4);
            Grid.SetColumn(repeatRow, 1);
            contentGrid.Children.Add(repeatRow);

            var repeatSeparator = CreateSeparator();
            Grid.SetRow(repeatSeparator, 5);
            Grid.SetColumnSpan(repeatSeparator, 3);
            contentGrid.Children.Add(repeatSeparator);

            btnDeletetimer = new Button
            {
                Text = Translate("deletetimer"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("TransparentButtonStyle"),
                TextColor = Color.Red
            };
            Grid.SetRow(btnDeletetimer, 6);
            Grid.SetColumn(btnDeletetimer, 1);
            Grid.SetColumnSpan(btnDeletetimer, 2);
            btnDeletetimer.SetBinding(Button.CommandProperty, "DeleteTimerPageCommand");
            btnDeletetimer.SetBinding(VisualElement.IsVisibleProperty, "IsDeleteTimerVisible");
            contentGrid.Children.Add(btnDeletetimer);

            var bottomLine = new BoxView
            {
                WidthRequest = 1d,
                BackgroundColor = (Color)GetResource("GrayShadeBottomLine")
            };
            Grid.SetRow(bottomLine, 8);
            Grid.SetColumnSpan(bottomLine, 3);
            contentGrid.Children.Add(bottomLine);

            btnCreate = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("GeneralButtonStyle")
            };
            Grid.SetRow(btnCreate, 9);
            Grid.SetColumn(btnCreate, 1);
            btnCreate.SetBinding(Button.TextProperty, "CreateSaveButton");
            btnCreate.SetBinding(Button.CommandProperty, "SaveDeviceCommand");
            contentGrid.Children.Add(btnCreate);

            MainGrid.Children.Add(contentGrid);

            // Custom days pop-up
            MainGrid.Children.Add(CreateOverlay("IsCustomRepeatVisible"));

            var customDaysFrame = new Frame
            {
                OutlineColor = Color.Black,
                Margin = new Thickness(0d),
                WidthRequest = 280d,
                HeightRequest = 480d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                HasShadow = true
            };
            customDaysFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCustomRepeatVisible");
            Grid.SetColumn(customDaysFrame, 0);
            Grid.SetColumnSpan(customDaysFrame, 3);
            Grid.SetRow(customDaysFrame, 0);
            Grid.SetRowSpan(customDaysFrame, 2);

            var customDaysGrid = new Grid();
            customDaysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            customDaysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            customDaysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            customDaysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            customDaysGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            customDaysGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            customDaysGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            lstCustomdays = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                RowHeight = 56,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = Color.FromHex("#E7E7E7")
            };
            Grid.SetRow(lstCustomdays, 0);
            Grid.SetColumn(lstCustomdays, 0);
            Grid.SetColumnSpan(lstCustomdays, 5);
            lstCustomdays.SetBinding(ListView.ItemsSourceProperty, "ListOfCustomDays");
            lstCustomdays.SetBinding(ItemTappedCommandListView.ItemTappedCommandProperty, "ItemSelectedCommand");

            lstCustomdays.ItemTemplate = new DataTemplate(LoadCustomDayCell);
            customDaysGrid.Children.Add(lstCustomdays);

            btncancel = CreateDialogButton("cancel", "CancelDayCommand", 2);
            customDaysGrid.Children.Add(btncancel);

            btnok = CreateDialogButton("ok", "OkDayCommand", 3);
            customDaysGrid.Children.Add(btnok);

            customDaysFrame.Content = customDaysGrid;
            MainGrid.Children.Add(customDaysFrame);

            // Repeat mode pop-up
            var repeatOverlay = CreateOverlay("IsRepeatModeVisible");
            var emptyAreaTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            emptyAreaTap.SetBinding(TapGestureRecognizer.CommandProperty, "EmptyAreaTapGesture");
            repeatOverlay.GestureRecognizers.Add(emptyAreaTap);
            MainGrid.Children.Add(repeatOverlay);

            var repeatModeFrame = new Frame
            {
                OutlineColor = Color.Black,
                WidthRequest = 280d,
                HeightRequest = 150d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                HasShadow = true
            };
            repeatModeFrame.SetBinding(VisualElement.IsVisibleProperty, "IsRepeatModeVisible");
            Grid.SetColumn(repeatModeFrame, 0);
            Grid.SetColumnSpan(repeatModeFrame, 3);
            Grid.SetRow(repeatModeFrame, 0);
            Grid.SetRowSpan(repeatModeFrame, 2);

            var repeatModeLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            btndaily = CreateRepeatOptionButton("daily", "DailyCommand");
            repeatModeLayout.Children.Add(btndaily);
            repeatModeLayout.Children.Add(CreateSeparator());

            btnmontofri = CreateRepeatOptionButton("montofri", "MonToFriCommand");
            repeatModeLayout.Children.Add(btnmontofri);
            repeatModeLayout.Children.Add(CreateSeparator());

            btncustom = CreateRepeatOptionButton("customrepeat", "CustomRepeatCommand");
            repeatModeLayout.Children.Add(btncustom);

            repeatModeFrame.Content = repeatModeLayout;
            MainGrid.Children.Add(repeatModeFrame);

            Content = MainGrid;
        }
    }
}
