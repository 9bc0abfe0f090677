/*
 * Loads the super approvals for a tab from the approval repository, lets the user filter them by
 * typed text, and opens a chosen approval in a web page. The SetupPage command does the loading
 * and is started from IsActiveAction when the tab becomes active, or from OnNavigatedTo when an
 * "Approved" or "FromHome" parameter is present. Setup fills ApprovalList and FilteredApprovalList
 * on the shared ApprovalContext and subscribes to a throttled stream of search terms. Typing into
 * FilterApprovalsSearchValue feeds that stream, which rebuilds FilteredApprovalList on the main
 * thread, while refresh reloads the data with getCached false.
 */
using System;
using System.Collections.Generic;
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
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.Localization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Approvals.Tabs
{
    public class SuperApprovalTabViewModel : ValdaDorViewModelBase
    {
        private readonly IApprovalRepository _approvalRepository;
        /// <summary>
        /// Stays false until the first activation has run setup, so that first run passes getCached
        /// false and every later activation passes true.
        /// </summary>
        private bool _alreadySetup;
        /// <summary>
        /// Holds the search term and both lists, and the bindable properties pass its fields by ref
        /// to SetProperty.
        /// </summary>
        private readonly ApprovalContext _context;
        private string _placeHolderText;
        private bool _isClearVisible;
        /// <summary>
        /// Lets the analytics event be logged on the first activation only.
        /// </summary>
        private bool _shouldLogEvent = true;
        /// <summary>
        /// Gets one trimmed value per change of the search text, but a plain Subject keeps nothing,
        /// so values sent before viewSetup subscribes are lost.
        /// </summary>
        private readonly Subject<string> _searchTypingSubject = new Subject<string>();
        private IDisposable _searchSubscription;

        private int DebounceDuration = 0;
        public SuperApprovalTabViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService, IApprovalRepository approvalRepository) : base(navigationService, pageDialogService)
        {
            _approvalRepository = approvalRepository;
            _context = new ApprovalContext();
            SetupPage = new DelegateCommand<bool?>(viewSetup);
            SelectApprovalClickCommand = new DelegateCommand<Approval>(selectApprovalAction);
            RefreshApprovalClickCommand = new DelegateCommand(refreshApprovalsAction);
            ClearSearchValueClickCommand = new DelegateCommand(clearSearchValueAction);
            setupDefaultContext();

            // SetupPage runs with the old value of _alreadySetup, and only then is the flag set,
            // so the first call gets false and later calls get true.
            IsActiveAction = () =>
            {
                if (_shouldLogEvent)
                {
                    LogAnalyticsEvent("Approval-NonTravelApproval-Request");
                    _shouldLogEvent = false;
                }

                SetupPage.Execute(_alreadySetup);
                if (!_alreadySetup)
                {
                    _alreadySetup = true;
                }
            };
        }

        /// <summary>
        /// Finishes at once and loads nothing, because loading waits for the tab to become active
        /// or for navigation.
        /// </summary>
        protected override Task OnViewCreated()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Gives ApprovalList an empty collection before the first load, so the Count check at the
        /// end of setup always has a collection to read, even when no data comes back;
        /// FilteredApprovalList is not set here.
        /// </summary>
        private void setupDefaultContext()
        {
            _context.ApprovalList = new ObservableCollection<Approval>();
        }

        #region Bindable Properties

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

        public string FilterApprovalsSearchValue
        {
            get => _context.SearchTerm;
            set
            {
                // Null or empty text hides the clear button, and any other text shows it.
                IsClearVisible = !string.IsNullOrEmpty(value);
                SetProperty(ref _context.SearchTerm, value);

                // Null is not sent on; other text is sent trimmed, so "  abc " goes out as "abc",
                // and an empty string brings back the full list.
                if (value != null)
                    _searchTypingSubject.OnNext(value.Trim());
            }
        }

        /// <summary>
        /// The unfiltered source for searches; the view reads FilteredApprovalList.
        /// </summary>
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

        #endregion
        #region Command Properties

        public DelegateCommand<bool?> SetupPage { get; }
        public DelegateCommand<Approval> SelectApprovalClickCommand { get; }
        public DelegateCommand RefreshApprovalClickCommand { get; }
        public DelegateCommand ClearSearchValueClickCommand { get; }

        #endregion

        #region View Setup

        /// <summary>
        /// getCached defaults to false, and a null from the command also means false through
        /// GetValueOrDefault.
        /// </summary>
        private async void viewSetup(bool? getCached = false)
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);

            PlaceHolderText = "Filter By: Reference, traveller, trip name";

            // Only a bool "Approved" set to true forces a fresh fetch; false or a value of another
            // type leaves getCached as it was.
            if (NavigationParameters.ContainsKey("Approved"))
                if (NavigationParameters["Approved"] is bool approved)
                    if (approved)
                        getCached = false;

            var approvalDataResult = await _approvalRepository.GetApprovals(getCached.GetValueOrDefault());
            // When the call fails and there is no cache, the method returns before the search
            // subscription is made, so typing filters nothing until a later setup works.
            if (approvalDataResult.HasFailed && !approvalDataResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // When the call fails but cached data exists, the user sees an alert and the method
            // carries on with that data.
            if (approvalDataResult.HasFailed && approvalDataResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // With null Data both lists keep their earlier contents.
            if (approvalDataResult.Data != null)
            {

                ApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.SuperApprovals);
                FilteredApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.SuperApprovals);
            }

            // Each run of setup disposes the previous Throttle subscription before adding a new one,
            // so one keystroke runs the filter once.
            // With DebounceDuration at 0 the throttle waits no time, and the results arrive on the
            // main thread.
            _searchSubscription?.Dispose();
            _searchSubscription = _searchTypingSubject.Throttle(TimeSpan.FromMilliseconds(DebounceDuration)).Subscribe(q => Device.BeginInvokeOnMainThread(() => filterApprovalsAction(q)));

            // The content status comes from the unfiltered count, not from the filtered list.
            if (ApprovalList.Count > 0)
                ChangeContentStatus(LoadingStatus.ShowContent);
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }
        #endregion

        #region Navigate To

        public override void SetPageTitle(string pageTitle = "")
        {
            // An empty or null argument gives the default title.
            PageTitle = string.IsNullOrEmpty(pageTitle) ? "Travel Approval" : pageTitle;
        }
        #endregion

        #region Command Actions
        private async void selectApprovalAction(Approval selectedApproval)
        {
            // The connection is checked first, so when offline nothing is logged and nothing
            // opens.
            if (!IsDeviceOnline())
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }

            try
            {
                LoggingManager.Current.AddActionBreadcrumb("Approval Web");
                // A null selection is ignored and shows no message.
                if (selectedApproval != null)
                {
                    // The title is made from the trip reference, so reference "A12" gives
                    // "Approval #A12".
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "ApprovalWebPage", new NavigationParameters
                    {
                        { "ApprovalUrl", selectedApproval.ApprovalUrl },
                        {"IsSuperUser", selectedApproval.IsSuperuser },
                        {"WebViewTitle", $"Approval #{selectedApproval.TripReference}" }
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure while navigating is logged and shown to the user as a general alert.
                LogException(ex, "Select Approval Action");
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
        }

        /// <summary>
        /// Works like viewSetup but always passes getCached false, and it neither sets the title
        /// nor subscribes the search again.
        /// </summary>
        private async void refreshApprovalsAction()
        {
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            var approvalDataResult = await _approvalRepository.GetApprovals(false);
            if (approvalDataResult.HasFailed && !approvalDataResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            if (approvalDataResult.HasFailed && approvalDataResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), approvalDataResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            if (approvalDataResult.Data != null)
            {
                // Refresh replaces ApprovalList and FilteredApprovalList, so later searches match
                // the refreshed data.
                ApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.SuperApprovals);
                // Both lists are set to the full data here, so until the search text changes again
                // the full list is shown even while a search term stays in the box.
                FilteredApprovalList = new ObservableCollection<Approval>(approvalDataResult.Data.SuperApprovals);
            }

            if (ApprovalList.Count > 0)
                ChangeContentStatus(LoadingStatus.ShowContent);
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }

        private void filterApprovalsAction(string query)
        {
            // The query arrives trimmed from the setter and is lowercased here, so "Smi" becomes
            // "smi" and matches a traveller named "Smith".
            query = query.ToLower();
            if (!string.IsNullOrEmpty(query))
            {
                // The search runs over ApprovalList, which holds only super approvals, so typed
                // results match what the unfiltered list shows. A null TripReference, TripName,
                // Travellers or traveller Name makes this throw.
                var searchedTravelList = new ObservableCollection<Approval>(ApprovalList.Where(x => x.TripReference.ToLower().Contains(query) || x.Travellers.Any(t => t.Name.ToLower().Contains(query)) || x.TripName.ToLower().Contains(query)));
                // The matches are copied into a new collection, so a new collection is assigned to
                // FilteredApprovalList and the binding is notified.
                FilteredApprovalList = new ObservableCollection<Approval>(searchedTravelList);
            }
            else
                FilteredApprovalList = new ObservableCollection<Approval>(ApprovalList);
        }

        /// <summary>
        /// Going through the setter hides the clear button and sends "" through the stream, which
        /// brings back the full list.
        /// </summary>
        private void clearSearchValueAction()
        {
            FilterApprovalsSearchValue = "";
        }

        #endregion

        #region navigation events
        /// <summary>
        /// Either key runs setup with getCached false whatever _alreadySetup holds, so the data is
        /// fetched fresh after an approval or when the page is opened from home.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (NavigationParameters.ContainsKey("Approved"))
                SetupPage.Execute(false);
            else if (NavigationParameters.ContainsKey("FromHome"))
                SetupPage.Execute(false);
        }

        #endregion
    }
}
