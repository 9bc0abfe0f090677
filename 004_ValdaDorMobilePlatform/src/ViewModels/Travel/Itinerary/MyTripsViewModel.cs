/*
 * Loads the user's trips from the itinerary repository, sorts them by first travel date with the
 * newest first, and splits them into four bound lists: future, pending, cancelled and past. The
 * split uses each trip's cart status and, for ready trips, its last travel date, and each list has
 * a matching flag that is true when the list has entries. The same load runs when the view is
 * created, on pull-to-refresh, and on navigation that carries a "FromTravelMenu" parameter.
 * getTripList reports failure through the shared _tripListFailed field, which callers read after
 * awaiting it to decide whether to switch to ShowContent. Selecting a trip opens TripItineraryPage
 * with that trip's cart Guid.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.DataSource.Extensions;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary
{
    public class MyTripsViewModel : ValdaDorViewModelBase
    {
        private readonly ITripItineraryRepository _tripItineraryRepository;
        
        private ObservableCollection<TravelCartOverview> _futureTrips;
        private ObservableCollection<TravelCartOverview> _pendingTrips;
        private ObservableCollection<TravelCartOverview> _cancelledTrips;
        private ObservableCollection<TravelCartOverview> _pastTrips;

        private bool _hasFutureTrips;
        private bool _hasPendingTrips;
        private bool _hasCancelledTrips;
        private bool _hasPastTrips;

        /// <summary>
        /// Becomes true only when the fetch failed and no cached data came back; getTripList then
        /// has already set NoContent, and callers must not overwrite that status.
        /// </summary>
        private bool _tripListFailed;

        public MyTripsViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            ITripItineraryRepository tripItineraryRepository) : base(navigationService, pageDialogService)
        {
            _tripItineraryRepository = tripItineraryRepository;

            // Both handlers are async void, so a command returns before its load or navigation
            // finishes.
            SelectTripClickCommand = new DelegateCommand<TravelCartOverview>(selectTripAction);
            RefreshTripsClickCommand = new DelegateCommand(refreshTripsAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Run the steps necessary to setup the view
        /// </summary>
        private async Task viewSetup()
        {
            // Loading is set before the fetch so the view shows progress while it waits; on
            // failure getTripList replaces it with NoContent.
            ChangeContentStatus(LoadingStatus.Loading);
            SetPageTitle();
            
            await getTripList();
        
            if (!_tripListFailed)
                ChangeContentStatus(LoadingStatus.ShowContent);
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            // Both null and "" fall back to the fixed title, so the override only applies when a
            // non-empty string is passed.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Trips";
            }
            else
                PageTitle = pageTitle;
        }

        #region Databound Properties

        public ObservableCollection<TravelCartOverview> FutureTrips
        {
            get => _futureTrips;
            set => SetProperty(ref _futureTrips, value);
        }
        
        public ObservableCollection<TravelCartOverview> PendingTrips
        {
            get => _pendingTrips;
            set => SetProperty(ref _pendingTrips, value);
        }
        
        public ObservableCollection<TravelCartOverview> CancelledTrips
        {
            get => _cancelledTrips;
            set => SetProperty(ref _cancelledTrips, value);
        }
        
        public ObservableCollection<TravelCartOverview> PastTrips
        {
            get => _pastTrips;
            set => SetProperty(ref _pastTrips, value);
        }
        
        /// <summary>
        /// Each flag is reset to false and then set from its list's count at the end of
        /// getTripList, so the view can bind to whether a section has any entries.
        /// </summary>
        public bool HasFutureTrips
        {
            get => _hasFutureTrips;
            set => SetProperty(ref _hasFutureTrips, value);
        }
        
        public bool HasPendingTrips
        {
            get => _hasPendingTrips;
            set => SetProperty(ref _hasPendingTrips, value);
        }
        
        public bool HasCancelledTrips
        {
            get => _hasCancelledTrips;
            set => SetProperty(ref _hasCancelledTrips, value);
        }
        
        public bool HasPastTrips
        {
            get => _hasPastTrips;
            set => SetProperty(ref _hasPastTrips, value);
        }
        
        #endregion

        #region Commands

        public DelegateCommand<TravelCartOverview> SelectTripClickCommand { get; set; }
        public DelegateCommand RefreshTripsClickCommand { get; }

        #endregion

        #region Command Methods

        private async Task getTripList()
        {
            // Clearing the flag first means an earlier failure does not keep a later successful
            // load from showing content.
            _tripListFailed = false;
            var tripList = await _tripItineraryRepository.GetTripList(
                true, true, 90
            );

            // A failure that still carries cached data shows a warning and falls through, so the
            // lists are built from the cached Data. Without a cache, an error is shown and the
            // method returns early, leaving the previously loaded lists in place.
            if (tripList != null && tripList.HasFailed)
            {
                if (!tripList.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.Error),
                        tripList.UserMessage,
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    _tripListFailed = true;
                    return;
                }

                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.System_Warning),
                    tripList.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
            
            // Resetting every list and flag first means the flags reflect only this load; for
            // example, if the last load had past trips and this one has none, HasPastTrips stays
            // false.
            FutureTrips = null;
            HasFutureTrips = false;
            PendingTrips = null;
            HasPendingTrips = false;
            CancelledTrips = null;
            HasCancelledTrips = false;
            PastTrips = null;
            HasPastTrips = false;

            // Where keeps this order, so every category list below is also sorted newest first.
            var orderedList = tripList.Data?.OrderByDescending(x => x.FirstTravelDate);
            var allTrips = orderedList.ToObservableCollection();
            
            // A TripReadyTravel trip whose last travel date is tomorrow lands here. If that date
            // was yesterday, it goes to PastTrips instead, because the comparison uses the current
            // local time.
            FutureTrips = new ObservableCollection<TravelCartOverview>(allTrips
                .Where(x => (x.CartStatus.Type == CartStatusType.TripReadyTravel || 
                             x.CartStatus.Type == CartStatusType.ApprovedWaitingDocuments) &&
                            x.LastTravelDate >= DateTime.Now)
            );

            // Pending trips are picked by status alone, with no date check.
            PendingTrips = new ObservableCollection<TravelCartOverview>(allTrips
                .Where(x => (x.CartStatus.Type == CartStatusType.OpenTravel ||
                             x.CartStatus.Type == CartStatusType.PaymentPending ||
                             x.CartStatus.Type == CartStatusType.NotVerified) ||
                            x.CartStatus.Type == CartStatusType.ApprovalTravel)
            );

            CancelledTrips = new ObservableCollection<TravelCartOverview>(allTrips
                .Where(x => x.CartStatus.Type == CartStatusType.Cancelled ||
                            x.CartStatus.Type == CartStatusType.Expired)
            );

            // Only TripReadyTravel trips can be past. A trip whose status matches none of the four
            // filters appears in no list.
            PastTrips = new ObservableCollection<TravelCartOverview>(allTrips
                .Where(x => x.CartStatus.Type == CartStatusType.TripReadyTravel &&
                            x.LastTravelDate < DateTime.Now)
            );
            
            if (FutureTrips.Count > 0) HasFutureTrips = true;
            if (PendingTrips.Count > 0) HasPendingTrips = true;
            if (CancelledTrips.Count > 0) HasCancelledTrips = true;
            if (PastTrips.Count > 0) HasPastTrips = true;
        }

        /// <summary>
        /// The trip's CartGuid is passed under the "Guid" key, and a breadcrumb is logged before
        /// navigation starts.
        /// </summary>
        private async void selectTripAction(TravelCartOverview tripOverview)
        {
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "Guid", tripOverview.CartGuid }
            };

            LoggingManager.Current.AddActionBreadcrumb("Trip Itinerary");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "TripItineraryPage", navigationParameters);
        }
        
        private async void refreshTripsAction()
        {
            // PullToRefresh is used instead of Loading, so the refresh shows its own indicator;
            // ShowContent follows only when the load did not fail.
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            await getTripList();
            if (!_tripListFailed)
                ChangeContentStatus(LoadingStatus.ShowContent);
        }

        #endregion

        #region Page Methods

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The check reads the base class's NavigationParameters after base.OnNavigatedTo has
            // run. Other navigations keep the current lists, since the first load comes from
            // OnViewCreated.
            if (NavigationParameters.ContainsKey("FromTravelMenu"))
                await viewSetup();
        }
        
        #endregion
    }
}
