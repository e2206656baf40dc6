using HydraCrossPlatform.Helpers;
using HydraCrossPlatform.Services;
using Xamarin.Forms;
using IDialogService = HydraCrossPlatform.Services.IDialogService;

namespace HydraCrossPlatform.Views
{
    public partial class PanelDetailsPage : CustomContentPage
    {
        public PanelDetailsPage()
        {
            InitializeComponent();
            ResultsLayout.IsVisible = false;
        }

        protected override void LoadResources()
        {
            // Only fills in a default title, so a title set before loading is kept.
            if (string.IsNullOrEmpty(Title))
                Title = "Load Panel";
            base.LoadResources();
            this.BackgroundColor = BrushHelper.PageBackgroundColor;
            this.RightButton.Source = "result_ico.png";
            this.RightButton.Command = new Command(() =>
            {
                // Without test results the button stays active; it shows a message instead of
                // opening an empty results page.
                if (ViewModel.Res == null)
                {
                    ViewModel.ShowMessageCommand.Execute("No test results available");
                    return;
                }

                // The results are handed over through the shared ITestResultService before
                // navigating, because TestResultsPage is created with no arguments; this
                // assignment must come first.
                DependencyService.Get<ITestResultService>().TestResult = ViewModel.Res;
                Navigation.PushAsync(new TestResultsPage(), true);
            });
        }

        private ViewCell CreatePatternCell()
        {
            var grid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // Five rows: 10-unit top and bottom padding, the name row and the count row sized to
            // their text, and a star row between them that takes the spare height.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            // Fixed 20-unit side margins; both labels sit in the middle star column.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            var patternNameLabel = new Label
            {
                Style = FindStyle("MediumBoldLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(patternNameLabel, 1);
            Grid.SetColumn(patternNameLabel, 1);
            patternNameLabel.SetBinding(Label.TextProperty, new Binding("PatternName", BindingMode.TwoWay));
            grid.Children.Add(patternNameLabel);

            var deviceCountLabel = new Label
            {
                Style = FindStyle("MidMediumGrayLabelStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(deviceCountLabel, 3);
            Grid.SetColumn(deviceCountLabel, 1);
            deviceCountLabel.SetBinding(Label.TextProperty, new Binding("DeviceCount", BindingMode.TwoWay));
            grid.Children.Add(deviceCountLabel);

            return new ViewCell { View = grid };
        }

        private Style FindStyle(string key)
        {
            object value;
            // The page's own resources are checked first, so a page-level style overrides the
            // application style with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (Style)value;
            // The cast and the indexer give no fallback, so a missing key fails here rather than
            // returning null.
            return (Style)Application.Current.Resources[key];
        }
    }
}
