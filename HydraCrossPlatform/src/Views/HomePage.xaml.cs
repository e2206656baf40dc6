/*
 * Builds in code the cell template for a list of sites. LoadDataTemplate returns a new ViewCell
 * each call, and its return type of object matches the Func<object> that a Xamarin.Forms
 * DataTemplate accepts. Inside a shadowed card, labels are bound by path to the cell item's
 * SiteName, SiteLocation, ProjectType and NumberOfPanels. The more button gets its command from
 * the page's own binding context and passes the cell's item as the parameter, which links each row
 * to the page's view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Controls;
using HydraCrossPlatform.StringResources;

namespace HydraCrossPlatform.Views
{
    public partial class HomePage : CustomContentPage
    {
        public HomePage()
        {
            // Loads the markup half of this partial class; it has to run before any element
            // declared in XAML is used.
            InitializeComponent();
        }

        //xaml code start
        public object LoadDataTemplate()
        {
            // The fixed outer columns and rows put a margin around the star cell that holds the
            // card: 5 units on the left and right and 2 on the top and bottom. A cell 300 units
            // wide therefore leaves 290 for the card.
            var table = new Grid();
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            // The Frame goes in column 1, row 1, the only star cell, so it fills the cell minus
            // the margins.
            var cards = new Frame
            {
                OutlineColor = Color.FromRgb(242, 242, 242),
                HasShadow = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(cards, 1);
            Grid.SetRow(cards, 1);
            var gridMain = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            // Rows hold the name (0), the location (1), a fixed 2-unit gap (2), the captions (3)
            // and the values (4); the star row 5 takes up any leftover height.
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Columns hold the project type (0), a 10-unit gap (1) and the panel count (2). The
            // star column 3 takes the remaining width, which pushes the auto-sized column 4, the
            // more button, to the right edge.
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
            
            // The name and location labels span all five columns, so their text can run across the
            // full card width.
            var LableProjectName = new Label
            {
                Style = (Style)Application.Current.Resources["LargerBlackLabelStyle"],
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center, 
            };
            LableProjectName.SetBinding(Label.TextProperty, "SiteName");
            Grid.SetRow(LableProjectName, 0);
            Grid.SetColumn(LableProjectName, 0);
            Grid.SetColumnSpan(LableProjectName, 5);
            var LableSiteLocation = new Label
            {
                Style = (Style)Application.Current.Resources["MidMediumLabelStyle"],
                TextColor = Color.FromRgb(96, 96, 96),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16
            };
            LableSiteLocation.SetBinding(Label.TextProperty, "SiteLocation");
            Grid.SetRow(LableSiteLocation, 1);
            Grid.SetColumn(LableSiteLocation, 0);
            Grid.SetColumnSpan(LableSiteLocation, 5);
            // The button lays out its own children in columns, so the icon is placed through the
            // button's own ColumnDefinitions. It spans rows 0 and 1 so that it stays beside both
            // the name and the location.
            var btnMore = new AnimatedImageButton
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(btnMore, 4);
            Grid.SetRow(btnMore, 0);
            Grid.SetRowSpan(btnMore, 2);
            // The source is the page, so the path is resolved against the page's BindingContext
            // rather than the cell's item. The "." binding in the next line then passes the row's
            // item itself as CommandParameter, which tells the shared command which site was
            // tapped.
            btnMore.SetBinding(AnimatedImageButton.CommandProperty, new Binding("BindingContext.MoreInfoPanelCommand", source: this));
            btnMore.SetBinding(AnimatedImageButton.CommandParameterProperty, new Binding("."));
            // The 2-unit side columns leave the icon in the star column, where its Center options
            // keep the 24x24 image in the middle of the button.
            btnMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            btnMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            btnMore.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            var moreIcon = new CustomImage
            {
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                ImageName = "MoreIconblack.png"
            };
            Grid.SetColumn(moreIcon, 1);
            btnMore.Children.Add(moreIcon);

            // The caption texts come from AppResources and are not bound, so they are the same on
            // every row. Their lighter grey (157) sets them apart from the bound values below them
            // (96).
            var LabelNumberofPanels = new Label
            {
                Text = (AppResources.panels),
                Style = (Style)Application.Current.Resources["MidMediumLabelStyle"],
                TextColor = Color.FromRgb(157, 157, 157),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetRow(LabelNumberofPanels, 3);
            Grid.SetColumn(LabelNumberofPanels, 2);

            var NumberofPanels = new Label
            {
                Style = (Style)Application.Current.Resources["MediumLabelStyle"],
                TextColor = Color.FromRgb(96, 96, 96),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            NumberofPanels.SetBinding(Label.TextProperty, "NumberOfPanels");
            Grid.SetRow(NumberofPanels, 4);
            Grid.SetColumn(NumberofPanels, 2);

            var LabelType = new Label
            {
                Text = (AppResources.projecttype),
                Style = (Style)Application.Current.Resources["MidMediumLabelStyle"],
                TextColor = Color.FromRgb(157, 157, 157),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetRow(LabelType, 3);
            Grid.SetColumn(LabelType, 0);

            var ProjectType = new Label
            {
                Style = (Style)Application.Current.Resources["MediumLabelStyle"],
                TextColor = Color.FromRgb(96, 96, 96),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            ProjectType.SetBinding(Label.TextProperty, "ProjectType");
            Grid.SetRow(ProjectType, 4);
            Grid.SetColumn(ProjectType, 0);


            // Row and column values were set on each view before this, and they take effect once
            // the views are added here.
            gridMain.Children.Add(LableProjectName);
            gridMain.Children.Add(LableSiteLocation);
            gridMain.Children.Add(btnMore);
            gridMain.Children.Add(LabelNumberofPanels);
            gridMain.Children.Add(NumberofPanels);
            gridMain.Children.Add(LabelType);
            gridMain.Children.Add(ProjectType);
            cards.Content = gridMain;
            table.Children.Add(cards);
            // A ViewCell is used because the list needs a cell; the outer grid becomes its single
            // view.
            return new ViewCell { View = table };
        }

        //xaml code end
    }
}
