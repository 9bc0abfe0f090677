/*
 * Builds the document list page in code: a refreshable document list, an empty-state message and
 * an add button, all bound to the view model.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Documents;

namespace ValdaDor.Mobile.Views.Profile.Documents
{
    public partial class DocumentListPage : ValdaDorPageBase<DocumentListViewModel>
    {
        /// <summary>
        /// Selection passes the CollectionView's own SelectedItem as the selection command's
        /// parameter.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, nameof(DocumentListViewModel.PageTitle));
            this.SetBinding(NavigationPage.HasBackButtonProperty, nameof(DocumentListViewModel.HasBackButton));
            this.SetBinding(NavigationPage.HasNavigationBarProperty, nameof(DocumentListViewModel.HasNavigationBar));

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(DocumentListViewModel.RefreshListClickCommand));
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(DocumentListViewModel.IsRefreshing));

            var contentGrid = new Grid();

            var refreshTap = new TapGestureRecognizer();
            refreshTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(DocumentListViewModel.RefreshListClickCommand));
            contentGrid.GestureRecognizers.Add(refreshTap);

            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(DocumentListViewModel.IsLoadingVisible));
            contentGrid.Children.Add(loadingIndicator);

            var noContentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            noContentLayout.SetBinding(IsVisibleProperty, nameof(DocumentListViewModel.IsNoContentVisible));

            var noContentLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            noContentLabel.SetBinding(Label.TextProperty, "DocumentOptions.NoContentText");
            noContentLayout.Children.Add(noContentLabel);
            contentGrid.Children.Add(noContentLayout);

            var documentsView = new CollectionView
            {
                SelectionMode = SelectionMode.Single
            };
            documentsView.SetBinding(IsVisibleProperty, nameof(DocumentListViewModel.IsContentVisible));
            documentsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(DocumentListViewModel.DocumentList));
            documentsView.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(DocumentListViewModel.SelectedItemClickCommand));
            documentsView.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty,
                new Binding(nameof(SelectableItemsView.SelectedItem), source: documentsView));
            contentGrid.Children.Add(documentsView);

            refreshView.Content = contentGrid;

            var addButton = new Button();
            addButton.SetBinding(Button.CommandProperty, nameof(DocumentListViewModel.AddDocumentClickCommand));
            addButton.SetBinding(Button.TextProperty, "DocumentOptions.ListAddButtonText");

            var pageLayout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            pageLayout.Children.Add(refreshView, 0, 0);
            pageLayout.Children.Add(addButton, 0, 1);

            Content = pageLayout;
        }
    }
}
