/*
 * Shows a list of panels as cards. The XAML-compiled page supplies the list, and LoadDataTemplate
 * builds each card in code as a ViewCell whose controls bind to one panel item. Taps on a card and
 * on its more button use bindings whose source is the page itself, so the commands are found on
 * the page's BindingContext, while the card's own context, the item, is passed as the parameter.
 * CreateCaptionLabel and CreateValueLabel place the paired caption and value labels in the card's
 * grid. MoreButtonBindingContextChanged gives a panel item the Button it is shown in whenever that
 * button's context changes.
 */
using HydraCrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HydraCrossPlatform.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListOfPanelsPage : CustomContentPage
    {
        /// <summary>
        /// Shared by every caption label made in CreateCaptionLabel; static, so one instance serves
        /// all cards.
        /// </summary>
        private static readonly Color CaptionColor = Color.FromHex("#9D9D9D");
        /// <summary>
        /// Used by the location label and by every value label made in CreateValueLabel.
        /// </summary>
        private static readonly Color ValueColor = Color.FromHex("#606060");

        public ListOfPanelsPage()
        {
            // Builds the XAML-declared content; named XAML elements are only usable after this
            // call.
            InitializeComponent();
        }

        /// <summary>
        /// A panel row's menu opens at its "..." button: the panel is given the button it shows in.
        /// </summary>
        void MoreButtonBindingContextChanged(object sender, System.EventArgs e)
        {
            // Acts only when the sender is a Button and its new context is a PanelSiteViewModel;
            // any other sender, or a context of another type including null, is ignored.
            if (sender is Button button && button.BindingContext is ViewModels.UIModels.PanelSiteViewModel panel)
            {
                panel.SelectedControl = button;
            }
        }

        // Builds one card of the panel list.
        private object LoadDataTemplate()
        {
            // Outer grid leaves a 5-unit margin on each side and 2 units above and below, with the
            // framed card in the centre cell, column 1 and row 1.
            var cellGrid = new Grid();
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

            var tapGesture = new TapGestureRecognizer();
            // The source is the page, not the cell, so the path reaches the page's BindingContext,
            // where the command lives; the cell's own context is only one item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: this));
            // Path "." passes the cell's own binding context, the tapped panel item, as the
            // command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            tapGesture.NumberOfTapsRequired = 1;
            cellGrid.GestureRecognizers.Add(tapGesture);

            var frame = new Frame
            {
                OutlineColor = Color.FromHex("#F2F2F2"),
                Padding = new Thickness(0),
                HasShadow = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(frame, 1);
            Grid.SetRow(frame, 1);

            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            // Rows 0 and 10 are 10-unit padding, 1 holds the name, 2 the location, 3 and 6 are
            // 2-unit gaps, 4/5 and 7/8 are caption/value pairs, and star row 9 takes any leftover
            // height.
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            // Columns 0 and 8 are 10-unit padding; 1, 3 and 5 split the free width equally; 2, 4
            // and 6 are 2-unit gaps; 7 is sized to its content, the more button.
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var connectedMarker = new BoxView
            {
                Color = Color.FromHex("#7EB338"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 4
            };
            Grid.SetColumn(connectedMarker, 0);
            Grid.SetRow(connectedMarker, 0);
            // Spanning all 11 rows with width 4 at Start, the marker draws a bar down the left
            // padding column; IsVisible is bound, so it shows only while IsPanelConnected is true.
            Grid.SetRowSpan(connectedMarker, 11);
            connectedMarker.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPanelConnected"));
            contentGrid.Children.Add(connectedMarker);

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 1);
            Grid.SetColumn(nameLabel, 1);
            // Columns 1 to 6 leave column 7 free for the more button beside the name.
            Grid.SetColumnSpan(nameLabel, 6);
            nameLabel.SetBinding(Label.TextProperty, new Binding("PanelName"));
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "LargerBlackLabelStyle");
            contentGrid.Children.Add(nameLabel);

            var locationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ValueColor,
                FontSize = 16
            };
            locationLabel.SetBinding(Label.TextProperty, new Binding("PanelLocation"));
            Grid.SetRow(locationLabel, 2);
            Grid.SetColumn(locationLabel, 1);
            Grid.SetColumnSpan(locationLabel, 6);
            // TextColor and FontSize set above are local values, so they take precedence over
            // matching setters in this style.
            locationLabel.SetDynamicResource(VisualElement.StyleProperty, "MidMediumLabelStyle");
            contentGrid.Children.Add(locationLabel);

            var btnMore = new AnimatedImageButton
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(btnMore, 7);
            Grid.SetRow(btnMore, 1);
            Grid.SetRowSpan(btnMore, 2);
            // Same page-sourced binding as the card tap, so this button calls MoreInfoPanelCommand
            // with the panel item as its parameter.
            btnMore.SetBinding(AnimatedImageButton.CommandProperty, new Binding("BindingContext.MoreInfoPanelCommand", source: this));
            btnMore.SetBinding(AnimatedImageButton.CommandParameterProperty, new Binding("."));
            // Three columns inside the button centre the 24x24 icon in column 1 between 10-unit
            // margins.
            btnMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            btnMore.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            btnMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var moreImage = new CustomImage
            {
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(moreImage, 1);
            moreImage.SetValue(CustomImage.ImageNameProperty, "MoreIconblack.png");
            btnMore.Children.Add(moreImage);
            contentGrid.Children.Add(btnMore);

            // Each caption sits one row above its value in the same column. For example, serialno
            // is at row 4 column 5, and its value at row 5 spans columns 5 to 7 and wraps.
            // lastconnected starts at gap column 4 and, with span 4, covers columns 4 to 7.
            contentGrid.Children.Add(CreateCaptionLabel("loops", 4, 1, 1));
            contentGrid.Children.Add(CreateValueLabel("NumberOfLoops", 5, 1, 1, null));
            contentGrid.Children.Add(CreateCaptionLabel("devices", 4, 3, 1));
            contentGrid.Children.Add(CreateValueLabel("NoOfDevices", 5, 3, 1, null));
            contentGrid.Children.Add(CreateCaptionLabel("serialno", 4, 5, 1));
            contentGrid.Children.Add(CreateValueLabel("PanelSerialNumber", 5, 5, 3, LineBreakMode.WordWrap));
            contentGrid.Children.Add(CreateCaptionLabel("nextserviceon", 7, 1, 3));
            contentGrid.Children.Add(CreateValueLabel("NextServiceDateString", 8, 1, 3, null));
            contentGrid.Children.Add(CreateCaptionLabel("lastconnected", 7, 4, 4));
            contentGrid.Children.Add(CreateValueLabel("LastConnectedString", 8, 4, 4, LineBreakMode.TailTruncation));

            frame.Content = contentGrid;
            cellGrid.Children.Add(frame);

            // Wrapping the grid in a ViewCell makes it a list cell; the object return type matches
            // the Func<object> from which a Xamarin.Forms DataTemplate can be built.
            return new ViewCell { View = cellGrid };
        }

        private static Label CreateCaptionLabel(string textKey, int row, int column, int columnSpan)
        {
            // The caption text is resolved once here through TranslateExtension with a null
            // service provider, so it is a fixed string rather than a binding.
            var label = new Label
            {
                Text = (string)new TranslateExtension { Text = textKey }.ProvideValue(null),
                TextColor = CaptionColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            // A span of 1 is the grid default, so only larger spans are set.
            if (columnSpan > 1)
            {
                Grid.SetColumnSpan(label, columnSpan);
            }
            // A dynamic resource is looked up when the label joins a tree that holds the key, and
            // the label follows later changes to that resource.
            label.SetDynamicResource(VisualElement.StyleProperty, "MidMediumLabelStyle");
            return label;
        }

        private static Label CreateValueLabel(string bindingPath, int row, int column, int columnSpan, LineBreakMode? lineBreakMode)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ValueColor
            };
            // The binding path is resolved against the cell's context, so the value text tracks
            // that property of the panel item.
            label.SetBinding(Label.TextProperty, new Binding(bindingPath));
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            if (columnSpan > 1)
            {
                Grid.SetColumnSpan(label, columnSpan);
            }
            label.SetDynamicResource(VisualElement.StyleProperty, "MediumLabelStyle");
            // Null keeps the Label's default line-break mode; the callers pass WordWrap for the
            // serial number and TailTruncation for last connected.
            if (lineBreakMode.HasValue)
            {
                label.LineBreakMode = lineBreakMode.Value;
            }
            return label;
        }
    }
}
