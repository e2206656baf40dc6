/*
 * Sets up a page that lists items, with the row layout built in code rather than in markup. The
 * constructor makes a MoreDevicesViewModel and sets it as binding context, runs
 * InitializeComponent, then calls InitControls. InitControls gives the page's NavigationUI to the
 * view model and sets a template for the list. Each row binds to its item's Title, StateIcon and
 * SubTitle, and a tap sends the item to ItemSelectedCommand.
 */
using HydraCrossPlatform.UserDialogs;
using HydraCrossPlatform.ViewModels;
using Xamarin.Forms;

namespace HydraCrossPlatform.Views
{
    public partial class MoreDevicesPage : CustomContentPage
    {
        #region PRIVATE

        MoreDevicesViewModel _viewModel;

        #endregion

        #region CONSTRUCTORS

        public MoreDevicesPage()
        {
            // The view model is created here because InitControls reads _viewModel and also uses
            // list, so InitControls must run after both this line and InitializeComponent.
            this.BindingContext = _viewModel = new MoreDevicesViewModel();

            InitializeComponent();

            this.InitControls();
        }

        #endregion

        #region PRIVATE

        private void InitControls()
        {
            _viewModel.NavigationUI = this.NavigationUI;

            // The factory runs once for each cell the list creates, so every row gets its own
            // grid, labels, icon and tap recognizer rather than sharing view instances.
            list.ItemTemplate = new DataTemplate(() =>
            {

                // Rows are 8 padding, Auto title, star spacer, Auto subtitle and 8 padding.
                // Columns are 20 margin, star text, two Auto columns and 20 margin. Content
                // therefore sits in rows 1 to 3 and columns 1 to 3.
                Grid gridContentCell = new Grid
                {
                    BackgroundColor = Color.White,
                    HorizontalOptions= LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition
                        {
                            Height = GridLength.Parse("8"),
                        },
                          new RowDefinition
                        {
                            Height = GridLength.Parse("Auto"),
                        },
                        //3
                        new RowDefinition
                        {
                            Height = GridLength.Parse("*"),
                        },
                        //4
                        new RowDefinition
                        {
                            Height = GridLength.Parse("Auto"),
                        },
                        new RowDefinition
                        {
                            Height = GridLength.Parse("8"),
                        },
                    },
                    ColumnDefinitions =  {
                        new ColumnDefinition
                        {
                            Width = GridLength.Parse("20"),
                        },
                         new ColumnDefinition
                        {
                            Width = GridLength.Parse("*"),
                        },
                        //3
                        new ColumnDefinition
                        {
                            Width = GridLength.Parse("Auto"),
                        },

                        new ColumnDefinition
                        {
                            Width = GridLength.Parse("Auto"),
                        },
                         new ColumnDefinition
                        {
                            Width = GridLength.Parse("20"),
                        },
                    }
                };

                {
                    TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer
                    {
                        NumberOfTapsRequired = 1,
                    };
                    // Source = this makes the command come from the page's BindingContext, the
                    // view model, not from the row item. The parameter binding below has no
                    // source, so path "." yields the cell's own item.
                    gestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = this, Path = "BindingContext.ItemSelectedCommand" });
                    gestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                    gridContentCell.GestureRecognizers.Add(gestureRecognizer);
                }

                Label labeltitle = new Label
                {
                    Style = (Style)LoadDataTemplateResources["MediumLabelStyle"],
                    TextColor = Color.FromHex("#1792E5"),
                    VerticalOptions = LayoutOptions.Center,
                };
                {
                    labeltitle.SetBinding(Label.TextProperty, new Binding { Path =  "Title" });
                }

                // The title starts in row 1, column 1 and spans columns 1 to 3, so it shares
                // column 3 with the icon.
                gridContentCell.Children.Add(labeltitle, 1, 1);
                Grid.SetColumnSpan(labeltitle, 3);


                Controls.CustomImage imageIcon = new Controls.CustomImage
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions= LayoutOptions.Center,
                };
                {
                    // OneWay is enough here: the image only follows the item's StateIcon and never
                    // writes back.
                    imageIcon.SetBinding(Controls.CustomImage.ImageNameProperty, new Binding { Path =  "StateIcon" , Mode = BindingMode.OneWay});
                }

                gridContentCell.Children.Add(imageIcon, 3, 1);
                // A row span of 3 covers the title, spacer and subtitle rows. With centre
                // alignment, the icon sits midway between the two lines of text.
                Grid.SetRowSpan(imageIcon, 3);
                Grid.SetColumn(imageIcon, 3);

                Label labelSubTitle = new Label
                {
                    Style = (Style)LoadDataTemplateResources["VeryLightAndMediumLabelStyle"],
                    VerticalOptions = LayoutOptions.Center,
                };
                {
                    labelSubTitle.SetBinding(Label.TextProperty, new Binding { Path = "SubTitle" });
                }

                // The subtitle takes row 3 and spans columns 1 to 3 like the title, leaving the
                // star spacer row between them.
                gridContentCell.Children.Add(labelSubTitle, 1, 3);
                Grid.SetColumnSpan(labelSubTitle, 3);


                ViewCell viewCell = new ViewCell
                {
                    View = gridContentCell,
                };
                // Of the 60 units, the two 8-unit padding rows take 16. That leaves 44 for the
                // title, spacer and subtitle.
                viewCell.Height = 60;

                return viewCell;

            });

        }

        #endregion


    }
}
