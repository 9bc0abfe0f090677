/*
 * Builds the document list page in code. It registers converters and two card templates in the
 * page resources and puts a selector over them. It then lays out loading, empty, list and
 * add-button areas inside a pull-to-refresh, each bound to view model properties.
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
using ValdaDor.Mobile.Platform.TemplateSelectors;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
        /// <summary>
        /// Resources is assigned before anything reads it because GetStaticResource looks there
        /// first. The templates must be added before the selector fetches them by key, or the
        /// lookup falls through to the helper.
        /// </summary>
        private void InitializeComponent()
        {
            StyleId = "DocumentList";

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("ItemTappedEventArgsConverter", new ItemTappedEventArgsConverter());
            resources.Add("InverseMultiVisibilityConverter", new InverseMultiVisibilityConverter());

            var generalDocumentTemplate = new DataTemplate();
            var generalDocumentTemplateLoader = new GeneralDocumentTemplateLoader
            {
                parentValues = new object[] { generalDocumentTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)generalDocumentTemplate).LoadTemplate = generalDocumentTemplateLoader.LoadDataTemplate;
            resources.Add("GeneralDocumentTemplate", generalDocumentTemplate);

            var vaccinationDocumentTemplate = new DataTemplate();
            var vaccinationDocumentTemplateLoader = new VaccinationDocumentTemplateLoader
            {
                parentValues = new object[] { vaccinationDocumentTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)vaccinationDocumentTemplate).LoadTemplate = vaccinationDocumentTemplateLoader.LoadDataTemplate;
            resources.Add("VaccinationDocumentTemplate", vaccinationDocumentTemplate);

            var documentTemplateSelector = new UserDocumentDataTemplateSelector
            {
                GeneralDocumentTemplate = (DataTemplate)GetStaticResource("GeneralDocumentTemplate"),
                VaccinationDocumentTemplate = (DataTemplate)GetStaticResource("VaccinationDocumentTemplate")
            };
            resources.Add("UserDocumentDataTemplateSelector", documentTemplateSelector);

            SetBinding(TitleProperty, "PageTitle");
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = (Color)GetStaticResource("ValdaDor.Mobile.Controls.Page.BackgroundColor");
            SetBinding(NavigationPage.HasBackButtonProperty, "HasBackButton");
            SetBinding(NavigationPage.HasNavigationBarProperty, "HasNavigationBar");
            Visual = VisualMarker.Default;

            var refreshToolbarItem = new ToolbarItem();
            refreshToolbarItem.SetBinding(MenuItem.CommandProperty, "RefreshListClickCommand");
            refreshToolbarItem.IconImageSource = new FontImageSource
            {
                FontFamily = (string)ResourceDictionaryHelper.GetResourceValue<OnPlatform<string>>("ValdaDor.Mobile.Fonts.FontAwesome.Thin"),
                Glyph = "\uF2F9",
                Color = (Color)GetStaticResource("ValdaDor.Color.Charcoal")
            };
            ToolbarItems.Add(refreshToolbarItem);

            var pullToRefresh = new SfPullToRefresh();
            pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, "IsRefreshing");
            pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, "RefreshListClickCommand");
            pullToRefresh.Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.ListView.PullToRefresh");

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
            var loadingAnimation = new AnimationView
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Loading.Detailed")
            };
            loadingLayout.Children.Add(loadingAnimation);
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
            var noContentLabel = new Label
            {
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Label.NoContext")
            };
            noContentLabel.SetBinding(Label.TextProperty, "DocumentOptions.NoContentText");
            noContentLayout.Children.Add(noContentLabel);
            contentLayout.Children.Add(noContentLayout);

            var documentListView = new SfListView();
            documentListView.SetBinding(IsVisibleProperty, "IsContentVisible");
            documentListView.ItemTemplate = (DataTemplate)GetStaticResource("UserDocumentDataTemplateSelector");
            documentListView.SetBinding(SfListView.ItemsSourceProperty, "DocumentList");
            documentListView.Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.ListView.Spaced");

            var swipeTemplate = new DataTemplate();
            var swipeTemplateLoader = new SwipeTemplateLoader
            {
                parentValues = new object[] { swipeTemplate, documentListView, contentLayout, pullToRefresh, this },
                root = this
            };
            ((IDataTemplate)swipeTemplate).LoadTemplate = swipeTemplateLoader.LoadDataTemplate;
            documentListView.RightSwipeTemplate = swipeTemplate;

            var itemTappedBehavior = new EventToCommandBehavior();
            itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "SelectedItemClickCommand");
            itemTappedBehavior.EventArgsConverter = (IValueConverter)GetStaticResource("ItemTappedEventArgsConverter");
            itemTappedBehavior.EventName = "ItemTapped";
            documentListView.Behaviors.Add(itemTappedBehavior);
            contentLayout.Children.Add(documentListView);

            var bottomButtonLayout = new StackLayout
            {
                Spacing = 20d,
                Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.StackLayout.BottomButtonList"),
                VerticalOptions = LayoutOptions.End
            };
            var bottomButtonVisibility = new MultiBinding
            {
                Converter = (IMultiValueConverter)GetStaticResource("InverseMultiVisibilityConverter"),
                Bindings =
                {
                    new Binding("IsRefreshing"),
                    new Binding("IsLoadingVisible")
                }
            };
            bottomButtonLayout.SetBinding(IsVisibleProperty, bottomButtonVisibility);

            var addDocumentButton = new SfButton();
            addDocumentButton.SetBinding(SfButton.CommandProperty, "AddDocumentClickCommand");
            addDocumentButton.Style = (Style)GetStaticResource("ValdaDor.Mobile.Controls.Button.Default");
            addDocumentButton.SetBinding(SfButton.TextProperty, "DocumentOptions.ListAddButtonText");
            bottomButtonLayout.Children.Add(addDocumentButton);
            contentLayout.Children.Add(bottomButtonLayout);

            pullToRefresh.PullableContent = contentLayout;
            Content = pullToRefresh;
        }

        // The loaders that hand the list its views: a document of either kind is the card that
        // DocumentListPage.DocumentCell.cs builds, a swiped row offers the row's delete.
        private class GeneralDocumentTemplateLoader
        {
            public object[] parentValues;
            public DocumentListPage root;
            public object LoadDataTemplate() => new DocumentCellTemplate().LoadDataTemplate();
        }

        private sealed class VaccinationDocumentTemplateLoader : GeneralDocumentTemplateLoader
        {
        }

        private sealed class SwipeTemplateLoader
        {
            public object[] parentValues;
            public DocumentListPage root;
            public object LoadDataTemplate() => ProfileForm.SwipeDelete();
        }

        /// <summary>
        /// Checks the page's own dictionary first, and asks ResourceDictionaryHelper only when
        /// Resources is null or lacks the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return ResourceDictionaryHelper.GetResourceValue<object>(key);
        }
    }
}
