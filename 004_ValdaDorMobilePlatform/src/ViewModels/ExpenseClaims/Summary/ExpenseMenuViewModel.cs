/*
 * Drives the expense claims summary menu: it loads a claim summary from the expense repository and
 * exposes it to the view as a list, a totals item and a chart selection. The constructor wires the
 * commands. The first call of IsActiveAction runs SetupPage once. Setup sets the title, turns on
 * menu buttons from remote feature toggles, then loads the summary. Loaded values are kept in
 * fields of an ExpenseMenuContext that back the bound properties. Picking a chart slice sets
 * CurrentItem, which decides whether the list navigation button shows. OnNavigatedTo reloads the
 * data when the incoming parameters ask for a refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary
{
    public class ExpenseMenuViewModel : ValdaDorViewModelBase
    {
        private readonly IExpenseRepository _expenseRepository;
        private readonly ExpenseMenuContext _context;
        /// <summary>
        /// Set on the first IsActiveAction call so later activations skip setup and do not reload
        /// the data.
        /// </summary>
        private bool _alreadySetup;

        /// <summary>
        /// Read from the "RequiresRefresh" navigation parameter each time this page is navigated
        /// to.
        /// </summary>
        private bool _requiresRefresh;

        private bool _showNavigationButton;
        private bool _showClaimsChart;
        private bool _showReceiptsListButton;
        private bool _showNewClaimButton;
        private bool _showSearchClaimsButton;
        /// <summary>
        /// -1 means no slice is selected: ElementAtOrDefault(-1) yields null, so CurrentItem is
        /// null and the navigation button stays hidden.
        /// </summary>
        private int _selectedChartIndex = -1;

        public ExpenseMenuViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IExpenseRepository expenseRepository) : base(navigationService, pageDialogService)
        {
            _expenseRepository = expenseRepository;
            _context = new ExpenseMenuContext();

            SetupPage = new DelegateCommand(viewSetup);
            ReceiptNavigationClickCommand = new DelegateCommand(receiptListNavigationAction);
            ListNavigationClickCommand = new DelegateCommand(listNavigationAction);
            NewClaimNavigationClickCommand = new DelegateCommand(newClaimNavigationAction);
            SearchClaimsNavigationClickCommand = new DelegateCommand(searchClaimsNavigationAction);
            RefreshDataClickCommand = new DelegateCommand(async () => await refreshDataAction());

            setupDefaultContext();

            // The flag is set before SetupPage.Execute, so a second invocation while setup is
            // still running returns at once instead of starting another load.
            IsActiveAction = () =>
            {
                if (_alreadySetup)
                    return;
                _alreadySetup = true;
                SetupPage.Execute();
            };
        }

        private void setupDefaultContext()
        {
        }

        /// <summary>
        /// Feature toggles are checked before the load, so button visibility does not wait on the
        /// repository call.
        /// </summary>
        private async void viewSetup()
        {
            SetPageTitle();
            checkVisibleOptions();
            await refreshDataAction();
        }

        /// <summary>
        /// A null or empty argument falls back to the fixed default title.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Expense Claims";
            }
            else
                PageTitle = pageTitle;
        }

        #region Private functions
        /// <summary>
        /// Each toggle can only switch its button on. A missing config (null Data) or any variation
        /// other than Available leaves the button as it was, so a button is never hidden here.
        /// </summary>
        private void checkVisibleOptions()
        {
            var receiptsListToggleConfig = RemoteConfigManager.Current
                .GetFeatureToggleConfig("receipts-list-toggle").Data;
            if (receiptsListToggleConfig != null && receiptsListToggleConfig.VariationType == VariationType.Available)
            {
                ShowReceiptsListButton = true;
            }

            var newClaimToggleConfig = RemoteConfigManager.Current
                .GetFeatureToggleConfig("new-claim-toggle").Data;
            if (newClaimToggleConfig != null && newClaimToggleConfig.VariationType == VariationType.Available)
            {
                ShowNewClaimButton = true;
            }

            var searchClaimsToggleConfig = RemoteConfigManager.Current
                .GetFeatureToggleConfig("search-claims-toggle").Data;
            if (searchClaimsToggleConfig != null && searchClaimsToggleConfig.VariationType == VariationType.Available)
            {
                ShowSearchClaimsButton = true;
            }
        }
        #endregion

        #region Properties binding
        /// <summary>
        /// SummaryList must be a context field, not a property, because SetProperty takes it by
        /// ref; this keeps change notification on the bound property.
        /// </summary>
        public ObservableCollection<SummaryItem> SummaryList
        {
            get => _context.SummaryList;
            set => SetProperty(ref _context.SummaryList, value);
        }

        public SummaryItem SummaryTotals
        {
            get => _context.SummaryTotals;
            private set => SetProperty(ref _context.SummaryTotals, value);
        }

        /// <summary>
        /// Setting CurrentItem also updates ShowNavigationButton. The button shows only when an
        /// item is selected and the base reports the content as visible.
        /// </summary>
        public SummaryItem CurrentItem
        {
            get => _context.CurrentItem;
            private set
            {
                SetProperty(ref _context.CurrentItem, value);
                ShowNavigationButton = value != null && IsContentVisible;
            }
        }

        /// <summary>
        /// With three summary items, index 2 selects the third item. Index 5 or -1 makes
        /// ElementAtOrDefault return null, which clears CurrentItem.
        /// </summary>
        public int SelectedChartIndex
        {
            get => _selectedChartIndex;
            set
            {
                SetProperty(ref _selectedChartIndex, value);
                CurrentItem = SummaryList.ElementAtOrDefault(value);
            }
        }

        public bool ShowNavigationButton
        {
            get => _showNavigationButton;
            set => SetProperty(ref _showNavigationButton, value);
        }

        public bool ShowClaimsChart
        {
            get => _showClaimsChart;
            set => SetProperty(ref _showClaimsChart, value);
        }

        public bool ShowReceiptsListButton
        {
            get => _showReceiptsListButton;
            set => SetProperty(ref _showReceiptsListButton, value);
        }

        public bool ShowNewClaimButton
        {
            get => _showNewClaimButton;
            set => SetProperty(ref _showNewClaimButton, value);
        }

        public bool ShowSearchClaimsButton
        {
            get => _showSearchClaimsButton;
            set => SetProperty(ref _showSearchClaimsButton, value);
        }
        #endregion
        #region Commands

        public DelegateCommand SetupPage { get; }
        public DelegateCommand ReceiptNavigationClickCommand { get; }
        public DelegateCommand ListNavigationClickCommand { get; }
        public DelegateCommand NewClaimNavigationClickCommand { get; }
        public DelegateCommand SearchClaimsNavigationClickCommand { get; }
        public DelegateCommand RefreshDataClickCommand { get; }
        #endregion

        #region Commands functions

        private async void receiptListNavigationAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("My Receipts List");
            await NavigationHandler.NavigateToPageAsync(NavigationService,
                "MyReceiptsListPage");
        }

        /// <summary>
        /// Passes the selected slice as "SummaryItem" to the list page.
        /// </summary>
        private async void listNavigationAction()
        {
            var navigationParams = new NavigationParameters
            {
                {"SummaryItem", CurrentItem}
            };

            LoggingManager.Current.AddActionBreadcrumb("Expense Menu List");

            await NavigationHandler.NavigateToPageAsync(NavigationService,
                "ExpenseMenuListPage", navigationParams);

            // Runs after the navigation await. It clears the chart selection, so on return no
            // slice is selected and the navigation button is hidden.
            SelectedChartIndex = -1;
        }

        private async void newClaimNavigationAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("Claim Type Selector");
            await NavigationHandler.NavigateToPageAsync(NavigationService,
                "ClaimTypeSelectorPage");
        }

        /// <summary>
        /// Opens the same list page as the slice navigation, but passes the overall totals item, so
        /// the list covers all claims rather than one slice.
        /// </summary>
        private async void searchClaimsNavigationAction()
        {
            LogAnalyticsEvent("Expense-SearchClaims-View");
            var navigationParams = new NavigationParameters
            {
                {"SummaryItem", SummaryTotals}
            };

            LoggingManager.Current.AddActionBreadcrumb("Expense Menu List");
            await NavigationHandler.NavigateToPageAsync(NavigationService,
                "ExpenseMenuListPage", navigationParams);
        }

        /// <summary>
        /// Shows a loading state and fetches the summary. It then picks one of three outcomes: an
        /// error with no content, cached data with a warning, or fresh data.
        /// </summary>
        private async Task refreshDataAction()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            // Hidden during the load so the user cannot open the list with a stale selection.
            ShowNavigationButton = false;

            var summaryResult = await _expenseRepository.GetExpenseClaimSummary(false);

            // && binds tighter than ||, so this reads as (failed with no cache) or (no data at
            // all). Either case shows an alert and ends in NoContent before any property is
            // touched.
            if (summaryResult.HasFailed && !summaryResult.HasCachedData || summaryResult.Data == null)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                    summaryResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // The call failed but cached data came back, so the user is warned and the method goes
            // on to display the cached summary.
            if (summaryResult.HasFailed && summaryResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.System_failed),
                    summaryResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            SummaryList = summaryResult.Data.Summary;
            // Builds a new SummaryItem from the four fields of Total, so SummaryTotals does not
            // point at the repository's own Total object.
            SummaryTotals = new SummaryItem()
            {
                Quantity = summaryResult.Data.Total.Quantity,
                Total = summaryResult.Data.Total.Total,
                Name = summaryResult.Data.Total.Name,
                Type = summaryResult.Data.Total.Type
            };

            // Content shows if either figure is positive. For example, Total 0 with Quantity 3
            // shows content, while Total 0 with Quantity 0 gives NoContent.
            if (SummaryTotals.Total > 0 || SummaryTotals.Quantity > 0)
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            ChangeContentStatus(LoadingStatus.NoContent);
        }
        #endregion

        /// <summary>
        /// Pages returning here can pass "RequiresRefresh" = true to force a reload. When it is
        /// absent or false, the data loaded earlier is kept.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            parameters.TryGetValue("RequiresRefresh", out _requiresRefresh);

            if (_requiresRefresh)
                await refreshDataAction();
        }
    }
}
