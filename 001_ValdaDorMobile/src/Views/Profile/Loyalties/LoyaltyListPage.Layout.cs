/*
 * Builds the loyalty card list page in code: a pull-to-refresh control wraps a stack holding a
 * loading animation, an empty-state message, the card list and a bottom "Add Loyalty Card" button.
 * Each part's visibility, the list items, and the refresh, tap and add commands bind to the view
 * model by property name. The bottom buttons hide while refreshing or loading.
 */
using Lottie.Forms;
using Prism.Behaviors;
using Prism.Mvvm;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Converters.Interactions;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyListPage : ValdaDorPageBase<LoyaltyListViewModel>
    {
        private LoyaltyListPage LoyaltyList;

        public LoyaltyListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page registers itself under "LoyaltyList" in its name scope and keeps its StyleId if
        /// one is already set.
        /// </summary>
        private void InitializeComponent()
        {
            var itemTappedEventArgsConverter = new ItemTappedEventArgsConverter();
            var inverseMultiVisibilityConverter = new InverseMultiVisibilityConverter();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("LoyaltyList", this);
            if (StyleId == null)
                StyleId = "LoyaltyList";
            LoyaltyList = this;

            Resources = new ResourceDictionary
            {
                { "ItemTappedEventArgsConverter", itemTappedEventArgsConverter },
                { "InverseMultiVisibilityConverter", inverseMultiVisibilityConverter }
            };

            SetBinding(TitleProperty, "PageTitle");
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);
            BackgroundColor = (Color)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Page.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, "HasBackButton");
            SetBinding(NavigationPage.HasNavigationBarProperty, "HasNavigationBar");
            Visual = VisualMarker.Default;

            var refreshToolbarItem = new ToolbarItem
            {
                IconImageSource = new FontImageSource
                {
                    FontFamily = (string)ResourceDictionaryHelper.GetResourceValue<OnPlatform<string>>("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                    Glyph = "\uF2F9",
                    Color = (Color)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Color.Charcoal")
                }
            };
            refreshToolbarItem.SetBinding(MenuItem.CommandProperty, "RefreshListClickCommand");
            ToolbarItems.Add(refreshToolbarItem);

            var pullToRefresh = new SfPullToRefresh
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.ListView.PullToRefresh")
            };
            pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, "IsRefreshing");
            pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, "RefreshListClickCommand");

            var contentLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var loadingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLayout.SetBinding(IsVisibleProperty, "IsLoadingVisible");
            loadingLayout.Children.Add(new AnimationView
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Loading.Detailed")
            });
            contentLayout.Children.Add(loadingLayout);

            var noContentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noContentLayout.SetBinding(IsVisibleProperty, "IsNoContentVisible");
            noContentLayout.Children.Add(new Image
            {
                HeightRequest = 200d,
                Source = "ic_no_items_found",
                WidthRequest = 200d
            });
            noContentLayout.Children.Add(new Label
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Label.NoContext"),
                Text = "You have no Loyalty Cards. Please add one below"
            });
            contentLayout.Children.Add(noContentLayout);

            var loyaltyListView = new SfListView
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.ListView.Spaced")
            };
            loyaltyListView.SetBinding(IsVisibleProperty, "IsContentVisible");
            loyaltyListView.SetBinding(SfListView.ItemsSourceProperty, "LoyaltyList");

            var rightSwipeTemplate = new DataTemplate();
            var rightSwipeTemplateLoader = new RightSwipeTemplateLoader
            {
                parentValues = new object[] { rightSwipeTemplate, loyaltyListView, contentLayout, pullToRefresh, this },
                root = this
            };
            ((IDataTemplate)rightSwipeTemplate).LoadTemplate = rightSwipeTemplateLoader.LoadDataTemplate;
            loyaltyListView.SetValue(SfListView.RightSwipeTemplateProperty, rightSwipeTemplate);

            var itemTappedBehavior = new EventToCommandBehavior
            {
                EventArgsConverter = itemTappedEventArgsConverter,
                EventName = "ItemTapped"
            };
            itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "SelectedItemClickCommand");
            loyaltyListView.Behaviors.Add(itemTappedBehavior);

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ItemTemplateLoader
            {
                parentValues = new object[] { itemTemplate, loyaltyListView, contentLayout, pullToRefresh, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            loyaltyListView.SetValue(SfListView.ItemTemplateProperty, itemTemplate);
            contentLayout.Children.Add(loyaltyListView);

            var bottomButtonLayout = new StackLayout
            {
                Spacing = 20d,
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.StackLayout.BottomButtonList"),
                VerticalOptions = LayoutOptions.End
            };
            var bottomButtonVisibility = new MultiBinding
            {
                Converter = inverseMultiVisibilityConverter
            };
            bottomButtonVisibility.Bindings.Add(new Binding("IsRefreshing"));
            bottomButtonVisibility.Bindings.Add(new Binding("IsLoadingVisible"));
            bottomButtonLayout.SetBinding(IsVisibleProperty, bottomButtonVisibility);

            var addLoyaltyButton = new SfButton
            {
                Style = (Style)ResourceDictionaryHelper.GetResourceValue<object>("ValdaDor.Mobile.Controls.Button.Default"),
                Text = "Add Loyalty Card"
            };
            addLoyaltyButton.SetBinding(SfButton.CommandProperty, "AddLoyaltyClickCommand");
            bottomButtonLayout.Children.Add(addLoyaltyButton);
            contentLayout.Children.Add(bottomButtonLayout);

            pullToRefresh.PullableContent = contentLayout;
            Content = pullToRefresh;
        }

        // The loaders that hand the list its views: a row is the card that
        // LoyaltyListPage.LoyaltyCard.cs builds, a swiped row offers the row's delete.
        private sealed class ItemTemplateLoader
        {
            public object[] parentValues;
            public LoyaltyListPage root;
            /// <summary>
            /// Rows are built by the page's own LoadDataTemplate rather than by the loader.
            /// </summary>
            public object LoadDataTemplate() => root.LoadDataTemplate();
        }

        private sealed class RightSwipeTemplateLoader
        {
            public object[] parentValues;
            public LoyaltyListPage root;
            /// <summary>
            /// Swiped rows take their view from ProfileForm.SwipeDelete instead of from the page.
            /// </summary>
            public object LoadDataTemplate() => ProfileForm.SwipeDelete();
        }
    }
}
