namespace HydraCrossPlatform.Views {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    using HydraCrossPlatform.Controls;
    
    
    public partial class PanelDetailsPage : HydraCrossPlatform.Views.CustomContentPage {

        object LoadDataTemplate() {
            Func<string, object> findResource = key =>
            {
                object resource;
                if (Resources != null && Resources.TryGetValue(key, out resource))
                    return resource;
                return Application.Current.Resources[key];
            };

            var cell = new ViewCell { Height = 90d };
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 0d
            };
            NameScope.SetNameScope(grid, nameScope);

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            var zoneRow = new RowDefinition();
            zoneRow.SetBinding(RowDefinition.HeightProperty, new Binding("ZoneHeight", BindingMode.OneWay));
            grid.RowDefinitions.Add(zoneRow);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var rowTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            rowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.PatternItemSelectedCommand", source: this));
            rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(rowTap);

            var titleLabel = new Label
            {
                TextColor = Color.FromHex("#1792E5"),
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)findResource("MediumLabelStyle")
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 1);
            Grid.SetColumnSpan(titleLabel, 3);
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title", converter: (IValueConverter)findResource("ToUpperStringConverter")));
            grid.Children.Add(titleLabel);

            var stateImage = new CustomImage
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(stateImage, 0);
            Grid.SetColumn(stateImage, 3);
            stateImage.SetBinding(CustomImage.ImageNameProperty, new Binding("StateIcon", BindingMode.OneWay));
            grid.Children.Add(stateImage);

            var zoneBackground = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F2F2F2")
            };
            Grid.SetRow(zoneBackground, 1);
            Grid.SetRowSpan(zoneBackground, 3);
            Grid.SetColumn(zoneBackground, 0);
            Grid.SetColumnSpan(zoneBackground, 5);
            grid.Children.Add(zoneBackground);

            var allZonesOnLabel = new Label
            {
                Margin = new Thickness(5d),
                Text = (string)new TranslateExtension { Text = "allzoneson" }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Style = (Style)findResource("MediumBoldLabelStyle"),
                TextColor = Color.FromHex("#606060"),
                FontSize = 14d,
                FontAttributes = FontAttributes.Bold
            };
            ((INameScope)nameScope).RegisterName("btnallzoneon", allZonesOnLabel);
            Grid.SetRow(allZonesOnLabel, 2);
            Grid.SetColumn(allZonesOnLabel, 2);
            var allZonesOnTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            allZonesOnTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AllZoneOnCommand", source: this));
            allZonesOnTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            allZonesOnLabel.GestureRecognizers.Add(allZonesOnTap);
            grid.Children.Add(allZonesOnLabel);

            var allZonesOffLabel = new Label
            {
                Margin = new Thickness(5d),
                Text = (string)new TranslateExtension { Text = "allzonesoff" }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Style = (Style)findResource("MediumBoldLabelStyle"),
                TextColor = Color.FromHex("#606060"),
                FontSize = 14d,
                FontAttributes = FontAttributes.Bold
            };
            ((INameScope)nameScope).RegisterName("btnallzoneoff", allZonesOffLabel);
            Grid.SetRow(allZonesOffLabel, 2);
            Grid.SetColumn(allZonesOffLabel, 3);
            var allZonesOffTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            allZonesOffTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AllZoneOffCommand", source: this));
            allZonesOffTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            allZonesOffLabel.GestureRecognizers.Add(allZonesOffTap);
            grid.Children.Add(allZonesOffLabel);

            var separator = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F2F2F2")
            };
            Grid.SetRow(separator, 3);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 5);
            grid.Children.Add(separator);

            cell.View = grid;
            return cell;
        }
    }
}
