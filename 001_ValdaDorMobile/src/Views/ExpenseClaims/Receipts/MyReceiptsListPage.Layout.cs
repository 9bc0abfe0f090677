/*
 * Builds the receipts page in code: a pull-to-refresh wrapper holds a loading animation, an
 * empty-state message, a list grouped by each item's Group property and an add button, each shown
 * or hidden by view-model bindings. Resources are read from the page dictionary first, then the
 * application's.
 */
using Lottie.Forms;
using Prism.Mvvm;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Images;
using ValdaDor.Mobile.Platform.Converters.Receipts;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyReceiptsListPage : ValdaDorPageBase<MyReceiptsListViewModel>
    {
        private MyReceiptsListPage ReceiptList;

        public MyReceiptsListPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }

        /// <summary>
        /// The converters must be in Resources before any GetStaticResource call that names them,
        /// such as the bottom layout's visibility converter.
        /// </summary>
        private void InitializeComponent()
        {
            ReceiptList = this;

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("ReceiptOcrStatusValueConverter", new ReceiptOcrStatusValueConverter());
            resources.Add("IsImageReceiptTypeValueConverter", new IsImageReceiptTypeValueConverter());
            resources.Add("IsDocumentReceiptTypeValueConverter", new IsDocumentReceiptTypeValueConverter());
            resources.Add("NotNullValueToBoolConverter", new NotNullValueToBoolConverter());
            resources.Add("InverseMultiVisibilityConverter", new InverseMultiVisibilityConverter());
            resources.Add("InverseVisibilityValueConverter", new InverseVisibilityValueConverter());

            SetBinding(Page.TitleProperty, "PageTitle");
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);
            BackgroundColor = (Color)GetStaticResource("ValdaDor.Mobile.Controls.Page.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, "HasBackButton");
            SetBinding(NavigationPage.HasNavigationBarProperty, "HasNavigationBar");
            Visual = VisualMarker.Default;

            var refreshIcon = new FontImageSource
            {
                FontFamily = (string)GetStaticResource("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                Glyph = "\uF2F9",
                Color = (Color)GetStaticResource("ValdaDor.Color.Charcoal")
            };
            var refreshToolbarItem = new ToolbarItem { IconImageSource = refreshIcon };
            refreshToolbarItem.SetBinding(MenuItem.CommandProperty, "RefreshReceiptsClickCommand");
            ToolbarItems.Add(refreshToolbarItem);

            var pullToRefresh = new SfPullToRefresh
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.ListView.PullToRefresh")
            };
            pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, "IsRefreshing");
            pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, "RefreshReceiptsClickCommand");

            var contentLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            var loadingLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingVisible");
            loadingLayout.Children.Add(new AnimationView
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Loading.Detailed")
            });
            contentLayout.Children.Add(loadingLayout);

            var noContentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noContentLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNoContentVisible");
            noContentLayout.Children.Add(new Image
            {
                HeightRequest = 200d,
                Source = ImageSource.FromFile("ic_no_items_found"),
                WidthRequest = 200d
            });
            noContentLayout.Children.Add(new Label
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Label.NoContext"),
                Text = "You have no Receipts. You can add one below"
            });
            contentLayout.Children.Add(noContentLayout);

            var receiptsListView = new SfListView
            {
                AllowGroupExpandCollapse = true,
                IsStickyGroupHeader = true,
                CachingStrategy = CachingStrategy.CreateNewTemplate
            };
            receiptsListView.SetBinding(VisualElement.IsVisibleProperty, "IsContentVisible");
            receiptsListView.SetBinding(SfListView.ItemsSourceProperty, "AttachmentsList");
            receiptsListView.QueryItemSize += SfListView_OnQueryItemSize;
            receiptsListView.SelectionBackgroundColor = (Color)GetStaticResource("ValdaDor.Color.Transparent");
            receiptsListView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single;
            receiptsListView.Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.ListView.Spaced");
            receiptsListView.LayoutManager = new GridLayout { SpanCount = 1 };

            var groupHeaderLoader = new GroupHeaderTemplateLoader { root = this };
            var groupHeaderTemplate = new DataTemplate(groupHeaderLoader.LoadDataTemplate);
            groupHeaderLoader.parentValues = new object[] { groupHeaderTemplate, receiptsListView, contentLayout, pullToRefresh, this };
            receiptsListView.GroupHeaderTemplate = groupHeaderTemplate;

            var rightSwipeLoader = new RightSwipeTemplateLoader { root = this };
            var rightSwipeTemplate = new DataTemplate(rightSwipeLoader.LoadDataTemplate);
            rightSwipeLoader.parentValues = new object[] { rightSwipeTemplate, receiptsListView, contentLayout, pullToRefresh, this };
            receiptsListView.RightSwipeTemplate = rightSwipeTemplate;

            var dataSource = new Syncfusion.DataSource.DataSource
            {
                LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping
            };
            dataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "Group" });
            receiptsListView.DataSource = dataSource;

            var itemLoader = new ItemTemplateLoader { root = this };
            var itemTemplate = new DataTemplate(itemLoader.LoadDataTemplate);
            itemLoader.parentValues = new object[] { itemTemplate, receiptsListView, contentLayout, pullToRefresh, this };
            receiptsListView.ItemTemplate = itemTemplate;

            contentLayout.Children.Add(receiptsListView);

            var bottomLayout = new StackLayout();
            bottomLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsSelectingReceipt", converter: (IValueConverter)GetStaticResource("InverseVisibilityValueConverter")));

            var buttonLayout = new StackLayout
            {
                Spacing = 20d,
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.StackLayout.BottomButtonList"),
                VerticalOptions = LayoutOptions.End
            };
            var buttonVisibility = new MultiBinding
            {
                Converter = (IMultiValueConverter)GetStaticResource("InverseMultiVisibilityConverter")
            };
            buttonVisibility.Bindings.Add(new Binding("IsRefreshing"));
            buttonVisibility.Bindings.Add(new Binding("IsLoadingVisible"));
            buttonLayout.SetBinding(VisualElement.IsVisibleProperty, buttonVisibility);

            var addReceiptButton = new SfButton
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Button.Default"),
                Text = "Add New Receipt"
            };
            addReceiptButton.SetBinding(SfButton.CommandProperty, "AddReceiptClickCommand");
            buttonLayout.Children.Add(addReceiptButton);
            bottomLayout.Children.Add(buttonLayout);
            contentLayout.Children.Add(bottomLayout);

            pullToRefresh.PullableContent = contentLayout;
            Content = pullToRefresh;
        }

        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A platform-specific string resource, such as a font family, is cast to its string; a
            // key found in neither dictionary throws KeyNotFoundException.
            return Application.Current.Resources.TryGetValue(key, out value) ? value is OnPlatform<string> font ? (string)font : value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }

        /// <summary>
        /// Runs for every row as the list sizes it. A receipt row deselects its own receipt; a group
        /// header row is not in the list and is skipped.
        /// </summary>
        private void SfListView_OnQueryItemSize(object sender, QueryItemSizeEventArgs e)
        {
            if (BindingContext is MyReceiptsListViewModel viewModel && viewModel.AttachmentsList is System.Collections.IList attachments)
            {
                // Group header items are not in the list, so IndexOf gives -1 for them.
                var index = attachments.IndexOf(e.DataItem);
                if (index >= 0)
                {
                    viewModel.AttachmentsList[index].IsSelected = false;
                }
            }
        }
    }
}
