/*
 * Shows the list of non-travel approvals, lets the user filter it by text and opens a selected
 * approval in a modal web page. Activation through IsActiveAction or certain navigation parameters
 * runs the SetupPage command, which loads approvals from the repository and fills both a master
 * list and a filtered list. Search text goes from FilterApprovalsSearchValue into a reactive
 * subject whose subscription, made in viewSetup, runs filterApprovalsAction on the main thread.
 * Pull-to-refresh reloads from the repository without the cache, and the loading status follows
 * whether the master list ends up empty.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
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
    public class NonTravelApprovalTabViewModel : ValdaDorViewModelBase
    {
        #region Fields

        /// <summary>
        /// Source of approval data for both the initial setup and pull-to-refresh.
        /// </summary>
        private readonly IApprovalRepository _approvalRepository;
        /// <summary>
        /// False until the first activation, so the first SetupPage call passes false and fetches
        /// fresh data, while later activations pass true and may use the cache.
        /// </summary>
        private bool _alreadySetup;
        /// <summary>
        /// Holds the search term and both lists; its fields are passed by ref to SetProperty, so
        /// the properties below store their values there.
        /// </summary>
        private readonly ApprovalContext _context;
        private string _placeHolderText;
        private bool _isClearVisible;
        /// <summary>
        /// Fed by the FilterApprovalsSearchValue setter with trimmed, non-null text; it only
        /// reaches the filter once viewSetup has subscribed to it.
        /// </summary>
        private readonly Subject<string> _searchTypingSubject = new Subject<string>();
        private IDisposable _searchTypingSubscription;
        /// <summary>
        /// Lets the analytics event fire only on the first activation of this instance.
        /// </summary>
        private bool _shouldLogEvent = true;

        /// <summary>
        /// Milliseconds handed to Throttle when viewSetup subscribes to the search subject.
        /// </summary>
        private int DebounceDuration = 0;

        #endregion

        #region Constructor

        public NonTravelApprovalTabViewModel(INavigationService navigationService,
                                             IPageDialogService pageDialogService,
                                             IApprovalRepository approvalRepository) : base(navigationService, pageDialogService)
        {
            _approvalRepository = approvalRepository;
            _context = new ApprovalContext();

            SetupPage = new DelegateCommand<bool?>(viewSetup);
            SelectApprovalClickCommand = new DelegateCommand<Approval>(selectApprovalAction);
            RefreshApprovalClickCommand = new DelegateCommand(refreshApprovalsAction);
            ClearSearchValueClickCommand = new DelegateCommand(clearSearchValueAction);

            // Makes ApprovalList an empty collection up front, so the Count checks after loading
            // don't meet null when the repository returns no data.
            setupDefaultContext();

            IsActiveAction = () =>
            {
                // The event is logged once, then the flag is cleared for the rest of this
                // instance's life.
                if (_shouldLogEvent == true)
                {
                    LogAnalyticsEvent("Approval-NonTravelApproval-Request");
                    _shouldLogEvent = false;
                }

                SetupPage.Execute(_alreadySetup);

                // The flag is set after Execute, so the first run has already been given false.
                if (!_alreadySetup)
                {
                    _alreadySetup = true;
                }
            };
        }

        #endregion

        #region Delegate

        private void setupDefaultContext()
        {
            _context.ApprovalList = new ObservableCollection<Approval>();
        }

        /// <summary>
        /// Loads approvals, fills both lists, re-subscribes the search subject and sets the content
        /// status; getCached is true only on activations after the first.
        /// </summary>
        private async void viewSetup(bool? getCached = false)
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);
            PlaceHolderText = "Filter By: Reference, traveller, trip name";

            //Force fresh if returning from a non-travel approval
            if (NavigationParameters.ContainsKey("Approved"))
            {
                // An Approved value of true forces a fresh load, because the approval just handled
                // would otherwise still show from the cache. False or a non-bool value leaves
                // getCached as it was.
                if (NavigationParameters["Approved"] is bool approved)
                {
                    if (approved) getCached = false;
                }
            }

            // A null getCached is treated as false, meaning a fresh fetch.
            var approvalDataResult = await _approvalRepository.GetApprovals(getCached ?? false);

            // With no data and no cache there is nothing to show, so the page shows no content and
            // skips the subscription and status steps below.
            if (approvalDataResult.HasFailed && !approvalDataResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // A failure that still has cached data only warns; execution continues and shows
            // whatever Data holds.
            if (approvalDataResult.HasFailed && approvalDataResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            if (approvalDataResult.Data != null)
            {
                // Two separate collections are built from the same data, so filtering can replace
                // FilteredApprovalList while ApprovalList stays the full master list.
                ApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.NonTravelApprovals);
                FilteredApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.NonTravelApprovals);
            }

            // Every call to viewSetup replaces the previous subscription to the subject, so each
            // typed value triggers the filter once. With DebounceDuration at 0 the throttle passes
            // every value straight through, and results are delivered on the main thread.
            _searchTypingSubscription?.Dispose();
            _searchTypingSubscription = _searchTypingSubject.Throttle(TimeSpan.FromMilliseconds(DebounceDuration)).Subscribe(q => Device.BeginInvokeOnMainThread(() => filterApprovalsAction(q)));

            // Both of these propery checks need to be done after a refresh - you may refresh from no approvals to having one.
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
        /// An empty or null argument falls back to the fixed title; any other value is used as
        /// given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Travel Approval";
            }
            else
            {
                PageTitle = pageTitle;
            }
            
        }

        #endregion

        #region Properties

        public string PlaceHolderText
        {
            set => SetProperty(ref _placeHolderText, value);
            get => _placeHolderText;
        }

        public bool IsClearVisible
        {
            set => SetProperty(ref _isClearVisible, value);
            get => _isClearVisible;
        }

        public string FilterApprovalsSearchValue
        {
            get => _context.SearchTerm;
            set
            {
                // Shows the clear button only while text is present, so clearing to "" hides it.
                IsClearVisible = !string.IsNullOrEmpty(value);

                // Stores the untrimmed value in the context; only the trimmed copy goes to the
                // filter.
                SetProperty(ref _context.SearchTerm, value);

                // Not sure exactly know why we get a null here instead of string.Empty, but it is causing a deadlock in the
                // reactive extension.
                if (value != null) _searchTypingSubject.OnNext(value.Trim());
            }
        }

        /// <summary>
        /// Private master list that filtering reads from; only the load and refresh paths replace
        /// it.
        /// </summary>
        private ObservableCollection<Approval> ApprovalList
        {
            get => _context.ApprovalList;
            set => SetProperty(ref _context.ApprovalList, value);
        }

        /// <summary>
        /// Public list that filtering and loading replace whole, not edit in place.
        /// </summary>
        public ObservableCollection<Approval> FilteredApprovalList
        {
            get => _context.FilteredApprovalList;
            set => SetProperty(ref _context.FilteredApprovalList, value);
        }

        #endregion

        #region Commands

        public DelegateCommand<bool?> SetupPage { get; }

        public DelegateCommand<Approval> SelectApprovalClickCommand { get; }

        public DelegateCommand RefreshApprovalClickCommand { get; }

        public DelegateCommand ClearSearchValueClickCommand { get; }

        /// <summary>
        /// Needs a connection; with none it warns and returns before any navigation or breadcrumb.
        /// </summary>
        private async void selectApprovalAction(Approval selectedApproval)
        {
            if (!IsDeviceOnline())
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }
            

            try
            {
                LoggingManager.Current.AddActionBreadcrumb("Approval Web");

                // A null selection is silently ignored inside the try.
                if (selectedApproval != null)
                {

                    // The web page gets the approval URL, the superuser flag and a title built
                    // from the trip reference, e.g. "Approval #ABC955".
                    var navigationParams = new NavigationParameters
                    {
                        {"ApprovalUrl", selectedApproval.ApprovalUrl },
                        {"IsSuperUser",  selectedApproval.IsSuperuser },
                        {"WebViewTitle", $"Approval #{selectedApproval.TripReference}"}
                    };

                    // Opens modally without animation; any exception from here is logged and shown
                    // as a generic warning instead of propagating out of the async void.
                    await NavigationHandler.NavigateToPageAsync(NavigationService, NavigationConstants.ApprovalWebPage, navigationParams, useModalNavigation: true, isAnimated: false);
                }
            }
            catch (Exception ex)
            {
                LogException(ex, "Open Approval details");
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), LocalizationHelper.Localize(LocalizationKey.UnableToOpenApproval), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
        }

        /// <summary>
        /// Like viewSetup but always bypasses the cache, shows the pull-to-refresh state and leaves
        /// the search subscription as it is.
        /// </summary>
        private async void refreshApprovalsAction()
        {
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            var approvalDataResult = await _approvalRepository.GetApprovals(false);

            if (approvalDataResult.HasFailed && !approvalDataResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_SignInFailed), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            if (approvalDataResult.HasFailed && approvalDataResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            if (approvalDataResult.Data != null)
            {
                ApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.NonTravelApprovals);
                FilteredApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.NonTravelApprovals);
            }

            // Both of these propery checks need to be done after a refresh - you may refresh from no approvals to having one.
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
        /// Matches case-insensitively on trip reference, any traveller's name or trip name; e.g.
        /// "abc" matches reference "ABC955". query is never null here because the setter drops null
        /// values before OnNext.
        /// </summary>
        private void filterApprovalsAction(string query)
        {
            query = query.ToLower();
            // An empty query, e.g. after clearing, copies the full master list back into the
            // filtered list.
            if (!string.IsNullOrEmpty(query))
            {
                //Enumerate through master list of Approvals
                var filteredList = new ObservableCollection<Approval>(ApprovalList.Where(x => x.TripReference.ToLower().Contains(query)    // E.g. ABC955
                                                                                      || x.Travellers.Any(t => t.Name.ToLower().Contains(query))
                                                                                      || x.TripName.ToLower().Contains(query)));     // E.g. Corporate Off-Site Costs - Budget Costs
                // Each new filter result replaces the filtered collection rather than changing it
                // in place.
                FilteredApprovalList = new ObservableCollection<Approval>(filteredList);
            }
            else
            {
                FilteredApprovalList = new ObservableCollection<Approval>(ApprovalList);
            }
        }

        /// <summary>
        /// Goes through the property setter, so it hides the clear button and pushes "" through the
        /// subject, which restores the full list.
        /// </summary>
        private void clearSearchValueAction() => FilterApprovalsSearchValue = "";

        #endregion

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Arriving with an Approved or FromHome key reruns setup with getCached false, in
            // addition to any setup IsActiveAction triggers.
            if (NavigationParameters.ContainsKey("Approved") || NavigationParameters.ContainsKey("FromHome"))
                SetupPage.Execute(false);
        }
    }
}
