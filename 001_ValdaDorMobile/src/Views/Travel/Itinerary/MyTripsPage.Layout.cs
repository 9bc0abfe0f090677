/*
 * Builds the trips page in code and binds it by path to the page's binding context, a
 * MyTripsViewModel. Title, back button, navigation bar and a Refresh toolbar item are bound first.
 * Each of the four tabs is built by CreateTripsList, which yields a refreshable list, and then
 * CreateTripsSection, which pairs that list with an empty-state label. A loading spinner is
 * layered over the tab view.
 */
using System;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.TabView;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary;
using ValdaDor.Mobile.Templates.Travel.Itinerary.Cells;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTripsPage : ValdaDorPageBase<MyTripsViewModel>
    {
        public MyTripsPage()
        {
            // Bindings set here before a binding context exists take effect once the context is
            // assigned.
            BuildLayout();
        }

        private void BuildLayout()
        {
            SetBinding(NavigationPage.HasBackButtonProperty, nameof(MyTripsViewModel.HasBackButton));
            SetBinding(NavigationPage.HasNavigationBarProperty, nameof(MyTripsViewModel.HasNavigationBar));
            SetBinding(TitleProperty, nameof(MyTripsViewModel.PageTitle));

            var refreshItem = new ToolbarItem { Text = "Refresh" };
            refreshItem.SetBinding(MenuItem.CommandProperty, nameof(MyTripsViewModel.RefreshTripsClickCommand));
            ToolbarItems.Add(refreshItem);

            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(IsVisibleProperty, nameof(MyTripsViewModel.IsLoadingVisible));
            // One flag drives both visibility and animation, so the spinner is never running while
            // hidden.
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(MyTripsViewModel.IsLoadingVisible));

            var futureTrips = CreateTripsSection(
                nameof(MyTripsViewModel.HasFutureTrips),
                CreateTripsList(nameof(MyTripsViewModel.FutureTrips)));

            var pendingTrips = CreateTripsSection(
                nameof(MyTripsViewModel.HasPendingTrips),
                CreateTripsList(nameof(MyTripsViewModel.PendingTrips)));

            var cancelledTrips = CreateTripsSection(
                nameof(MyTripsViewModel.HasCancelledTrips),
                CreateTripsList(nameof(MyTripsViewModel.CancelledTrips)));

            var pastTrips = CreateTripsSection(
                nameof(MyTripsViewModel.HasPastTrips),
                CreateTripsList(nameof(MyTripsViewModel.PastTrips)));

            var tabView = new SfTabView
            {
                Items = new TabItemCollection
                {
                    new SfTabItem { Title = "Upcoming", Content = futureTrips },
                    new SfTabItem { Title = "Pending", Content = pendingTrips },
                    new SfTabItem { Title = "Cancelled", Content = cancelledTrips },
                    new SfTabItem { Title = "Past", Content = pastTrips }
                }
            };

            // With no rows or columns defined, both children share one cell; the indicator is
            // added last, so it draws above the tabs.
            Content = new Grid
            {
                Children =
                {
                    tabView,
                    loadingIndicator
                }
            };
        }

        private View CreateTripsList(string tripsPath)
        {
            // A TripOverviewCell is created for each trip in the bound collection.
            var tripsList = new CollectionView { SelectionMode = SelectionMode.Single, ItemTemplate = new DataTemplate(typeof(TripOverviewCell)) };
            tripsList.SetBinding(ItemsView.ItemsSourceProperty, tripsPath);
            tripsList.SetBinding(SelectableItemsView.SelectionChangedCommandProperty, nameof(MyTripsViewModel.SelectTripClickCommand));
            // The parameter binds to the list's own SelectedItem rather than the view model, so
            // the selection command receives the tapped trip.
            tripsList.SetBinding(SelectableItemsView.SelectionChangedCommandParameterProperty,
                new Binding(nameof(CollectionView.SelectedItem), source: tripsList));

            var refreshView = new RefreshView { Content = tripsList };
            // TwoWay lets the pull gesture set IsRefreshing to true and the view model set it back
            // to false to stop the spinner.
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(MyTripsViewModel.IsRefreshing), BindingMode.TwoWay);
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(MyTripsViewModel.RefreshTripsClickCommand));
            return refreshView;
        }

        private View CreateTripsSection(string hasTripsPath, View tripsContent)
        {
            // Sets visibility on the passed view itself, so the caller's list is shown only while
            // the flag is true.
            tripsContent.SetBinding(IsVisibleProperty, hasTripsPath);

            var emptyLabel = new Label
            {
                Text = "No trips found",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Inverted from the same flag, so only one of the list or the label is visible:
            // HasPastTrips false hides the list and shows this label.
            emptyLabel.SetBinding(IsVisibleProperty, hasTripsPath, converter: new InvertedBoolConverter());

            return new Grid
            {
                Children =
                {
                    tripsContent,
                    emptyLabel
                }
            };
        }
    }
}
