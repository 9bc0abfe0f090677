/*
 * Prism view model that loads expense and forex claim summaries from the repository, narrows them
 * to the category passed in the navigation parameters, and exposes a text-filtered list for the
 * view. On view creation, viewSetup reads the "SummaryItem" parameter (going back if it is
 * absent), fetches the summary, and populateExpenseLists fills three collections held in a context
 * object: all claims, the category's claims, and the filtered list the view binds to. Setting
 * FilterSearchValue re-runs the filter, and an empty value restores the category list. Selecting a
 * claim opens the detail page, and a "RequiresRefresh" navigation flag triggers a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.DataModels.Navigation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary
{
    public class ExpenseMenuListViewModel : ValdaDorViewModelBase
    {
        private readonly IExpenseRepository _expenseRepository;
        /// <summary>
        /// Holds the three claim collections. The properties pass its members to SetProperty by
        /// ref, which C# only allows for fields, so these must stay fields on the context.
        /// </summary>
        private readonly ExpenseMenuListContext _context;
        /// <summary>
        /// Set only in viewSetup and used to choose the category in populateExpenseLists. While it
        /// is null, a load replaces only AllClaimsList.
        /// </summary>
        private SummaryItem _summaryType;
        /// <summary>
        /// Optional and forwarded unchanged to the detail page. It stays null when the parameter
        /// was not supplied.
        /// </summary>
        private ReceiptNavigationDetails _receiptNavigation;
        /// <summary>
        /// Read from incoming parameters in OnNavigatedTo and passed on once in OnNavigatedFrom,
        /// then reset there.
        /// </summary>
        private bool _requiresRefresh;
        
        #region PROPERTIES
        
        private string _placeHolderText;
        public string PlaceHolderText
        {
            get => _placeHolderText;
            set => SetProperty(ref _placeHolderText, value);
        }
        
        private bool _isClearVisible;
        public bool IsClearVisible
        {
            get => _isClearVisible;
            set => SetProperty(ref _isClearVisible, value);
        }
        
        private string _filterSearchValue;
        public string FilterSearchValue
        {
            get => _filterSearchValue;
            set
            {
                // The filter reads FilterSearchValue, so SetProperty must store the value before
                // the command runs. The command runs on every set, even when the value is
                // unchanged.
                IsClearVisible = !string.IsNullOrEmpty(value);
                SetProperty(ref _filterSearchValue, value);
                FilterItemsClickCommand.Execute();
            }
        }
        
        /// <summary>
        /// Every claim from the last load, expense claims first and then forex claims. It is the
        /// search source regardless of the chosen category.
        /// </summary>
        private ObservableCollection<BaseClaimSummary> AllClaimsList 
        {
            get => _context.AllClaimsList;
            set => SetProperty(ref _context.AllClaimsList, value);
        }

        /// <summary>
        /// The category's claims. An empty search restores this list, and after the first load its
        /// count decides between content and no-content.
        /// </summary>
        private ObservableCollection<BaseClaimSummary> ClaimList
        {
            get => _context.ClaimList;
            set => SetProperty(ref _context.ClaimList, value);
        }
        
        /// <summary>
        /// The list the view shows. It is always a separate collection from ClaimList, so clearing
        /// it never empties ClaimList.
        /// </summary>
        public ObservableCollection<BaseClaimSummary> FilteredClaimList
        {
            get => _context.FilteredClaimList;
            set => SetProperty(ref _context.FilteredClaimList, value);
        }

        #endregion
        
        #region COMMANDS
        
        public DelegateCommand<BaseClaimSummary> SelectItemClickCommand { get; }
        
        public DelegateCommand<LoadingStatus?> RefreshListClickCommand { get; }

        /// <summary>
        /// Private because it is only triggered from the FilterSearchValue setter.
        /// </summary>
        private DelegateCommand FilterItemsClickCommand { get; }
        
        public DelegateCommand ClearSearchValueClickCommand { get; }
        
        #endregion

        #region CONSTRUCTOR

        public ExpenseMenuListViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IExpenseRepository expenseRepository) : base(navigationService, pageDialogService)
        {
            _expenseRepository = expenseRepository;
            // The context is created before anything reads the list properties, since they all
            // delegate to it.
            _context = new ExpenseMenuListContext();
            
            SelectItemClickCommand = new DelegateCommand<BaseClaimSummary>(selectItemAction);
            RefreshListClickCommand = new DelegateCommand<LoadingStatus?>(refreshListAction);
            FilterItemsClickCommand = new DelegateCommand(filterItemsAction);
            ClearSearchValueClickCommand = new DelegateCommand(clearSearchValueAction);
            setupDefaultContext();
        }

        #endregion

        #region INITIALISATION
        
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
        }

        private async Task viewSetup()
        {
            //Setup
            ChangeContentStatus(LoadingStatus.Loading);
            PlaceHolderText = "Filter By: Reference, Claim name";
            
            //Details and Data
            if(NavigationParameters.TryGetValue("SummaryItem", out SummaryItem itemType) && itemType != null)
            {
                // The "All" category gets a generic title. Any other category uses the item's own
                // name.
                _summaryType = itemType;
                SetPageTitle(_summaryType.Type == SummaryItemType.All
                    ? "Search Claims"
                    : _summaryType.Name);
            }
            else
            {
                // Without a usable SummaryItem, the page alerts, logs a breadcrumb and goes back.
                // The return skips the fetch, so no lists are loaded.
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - No Summary Item Found");
                await NavigationService.GoBackAsync(); 
                return;
            }
            
            if (NavigationParameters.TryGetValue("ReceiptNavigation", out ReceiptNavigationDetails receiptNavigation))
            {
                _receiptNavigation = receiptNavigation;
            }
            
            // Called with its default argument here, whereas refreshListAction passes false.
            var response = await _expenseRepository.GetExpenseClaimSummary();

            // && binds tighter than ||, so this reads as (failed and no cache) or no data. For
            // example, a failure with cached data but a null Data still shows the error and no
            // content.
            if (response.HasFailed && !response.HasCachedData || response.Data == null)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }
            
            // A failure with cached data only shows a notice. The cached data is then displayed as
            // normal.
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.NotificationTitle),
                    response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            populateExpenseLists(response.Data.ExpenseClaims, response.Data.ForexClaims);
            // Uses the category list's count, so an empty category shows NoContent even when other
            // claims exist.
            if (ClaimList.Count > 0) ChangeContentStatus(LoadingStatus.ShowContent);
            else ChangeContentStatus(LoadingStatus.NoContent);
        }
        
        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty title falls back to the default.
            if (string.IsNullOrEmpty(pageTitle)) PageTitle = "Expense Claims";
            else PageTitle = pageTitle;
        }

        #endregion
        
        #region COMMAND ACTIONS
        
        /// <summary>
        /// Async void because it is a command handler. A null selection is ignored, and the receipt
        /// details are passed even when null.
        /// </summary>
        private async void selectItemAction(BaseClaimSummary item)
        {
            if (item == null) return;

            NavigationParameters navParams = new NavigationParameters
            {
                { "CartId", item.CartId },
                {"CartReference", item.Reference},
                {"ReceiptNavigation", _receiptNavigation}
            };

            LoggingManager.Current.AddActionBreadcrumb("Claim Detail Overview");
            await NavigationHandler.NavigateToPageAsync(NavigationService, NavigationConstants.ClaimDetailOverviewPage,
                navParams);
        }
        
        /// <summary>
        /// A null status from the command is ignored. The given status, such as PullToRefresh from
        /// the view or Loading from OnNavigatedTo, is shown while fetching.
        /// </summary>
        private async void refreshListAction(LoadingStatus? status = LoadingStatus.PullToRefresh)
        {
            if (!status.HasValue) return;
            
            ChangeContentStatus(status.GetValueOrDefault());

            var response = await _expenseRepository.GetExpenseClaimSummary(false);

            // Unlike viewSetup, a successful response with null Data is not treated as an error.
            // The check below then skips repopulating and keeps the previous lists.
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }
            
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.NotificationTitle),
                    response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
            
            if(response.Data != null) populateExpenseLists(response.Data.ExpenseClaims, response.Data.ForexClaims);
            
            // After repopulating, FilteredClaimList holds the whole category again, and any
            // current search text is not reapplied.
            if (FilteredClaimList.Count > 0) ChangeContentStatus(LoadingStatus.ShowContent);
            else ChangeContentStatus(LoadingStatus.NoContent);
        }
        
        /// <summary>
        /// Rebuilds the displayed list from the current search text. A non-empty search gives
        /// ShowContent or EmptySearch, and an empty one gives ShowContent even if the category is
        /// empty.
        /// </summary>
        private void filterItemsAction()
        {
            // Clears the displayed collection before it is replaced. This does not affect
            // ClaimList, which is a different instance.
            FilteredClaimList.Clear();
                
            if (!string.IsNullOrEmpty(FilterSearchValue))
            {
                // Case-insensitive match on name or reference over all claims, not just the
                // category, newest LastExpenseDate first. For example, "tr" matches both "Travel"
                // and "TR-12", even on the Rejected page.
                var tmp = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x =>
                    x.Name.ToLower().Contains(FilterSearchValue.ToLower()) || x.Reference.ToLower().Contains(FilterSearchValue.ToLower()))
                    .OrderByDescending(x => x.LastExpenseDate)); 
                FilteredClaimList = new ObservableCollection<BaseClaimSummary>(tmp);
                
                ChangeContentStatus(FilteredClaimList.Any() ? LoadingStatus.ShowContent : LoadingStatus.EmptySearch);
            }
            else
            {
                FilteredClaimList = new ObservableCollection<BaseClaimSummary>(ClaimList);
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }

        private void clearSearchValueAction()
        {
            // Goes through the property, so the clear button hides and the filter restores the
            // category list.
            FilterSearchValue = "";
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// Combines both claim types into AllClaimsList, then selects the category subset.
        /// ClaimList and FilteredClaimList get separate collections of the same selection.
        /// </summary>
        private void populateExpenseLists(List<ExpenseClaimSummary> expenseClaims, List<ForexClaimSummary> forexClaims)
        {
            AllClaimsList = new ObservableCollection<BaseClaimSummary>(expenseClaims.Concat<BaseClaimSummary>(forexClaims));

            // Without a category, ClaimList and FilteredClaimList keep their previous contents.
            if (_summaryType == null) return;

            switch (_summaryType.Type)
            {
                case SummaryItemType.All:
                    ClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList);
                    FilteredClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList);
                    break;
                // Open allowances count only expense claims whose status is Open or Current.
                case SummaryItemType.OpenExpenseAllowance:
                    ClaimList =
                        new ObservableCollection<BaseClaimSummary>(expenseClaims.Where(x =>
                            x.Status.Type == CartStatusType.Open || x.Status.Type == CartStatusType.Current));
                    FilteredClaimList =
                        new ObservableCollection<BaseClaimSummary>(expenseClaims.Where(x =>
                            x.Status.Type == CartStatusType.Open || x.Status.Type == CartStatusType.Current));
                    break;
                // The forex counterpart, drawn only from forex claims with the same two statuses.
                case SummaryItemType.OpenForexAdvance:
                    ClaimList =
                        new ObservableCollection<BaseClaimSummary>(forexClaims.Where(x =>
                            x.Status.Type == CartStatusType.Open || x.Status.Type == CartStatusType.Current));
                    FilteredClaimList =
                        new ObservableCollection<BaseClaimSummary>(forexClaims.Where(x =>
                            x.Status.Type == CartStatusType.Open || x.Status.Type == CartStatusType.Current));
                    break;
                case SummaryItemType.Approval:
                    ClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Approval));
                    FilteredClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Approval));
                    break;
                // The Finance category lists claims whose status is Approved.
                case SummaryItemType.Finance:
                    ClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Approved));
                    FilteredClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Approved));
                    break;
                // The Reimbursed category also includes PaymentPending and Verified claims.
                case SummaryItemType.Reimbursed:
                    ClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Reimbursed || 
                                                                                                    x.Status.Type == CartStatusType.PaymentPending || 
                                                                                                    x.Status.Type == CartStatusType.Verified));
                    FilteredClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Reimbursed || 
                                                                                                            x.Status.Type == CartStatusType.PaymentPending || 
                                                                                                            x.Status.Type == CartStatusType.Verified));
                    break;
                case SummaryItemType.Rejected:
                    ClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Rejected));
                    FilteredClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList.Where(x => x.Status.Type == CartStatusType.Rejected));
                    break;
                // The All category and any unlisted type show every claim.
                default:
                    ClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList);
                    FilteredClaimList = new ObservableCollection<BaseClaimSummary>(AllClaimsList);
                    break;
            }
        }

        #endregion
        
        #region NAVIGATION
        
        /// <summary>
        /// Forwards the flag to the page being navigated to, then resets it so it is passed only
        /// once.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (!_requiresRefresh) return;
            parameters.Add("RequiresRefresh", true);
            _requiresRefresh = false;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The flag comes from the page returning here. When it is set, the reload is started
            // with the full Loading status and is not awaited, because refreshListAction is async
            // void.
            parameters.TryGetValue("RequiresRefresh", out _requiresRefresh);

            if (_requiresRefresh) refreshListAction(LoadingStatus.Loading);
        }

        #endregion
    }
}
