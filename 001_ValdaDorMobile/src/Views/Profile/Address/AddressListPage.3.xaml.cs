/*
 * Builds the address list page entirely in code and binds the page and its child views to
 * AddressListViewModel by property name. A loading indicator, a retry view and the list content
 * share one Grid, and three view-model flags decide which of them is visible.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Address;
using Xamarin.Forms;
namespace ValdaDor.Mobile.Views.Profile.Address
{
    public partial class AddressListPage : ValdaDorPageBase<AddressListViewModel>
    {

        public AddressListPage()
        {
            InitializeLayout();
        }

        private void InitializeLayout()
        {
            // These page-level bindings have no explicit source, so they resolve against the
            // page's BindingContext.
            SetBinding(PageTitleProperty, nameof(AddressListViewModel.PageTitle));
            SetBinding(HasBackButtonProperty, nameof(AddressListViewModel.HasBackButton));
            SetBinding(HasNavigationBarProperty, nameof(AddressListViewModel.HasNavigationBar));
            SetBinding(RefreshCommandProperty, nameof(AddressListViewModel.RefreshListClickCommand));
            SetBinding(IsRefreshingProperty, nameof(AddressListViewModel.IsRefreshing));

            // Retry and pull-to-refresh both run RefreshListClickCommand, so they follow the same
            // reload path.
            var retryButton = new Button { Text = "Retry" };
            retryButton.SetBinding(Button.CommandProperty, nameof(AddressListViewModel.RefreshListClickCommand));

            // The spinner always runs; showing or hiding it is left to the IsLoadingVisible
            // binding.
            var loadingIndicator = new ActivityIndicator { IsRunning = true };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(AddressListViewModel.IsLoadingVisible));

            var noContentView = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { retryButton }
            };
            noContentView.SetBinding(VisualElement.IsVisibleProperty, nameof(AddressListViewModel.IsNoContentVisible));

            var addressList = new CollectionView { SelectionMode = SelectionMode.Single };
            addressList.SetBinding(ItemsView.ItemsSourceProperty, nameof(AddressListViewModel.AddressList));
            addressList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(AddressListViewModel.SelectedItemClickCommand));
            // The parameter is bound to the CollectionView's own SelectedItem, so the command
            // receives the chosen address rather than the view model.
            addressList.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty, new Binding(nameof(SelectableItemsView.SelectedItem), source: addressList));

            var addAddressButton = new Button { Text = "+" };
            addAddressButton.SetBinding(Button.CommandProperty, nameof(AddressListViewModel.AddAddressClickCommand));

            var contentView = new StackLayout
            {
                Children = { addressList, addAddressButton }
            };
            contentView.SetBinding(VisualElement.IsVisibleProperty, nameof(AddressListViewModel.IsContentVisible));

            // The Grid has no row or column definitions, so all three children sit in the same
            // cell and overlap, with later children drawn over earlier ones.
            Content = new Grid
            {
                Children = { loadingIndicator, noContentView, contentView }
            };
        }
    }
}
