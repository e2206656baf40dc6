/*
 * Builds, in code, the list cell that shows one zone's pattern mode. An outer grid stacks a top
 * gap, the bound zone name, a row of mode details and a thin bottom divider. The details row holds
 * a translated caption, the bound mode value, a dropdown icon and an optional delay text. A tap
 * anywhere on the cell runs PatternModeSelectedCommand from the page's binding context, with the
 * row's item as the parameter.
 */
using Xamarin.Forms;

namespace HydraCrossPlatform.Views
{
    public partial class PanelDetailsPage : CustomContentPage
    {
        /// <summary>
        /// Load DataTemplate method to use programatic initialization.
        /// </summary>
        /// <returns> ViewCell object. </returns>
        private object LoadPatternModeDataTemplate()
        {
            // The fixed height of 75 is shared among the rows below: 15 for the top gap, the two
            // auto rows, 2 for the divider, and the star row takes whatever is left.
            ViewCell viewcell = new ViewCell
            {
                Height = 75
            };

            var grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, RowSpacing = 0
            };

            // Row 0 is a 15-unit top gap, rows 1 and 2 size to the name label and the mode row,
            // row 3 absorbs leftover height, and row 4 is the 2-unit divider.
            grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (15) });

            grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) });

            grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) });

            grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

            grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (2) });

            // Columns 0 and 2 are 10-unit side margins and content sits in column 1, while the
            // divider spans all three so it runs the full width.
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (10,GridUnitType.Absolute) });

            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (10,GridUnitType.Absolute) });

            TapGestureRecognizer mainTapGestureRecognizer = new TapGestureRecognizer ()
            {
                NumberOfTapsRequired = 1,
            };
            // The path is resolved against the page itself (source: this), so the command comes
            // from the page's binding context rather than from the row item.
            mainTapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.PatternModeSelectedCommand", source: this));
            // Path "." passes the whole bound object, which is the item this cell displays, as the
            // command parameter.
            mainTapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));

            grid.GestureRecognizers.Add (mainTapGestureRecognizer);

            // Styles are looked up by key in the application resources, and the ResourceDictionary
            // indexer throws if a key is missing, so each key used here must be defined app-wide.
            Label selectedAddressLable = new Label
            {
                Style = (Style)Application.Current.Resources["MediumLabelStyle"],
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow (selectedAddressLable, 1);
            Grid.SetColumn (selectedAddressLable, 1);
            selectedAddressLable.SetBinding (Label.TextProperty, new Binding ("ZoneName"));
            grid.Children.Add (selectedAddressLable);


            //Mode lable.
            Grid stackLayout = new Grid {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
                },
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) }
                }
            };
            // The inner grid goes in outer row 2, column 1. Its four auto columns keep the
            // caption, value, icon and delay text side by side at their natural widths, and the
            // star column takes the rest, so they stay packed on the left.
            Grid.SetColumn (stackLayout, 1);
            Grid.SetRow (stackLayout, 2);

            // The caption is translated once when the cell is built and assigned as a plain
            // string, so, unlike the bound labels, it does not change with the item.
            Label stackLayoutLableInput = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)Application.Current.Resources["MediumLabelStyle"],
                Text = (string)new TranslateExtension { Text = "mode" }.ProvideValue (null),
                TextColor = Color.FromRgba(96,96,96,255)
            };
            Grid.SetColumn (stackLayoutLableInput, 0);
            stackLayout.Children.Add(stackLayoutLableInput);

            Label stackLayoutLableMode = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["MediumLabelStyle"],
                TextColor = Color.FromRgba(96, 96, 96, 255)
            };
            Grid.SetColumn (stackLayoutLableMode, 1);
            stackLayoutLableMode.SetBinding (Label.TextProperty, new Binding ("SelectedPatternMode"));
            stackLayout.Children.Add(stackLayoutLableMode); 

            grid.Children.Add (stackLayout);

            Image image = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile ("dropdownicon.PNG")
            };
            // Column 2 here is the inner grid's column, right after the mode value, not the outer
            // grid's right margin; row 0 is the inner grid's only row.
            Grid.SetColumn (image, 2);
            Grid.SetRow (image, 0);
            stackLayout.Children.Add (image);

            //lable: Delay expanded.
            Label delayLabel = new Label();
            Grid.SetColumn (delayLabel, 3);
            Grid.SetRow (delayLabel, 0);
            // The delay text is shown only while the item's IsDelayedVisible is true, and its text
            // comes from PatternZoneDelayTimeStr.
            delayLabel.SetBinding (Label.IsVisibleProperty, new Binding ("IsDelayedVisible"));
            delayLabel.HorizontalOptions = LayoutOptions.Center;
            delayLabel.VerticalOptions = LayoutOptions.Center;
            delayLabel.Style = (Style)Application.Current.Resources["MediumLabelStyle"];
            delayLabel.SetBinding(Label.TextProperty, new Binding("PatternZoneDelayTimeStr"));
            delayLabel.TextColor = Color.FromRgba(96, 96, 96, 255);
            stackLayout.Children.Add (delayLabel);

            BoxView boxView = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba (242, 242, 242, 255)
            };
            // Row 4 has a fixed height of 2, so this light gray box draws a 2-unit divider across
            // the bottom of each cell.
            Grid.SetRow (boxView, 4);
            Grid.SetColumn (boxView, 0);
            Grid.SetColumnSpan (boxView, 3);
            grid.Children.Add (boxView);

            viewcell.View = grid;

            return viewcell;
        }
    }
}
