/*
 * Builds the expense menu page in code and binds every part to the view model by property name: a
 * refresh toolbar item, loading and no-content views, a doughnut chart of SummaryList, a view
 * button and three navigation menu buttons. Tapping a legend entry feeds SelectedChartIndex, which
 * the series also binds two-way.
 */
using System.Collections.Generic;
using Lottie.Forms;
using Prism.Mvvm;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseMenuPage : ValdaDorPageBase<ExpenseMenuViewModel>
    {
        #region Constructors

        public ExpenseMenuPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, whose Prism autowire setting supplies the
            // BindingContext.
            ViewModel = BindingContext as ExpenseMenuViewModel;
        }

        #endregion

        #region Public

        public void SfChart_OnLegendItemClicked(object sender, Syncfusion.SfChart.XForms.ChartLegendItemClickedEventArgs e)
        {
            // A -1 index is dropped so no invalid selection reaches the view model.
            if (e.LegendItem.Index == -1) return;

            ViewModel.SelectedChartIndex = e.LegendItem.Index;
        }

        #endregion

        #region Private

        private static T FindResource<T>(string key)
        {
            // An OnPlatform value yields the current platform's value; a missing key throws rather
            // than defaulting.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value is OnPlatform<T> onPlatform ? onPlatform : (T)value : throw new KeyNotFoundException(key);
        }

        private void InitializeComponent()
        {
            SetBinding(TitleProperty, new Binding("PageTitle"));
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);
            BackgroundColor = FindResource<Color>("ValdaDor.Mobile.Controls.Page.Form.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, new Binding("HasBackButton"));
            SetBinding(NavigationPage.HasNavigationBarProperty, new Binding("HasNavigationBar"));
            Visual = VisualMarker.Default;

            // Toolbar
            var refreshItem = new ToolbarItem
            {
                IconImageSource = new FontImageSource
                {
                    FontFamily = FindResource<string>("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                    Glyph = "\uF2F9",
                    Color = FindResource<Color>("ValdaDor.Color.Charcoal")
                }
            };
            refreshItem.SetBinding(MenuItem.CommandProperty, "RefreshDataClickCommand");
            ToolbarItems.Add(refreshItem);

            var menuLayout = new StackLayout
            {
                Spacing = 10,
                Style = FindResource<Style>("ValdaDor.Mobile.Controls.StackLayout.Expense")
            };

            // Summary
            var summaryLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var loadingView = new AnimationView
            {
                HeightRequest = 500,
                Style = FindResource<Style>("ValdaDor.Mobile.Controls.Loading.Detailed")
            };
            loadingView.SetBinding(IsVisibleProperty, "IsLoadingVisible");
            summaryLayout.Children.Add(loadingView);

            var noContentLayout = new StackLayout
            {
                Margin = new Thickness(20),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            noContentLayout.SetBinding(IsVisibleProperty, "IsNoContentVisible");
            noContentLayout.Children.Add(new Image
            {
                HeightRequest = 200,
                Source = "ic_no_items_found",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200
            });
            noContentLayout.Children.Add(new Label
            {
                Style = FindResource<Style>("ValdaDor.Mobile.Controls.Label.NoContext"),
                Text = "You have no claims, add one below",
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            });
            summaryLayout.Children.Add(noContentLayout);

            // Chart
            var chart = new SfChart
            {
                Margin = new Thickness(0),
                ChartPadding = new Thickness(10)
            };
            chart.SetBinding(IsVisibleProperty, "IsContentVisible");
            chart.LegendItemClicked += SfChart_OnLegendItemClicked;
            chart.ChartBehaviors.Add(new ChartTooltipBehavior { Duration = 10 });
            chart.Legend = new ChartLegend
            {
                Margin = new Thickness(5),
                BackgroundColor = FindResource<Color>("ValdaDor.Color.White"),
                CornerRadius = new ChartCornerRadius(5),
                DockPosition = LegendPlacement.Bottom,
                OverflowMode = ChartLegendOverflowMode.Scroll,
                StrokeColor = FindResource<Color>("ValdaDor.Color.Charcoal"),
                StrokeWidth = 1
            };

            var series = new DoughnutSeries
            {
                ConnectorLineType = ConnectorLineType.Bezier,
                DataMarkerPosition = CircularSeriesDataMarkerPosition.Inside,
                DoughnutCoefficient = 0.6,
                EnableAnimation = true,
                EnableDataPointSelection = true,
                EnableSmartLabels = false,
                EnableTooltip = true,
                EndAngle = 630,
                ExplodeOnTouch = false,
                LegendIcon = ChartLegendIcon.Circle,
                SelectedDataPointColor = FindResource<Color>("ValdaDor.Color.Charcoal"),
                StartAngle = 270,
                StrokeColor = FindResource<Color>("ValdaDor.Color.White"),
                StrokeWidth = 2,
                XBindingPath = "Name",
                YBindingPath = "Quantity",
                TooltipTemplate = new DataTemplate(LoadTooltipTemplate),
                DataMarker = new ChartDataMarker
                {
                    ShowLabel = false,
                    ConnectorLineStyle = new ConnectorLineStyle
                    {
                        StrokeColor = FindResource<Color>("ValdaDor.Color.Charcoal"),
                        StrokeWidth = 2
                    }
                },
                ColorModel = new ChartColorModel
                {
                    CustomBrushes = FindResource<IList<Color>>("ValdaDor.Colors.Expense.ChartColors"),
                    Palette = ChartColorPalette.Custom
                }
            };
            series.SetBinding(ChartSeries.ItemsSourceProperty, "SummaryList");
            series.SetBinding(ChartSeries.SelectedDataPointIndexProperty, "SelectedChartIndex", BindingMode.TwoWay);
            chart.Series.Add(series);
            summaryLayout.Children.Add(chart);

            var hintLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = FindResource<Style>("ValdaDor.Mobile.Controls.Label.SmallParagraph"),
                Text = "Tap a segment to view"
            };
            hintLabel.SetBinding(IsVisibleProperty, "IsContentVisible");
            summaryLayout.Children.Add(hintLabel);

            var viewButton = new SfButton
            {
                Margin = new Thickness(0, 0, 0, 20),
                HorizontalOptions = LayoutOptions.Center,
                Style = FindResource<Style>("ValdaDor.Mobile.Controls.Button.Default")
            };
            viewButton.SetBinding(SfButton.CommandProperty, "ListNavigationClickCommand");
            viewButton.SetBinding(IsVisibleProperty, "ShowNavigationButton");
            viewButton.SetBinding(SfButton.TextProperty, "CurrentItem.Name", stringFormat: "View {0}");
            summaryLayout.Children.Add(viewButton);

            menuLayout.Children.Add(summaryLayout);

            // Menu buttons
            var receiptsButton = new MenuButtonControl
            {
                DarkGradientColour = FindResource<Color>("ValdaDor.Color.Expense.Receipt.Gradient.Dark"),
                IconColour = FindResource<Color>("ValdaDor.Color.Expense.Receipt.Gradient.Light"),
                LightGradientColour = FindResource<Color>("ValdaDor.Color.Expense.Receipt.Gradient.Light"),
                MediumGradientColour = FindResource<Color>("ValdaDor.Color.Expense.Receipt.Gradient.Medium")
            };
            receiptsButton.SetValue(MenuButtonControl.TitleProperty, "Receipts");
            receiptsButton.SetValue(MenuButtonControl.DescriptionProperty, "Capture expense receipts on-the-go");
            receiptsButton.SetValue(MenuButtonControl.IconProperty, "\uF030");
            receiptsButton.SetBinding(MenuButtonControl.ClickCommandProperty, "ReceiptNavigationClickCommand");
            receiptsButton.SetBinding(IsVisibleProperty, "ShowReceiptsListButton");
            menuLayout.Children.Add(receiptsButton);

            var newClaimButton = new MenuButtonControl
            {
                DarkGradientColour = FindResource<Color>("ValdaDor.Color.Expense.NewClaim.Gradient.Dark"),
                IconColour = FindResource<Color>("ValdaDor.Color.Expense.NewClaim.Gradient.Light"),
                LightGradientColour = FindResource<Color>("ValdaDor.Color.Expense.NewClaim.Gradient.Light"),
                MediumGradientColour = FindResource<Color>("ValdaDor.Color.Expense.NewClaim.Gradient.Medium")
            };
            newClaimButton.SetValue(MenuButtonControl.TitleProperty, "New Claim");
            newClaimButton.SetValue(MenuButtonControl.DescriptionProperty, "Create a new Claim in a few simple steps");
            newClaimButton.SetValue(MenuButtonControl.IconProperty, "+");
            newClaimButton.SetBinding(MenuButtonControl.ClickCommandProperty, "NewClaimNavigationClickCommand");
            newClaimButton.SetBinding(IsVisibleProperty, "ShowNewClaimButton");
            menuLayout.Children.Add(newClaimButton);

            var searchClaimsButton = new MenuButtonControl
            {
                DarkGradientColour = FindResource<Color>("ValdaDor.Color.Expense.Search.Gradient.Dark"),
                IconColour = FindResource<Color>("ValdaDor.Color.Expense.Search.Gradient.Light"),
                LightGradientColour = FindResource<Color>("ValdaDor.Color.Expense.Search.Gradient.Light"),
                MediumGradientColour = FindResource<Color>("ValdaDor.Color.Expense.Search.Gradient.Medium")
            };
            searchClaimsButton.SetValue(MenuButtonControl.TitleProperty, "Search Claims");
            searchClaimsButton.SetValue(MenuButtonControl.DescriptionProperty, "Search or filter your Expense Claims");
            searchClaimsButton.SetValue(MenuButtonControl.IconProperty, "\uF002");
            searchClaimsButton.SetBinding(MenuButtonControl.ClickCommandProperty, "SearchClaimsNavigationClickCommand");
            searchClaimsButton.SetBinding(IsVisibleProperty, "ShowSearchClaimsButton");
            menuLayout.Children.Add(searchClaimsButton);

            Content = new ContentView
            {
                Content = new ScrollView
                {
                    Content = menuLayout
                }
            };
        }

        #endregion
    }
}
