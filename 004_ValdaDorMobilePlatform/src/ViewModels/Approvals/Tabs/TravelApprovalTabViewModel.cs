/*
 * Loads travel approvals from the approval repository into a shared ApprovalContext and lets the
 * user filter, refresh and open them. When IsActiveAction runs, it sends the setup command, which
 * fetches the data, shows any failure alerts, sets the loading status and rebuilds the search
 * subscription. Typing in the search box pushes trimmed text into a subject. That subject is
 * throttled and filtered on the main thread, so FilteredApprovalList is the bound view of
 * ApprovalList. Selecting an approval opens a web page for it, and pull-to-refresh always bypasses
 * the cache.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Approvals.Tabs
{
    public class TravelApprovalTabViewModel : ValdaDorViewModelBase
    {
        private readonly IApprovalRepository _approvalRepository;
        /// <summary>
        /// False until the first activation. It makes the first setup fetch fresh data; later
        /// activations pass true and allow cached data.
        /// </summary>
        private bool _alreadySetup;
        /// <summary>
        /// Holds the search term and both approval lists as fields, so the properties below can
        /// pass them by ref to SetProperty.
        /// </summary>
        private readonly ApprovalContext _context;

        private string _placeHolderText;

        private bool _isClearVisible;

        /// <summary>
        /// Receives each non-null, trimmed search value. The subscription built in viewSetup
        /// consumes it.
        /// </summary>
        private readonly Subject<string> _searchTypingSubject = new Subject<string>();

        /// <summary>
        /// Kept so each setup can dispose the previous subscription before making a new one.
        /// </summary>
        private IDisposable _searchSubscription;

        private int DebounceDuration = 0;

        public TravelApprovalTabViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApprovalRepository approvalRepository) : base(navigationService, pageDialogService)
        {
            _approvalRepository = approvalRepository;

            // The context is created here, so ApprovalList is never null after construction.
            _context = new ApprovalContext();

            SetupPage = new DelegateCommand<bool?>(viewSetup);

            SelectApprovalClickCommand = new DelegateCommand<Approval>(selectApprovalAction);

            RefreshApprovalClickCommand = new DelegateCommand(refreshApprovalsAction);

            ClearSearchValueClickCommand = new DelegateCommand(clearSearchValueAction);

            setupDefaultContext();

            // On the first activation _alreadySetup is false, so Execute(false) fetches fresh data
            // and the flag then becomes true. Every later activation runs Execute(true), which may
            // use the cache. The analytics event is logged once per instance.
            IsActiveAction = () =>
            {
                if (_shouldLogEvent)
                {
                    LogAnalyticsEvent("Approval-NonTravelApproval-Request");
                    _shouldLogEvent = false;
                }

                SetupPage.Execute(_alreadySetup);

                if (_alreadySetup == false)
                    _alreadySetup = true;
            };
        }

        protected override Task OnViewCreated()
        {
            // Nothing is loaded at view creation; loading waits for activation or navigation.
            return Task.FromResult(0);
        }

        private void setupDefaultContext()
        {
            _context.ApprovalList = new ObservableCollection<Approval>();
        }

        /// <summary>
        /// The getCached flag decides whether the repository may serve cached approvals. A null
        /// value is treated as false.
        /// </summary>
        private async void viewSetup(bool? getCached = false)
        {
            SetPageTitle();

            ChangeContentStatus(LoadingStatus.Loading);

            PlaceHolderText = "Filter By: Reference, traveller, trip name";
            // An "Approved" parameter set to true forces a fresh fetch, even when the caller asked
            // for cached data.
            if (NavigationParameters.ContainsKey("Approved") &&
                NavigationParameters["Approved"] is bool approved)
                if (approved)
                    getCached = false;

            var approvalDataResult = await _approvalRepository.GetApprovals(getCached ?? false);

            // With no fresh data and no cache, the user gets an alert and an empty state, and the
            // method returns before the search subscription is built.
            if (approvalDataResult.HasFailed && !approvalDataResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.UnableToLoadTitle.Localize(),
                    approvalDataResult.UserMessage,
                    LocalizationKey.System_Ok.Localize());

                ChangeContentStatus(LoadingStatus.NoContent);

                return;
            }

            // Cached data exists but the fetch failed. The user is warned, and loading continues
            // with whatever Data holds.
            if (approvalDataResult.HasFailed && approvalDataResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationKey.CannotPerformActionAlertTitle.Localize(),
                    approvalDataResult.UserMessage,
                    LocalizationKey.System_Ok.Localize());

            if (approvalDataResult.Data != null)
            {
                // Both lists start out as the same items, so the view shows everything until a
                // filter runs.
                ApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.TravelApprovals);
                FilteredApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.TravelApprovals);
            }

            // Throttle only passes on a value once typing pauses for DebounceDuration; at 0 ms
            // nearly every keystroke gets through. The filter then runs on the main thread.
            _searchSubscription?.Dispose();
            _searchSubscription = _searchTypingSubject.Throttle(TimeSpan.FromMilliseconds(DebounceDuration)).Subscribe(q => Device.BeginInvokeOnMainThread(() => filterApprovalsAction(q)));

            // If Data was null, ApprovalList is still the earlier collection, at worst the empty
            // one from setupDefaultContext, so Count is safe to read.
            if (ApprovalList.Count > 0)
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty title falls back to "Travel Approval".
            if (string.IsNullOrEmpty(pageTitle)) PageTitle = "Travel Approval";
            else PageTitle = pageTitle;
        }

        public string PlaceHolderText
        {
            get => _placeHolderText;
            set => SetProperty(ref _placeHolderText, value);
        }

        public bool IsClearVisible
        {
            get => _isClearVisible;
            set => SetProperty(ref _isClearVisible, value);
        }

        private bool _shouldLogEvent = true;

        public string FilterApprovalsSearchValue
        {
            get => _context.SearchTerm;
            set
            {
                // The clear button shows only while the text is non-empty. Setting "" hides it.
                IsClearVisible = !string.IsNullOrEmpty(value);
                SetProperty(ref _context.SearchTerm, value);
                // Null values update the term but never reach the filter. Trimming makes "  smith
                // " and "smith" filter the same way.
                if (value != null) _searchTypingSubject.OnNext(value.Trim());
            }
        }

        private ObservableCollection<Approval> ApprovalList
        {
            get => _context.ApprovalList;
            set => SetProperty(ref _context.ApprovalList, value);
        }

        public ObservableCollection<Approval> FilteredApprovalList
        {
            get => _context.FilteredApprovalList;
            set => SetProperty(ref _context.FilteredApprovalList, value);
        }

        /// <summary>
        /// Takes the nullable cached-data flag that viewSetup receives.
        /// </summary>
        public DelegateCommand<bool?> SetupPage { get; }

        public DelegateCommand<Approval> SelectApprovalClickCommand { get; }

        public DelegateCommand RefreshApprovalClickCommand { get; }

        public DelegateCommand ClearSearchValueClickCommand { get; }

        private async void selectApprovalAction(Approval selectedApproval)
        {
            // Approvals open in a web page, so the device must be online before any navigation
            // starts.
            if (IsDeviceOnline() == false)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.CannotPerformActionAlertTitle.Localize(), LocalizationKey.ConnectionIsRequired.Localize(), LocalizationKey.System_Ok.Localize());
                return;
            }

            try
            {
                LoggingManager.Current.AddActionBreadcrumb("Approval Web");
                // A null selection leaves the user on the current page; the breadcrumb is still
                // recorded.
                if (selectedApproval != null)
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "ApprovalWebPage", new NavigationParameters
                    {
                        {"ApprovalUrl", selectedApproval.ApprovalUrl},
                        {"IsSuperUser", selectedApproval.IsSuperuser},
                        {
                            "WebViewTitle",
                            "Approval #" + selectedApproval.TripReference
                        }
                    }, false, true);
            }
            catch (Exception)
            {
                // Any exception from navigation is shown as a timeout alert and not rethrown.
                await PageDialogService.DisplayAlertAsync(LocalizationKey.CannotPerformActionAlertTitle.Localize(),
                    LocalizationKey.Service_HttpService_TimeOut_Exception.Localize(),
                    LocalizationKey.System_Ok.Localize());
            }
        }

        /// <summary>
        /// Does the same as viewSetup but always skips the cache and shows the pull-to-refresh
        /// status. It leaves the search subscription and the "Approved" check alone.
        /// </summary>
        private async void refreshApprovalsAction()
        {
            ChangeContentStatus(LoadingStatus.PullToRefresh);

            var approvalDataResult = await _approvalRepository.GetApprovals(false);

            if (approvalDataResult.HasFailed && !approvalDataResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.UnableToLoadTitle.Localize(),
                    approvalDataResult.UserMessage,
                    LocalizationKey.System_Ok.Localize());

                ChangeContentStatus(LoadingStatus.NoContent);

                return;
            }

            if (approvalDataResult.HasFailed && approvalDataResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationKey.CannotPerformActionAlertTitle.Localize(),
                    approvalDataResult.UserMessage,
                    LocalizationKey.System_Ok.Localize());

            if (approvalDataResult.Data != null)
            {
                // Both lists are replaced with the fetched set, so the filtered view shows every
                // fetched item.
                ApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.TravelApprovals);
                FilteredApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.TravelApprovals);
            }

            if (ApprovalList.Count > 0)
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        /// <summary>
        /// Called on the main thread from the throttled subscription. The query arrives already
        /// trimmed and non-null.
        /// </summary>
        private void filterApprovalsAction(string query)
        {
            // Matching ignores case. For the query "smi", an approval matches if its trip
            // reference, any traveller's name or its trip name contains "smi".
            query = query.ToLower();
            if (!string.IsNullOrEmpty(query))
            {
                var results = new ObservableCollection<Approval>(ApprovalList.Where(x =>
                        x.TripReference.ToLower().Contains(query) || x.Travellers.Any(t => t.Name.ToLower().Contains(query)) || x.TripName.ToLower().Contains(query)));

                FilteredApprovalList = new ObservableCollection<Approval>(results);
            }
            else
            {
                // An empty query restores the full travel list.
                FilteredApprovalList = new ObservableCollection<Approval>(ApprovalList);
            }
        }

        private void clearSearchValueAction()
        {
            // Goes through the property setter, so the clear button hides and "" is pushed. After
            // the throttle that restores the full list.
            FilterApprovalsSearchValue = "";
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // After the base handling, an "Approved" or "FromHome" key in NavigationParameters
            // triggers setup with a fresh fetch.
            if (NavigationParameters.ContainsKey("Approved") || NavigationParameters.ContainsKey("FromHome"))
                SetupPage.Execute(false);
        }
    }
}
