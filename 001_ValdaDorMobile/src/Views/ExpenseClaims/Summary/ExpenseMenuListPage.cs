/*
 * Builds the expense claim summary page in code. A pull-to-refresh container wraps a search box, a
 * loading animation, an empty-state message and a claim list. The list picks an expense or forex
 * template for each item. Search text, visibility, refresh and item taps bind by name to
 * view-model properties and commands.
 */
namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary {
    using global::System.Collections.Generic;
    using global::Syncfusion.ListView.XForms;
    using global::Syncfusion.SfPullToRefresh.XForms;
    using global::Syncfusion.XForms.TextInputLayout;
    using global::Lottie.Forms;
    using global::Prism.Behaviors;
    using global::Prism.Mvvm;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    using global::ValdaDor.Mobile.Platform.Base.View;
    using global::ValdaDor.Mobile.Platform.Converters.General;
    using global::ValdaDor.Mobile.Platform.Converters.Interactions;
    using global::ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
    using global::ValdaDor.Mobile.Platform.TemplateSelectors.Expense;
    
    
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel> {
        
        /// <summary>
        /// The two template loaders get the shared resource dictionary and the page as parent
        /// values, so inflated items can resolve the converters registered here.
        /// </summary>
        private void InitializeComponent() {
            var itemTappedEventArgsConverter = new ItemTappedEventArgsConverter();
            var moneyColourConverter = new MoneyColourConverter();
            var expenseClaimTemplate = new DataTemplate();
            var forexClaimTemplate = new DataTemplate();
            var expenseSummaryListTemplateSelector = new ExpenseSummaryListTemplateSelector();
            var resourcesDictionary = new ResourceDictionary();
            var searchBoxEntry = new Entry();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ClaimList", this);
            if (StyleId == null) StyleId = "ClaimList";
            nameScope.RegisterName("SearchBoxEntry", searchBoxEntry);
            if (searchBoxEntry.StyleId == null) searchBoxEntry.StyleId = "SearchBoxEntry";
            this.ClaimList = this;
            this.SearchBoxEntry = searchBoxEntry;

            Resources = resourcesDictionary;
            resourcesDictionary.Add("ItemTappedEventArgsConverter", itemTappedEventArgsConverter);
            resourcesDictionary.Add("MoneyColourConverter", moneyColourConverter);

            var expenseClaimTemplateLoader = new ExpenseClaimTemplateLoader {
                parentValues = new object[] { expenseClaimTemplate, resourcesDictionary, this },
                root = this
            };
            ((IDataTemplate)expenseClaimTemplate).LoadTemplate = expenseClaimTemplateLoader.LoadDataTemplate;
            resourcesDictionary.Add("ExpenseClaimTemplate", expenseClaimTemplate);

            var forexClaimTemplateLoader = new ForexClaimTemplateLoader {
                parentValues = new object[] { forexClaimTemplate, resourcesDictionary, this },
                root = this
            };
            ((IDataTemplate)forexClaimTemplate).LoadTemplate = forexClaimTemplateLoader.LoadDataTemplate;
            resourcesDictionary.Add("ForexClaimTemplate", forexClaimTemplate);

            expenseSummaryListTemplateSelector.ExpenseTemplate = expenseClaimTemplate;
            expenseSummaryListTemplateSelector.ForexTemplate = forexClaimTemplate;
            resourcesDictionary.Add("ExpenseSummaryListTemplateSelector", expenseSummaryListTemplateSelector);

            SetBinding(Page.TitleProperty, "PageTitle");
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = (Color)FindStaticResource("ValdaDor.Mobile.Controls.Page.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, "HasBackButton");
            SetBinding(NavigationPage.HasNavigationBarProperty, "HasNavigationBar");
            Visual = VisualMarker.Default;

            var refreshToolbarItem = new ToolbarItem();
            refreshToolbarItem.SetBinding(MenuItem.CommandProperty, "RefreshListClickCommand");
            refreshToolbarItem.IconImageSource = new FontImageSource {
                FontFamily = (string)FindStaticResource("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                Glyph = "\uf2f9",
                Color = (Color)FindStaticResource("ValdaDor.Color.Charcoal")
            };
            ToolbarItems.Add(refreshToolbarItem);

            var pullToRefresh = new SfPullToRefresh();
            pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, "IsRefreshing");
            pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, "RefreshListClickCommand");
            pullToRefresh.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.ListView.PullToRefresh");

            var stackLayout = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var searchBox = new SfTextInputLayout {
                Margin = new Thickness(0, 0, 0, 0),
                HasError = false,
                ShowHelperText = false
            };
            searchBox.SetBinding(SfTextInputLayout.HintProperty, new Binding("PlaceHolderText", BindingMode.TwoWay));
            searchBox.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Primary");
            searchBox.VerticalOptions = LayoutOptions.Start;
            searchBox.Visual = VisualMarker.Default;

            var searchIcon = new Label {
                Style = (Style)FindStaticResource("ValdaDor.Icons.TextInputLayout.Primary"),
                Text = "\uf002"
            };
            searchBox.LeadingView = searchIcon;

            var clearIcon = new Label();
            clearIcon.SetBinding(VisualElement.IsVisibleProperty, "IsClearVisible");
            clearIcon.Style = (Style)FindStaticResource("ValdaDor.Icons.TextInputLayout.Primary");
            clearIcon.Text = "×";
            clearIcon.TextColor = (Color)FindStaticResource("ValdaDor.Color.Crimson");
            var clearTapGestureRecognizer = new TapGestureRecognizer();
            clearTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "ClearSearchValueClickCommand");
            clearIcon.GestureRecognizers.Add(clearTapGestureRecognizer);
            searchBox.TrailingView = clearIcon;

            searchBoxEntry.Keyboard = Keyboard.Default;
            searchBoxEntry.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.TextInputLayout.Entry");
            searchBoxEntry.SetBinding(Entry.TextProperty, new Binding("FilterSearchValue", BindingMode.TwoWay));
            searchBox.InputView = searchBoxEntry;
            stackLayout.Children.Add(searchBox);

            var loadingStackLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingStackLayout.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingVisible");
            loadingStackLayout.Orientation = StackOrientation.Vertical;
            loadingStackLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
            var loadingAnimation = new AnimationView {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Loading.Detailed")
            };
            loadingStackLayout.Children.Add(loadingAnimation);
            stackLayout.Children.Add(loadingStackLayout);

            var noContentStackLayout = new StackLayout {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noContentStackLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNoContentVisible");
            noContentStackLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
            var noContentImage = new Image {
                HeightRequest = 200,
                Source = ImageSource.FromFile("ic_no_items_found"),
                WidthRequest = 200
            };
            noContentStackLayout.Children.Add(noContentImage);
            var noContentLabel = new Label {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Label.NoContext"),
                Text = "No claims to display, please refine your search!"
            };
            noContentStackLayout.Children.Add(noContentLabel);
            stackLayout.Children.Add(noContentStackLayout);

            var expenseClaimsListView = new SfListView();
            expenseClaimsListView.SetBinding(VisualElement.IsVisibleProperty, "IsContentVisible");
            expenseClaimsListView.ItemTemplate = expenseSummaryListTemplateSelector;
            expenseClaimsListView.SetBinding(SfListView.ItemsSourceProperty, "FilteredClaimList");
            expenseClaimsListView.Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.ListView.Spaced");
            var itemTappedBehavior = new EventToCommandBehavior();
            itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "SelectItemClickCommand");
            itemTappedBehavior.EventArgsConverter = itemTappedEventArgsConverter;
            itemTappedBehavior.EventName = "ItemTapped";
            expenseClaimsListView.Behaviors.Add(itemTappedBehavior);
            stackLayout.Children.Add(expenseClaimsListView);

            pullToRefresh.PullableContent = stackLayout;
            Content = pullToRefresh;
        }

        private object FindStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            // Falls back to application resources. An OnPlatform<string> value is cast to the
            // current platform's string, as the font family lookup needs.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value is OnPlatform<string> font ? (string)font : value;
            }
            // A missing key throws instead of returning null.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
