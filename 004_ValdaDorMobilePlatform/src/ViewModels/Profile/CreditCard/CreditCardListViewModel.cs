/*
 * Loads the user's credit cards from the repository, filters them and exposes them for a list
 * page. Selecting a card or adding one navigates to the detail page. On view creation, viewSetup
 * fetches the list and passes it to filterCardList, which sets CreditCardList and the content
 * status. The refresh command repeats that fetch under a pull-to-refresh status. Returning to the
 * page with a "RefreshCreditCardList" parameter, as CreditCardDetailViewModel sends after a
 * successful save or status change, reloads the list through OnNavigatedTo.
 */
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
using ValdaDor.Mobile.Platform.Models.ContextModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard
{
    using CreditCard = ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard;

    public class CreditCardListViewModel : ValdaDorViewModelBase
    {
        #region Fields

        /// <summary>
        /// The credit card repository
        /// </summary>
        private readonly ICreditCardRepository _creditCardRepository;

        /// <summary>
        /// The context
        /// </summary>
        private readonly UserCreditCardListContext _context;

        /// <summary>
        /// The show deactivated or expired cards
        /// </summary>
        private bool _showDeactivatedOrExpiredCards;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The title is set here through setupDefaultContext, so PageTitle already holds the
        /// default before the view is created and viewSetup runs.
        /// </summary>
        public CreditCardListViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ICreditCardRepository creditCardRepository)
            : base(navigationService, pageDialogService)
        {
            _creditCardRepository = creditCardRepository;
            _context = new UserCreditCardListContext();

            RefreshListClickCommand = new DelegateCommand(refreshListAction);
            SelectedItemClickCommand = new DelegateCommand<CreditCard>(selectedItemAction);
            AddCreditCardClickCommand = new DelegateCommand(addCreditCardAction);

            setupDefaultContext();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Called when [view created].
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Setups the default context.
        /// </summary>
        private void setupDefaultContext()
        {
            SetPageTitle();
        }

        /// <summary>
        /// Views the setup.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);
            // The repository gets the inverse of the toggle. Whatever it returns, filterCardList
            // applies its own filter afterwards.
            var response = await _creditCardRepository.GetCreditCardList(!ShowDeactivatedOrExpiredCards);

            // There are three outcomes. A failure with no cached data shows an error, switches to
            // NoContent and replaces any previously shown cards with an empty collection. A
            // failure with cached data warns and then shows the cached cards. Success goes
            // straight to filtering.
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_failed.Localize(), response.UserMessage, LocalizationKey.Confirm.Localize());
                ChangeContentStatus(LoadingStatus.NoContent);
                CreditCardList = new ObservableCollection<CreditCard>();
                return;
            }

            // The warning is awaited before filtering, so the cached cards appear only after the
            // user dismisses the alert.
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_Warning.Localize(), response.UserMessage, LocalizationKey.Confirm.Localize());

            filterCardList(response.Data);
        }

        /// <summary>
        /// Sets the title of the page.
        /// </summary>
        /// <param name="pageTitle">The page title.</param>
        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty title falls back to the default page title.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Credit Cards";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the credit card list.
        /// </summary>
        /// <value>The credit card list.</value>
        public ObservableCollection<CreditCard> CreditCardList
        {
            get => _context.CreditCardList;
            // The setter writes by ref straight into the context's field, so the view model keeps
            // no copy of its own. This requires CreditCardList on the context to be a field.
            set => SetProperty(ref _context.CreditCardList, value);
        }

        /// <summary>
        /// Gets or sets the show deactivated or expired cards.
        /// </summary>
        /// <value><c>true</c> if deactivated or expired cards are shown; otherwise, <c>false</c>.</value>
        public bool ShowDeactivatedOrExpiredCards
        {
            get => _showDeactivatedOrExpiredCards;
            // Changing this value does not reload the list by itself. It takes effect on the next
            // viewSetup or refresh.
            set => SetProperty(ref _showDeactivatedOrExpiredCards, value);
        }

        /// <summary>
        /// Gets the refresh list click command.
        /// </summary>
        /// <value>The refresh list click command.</value>
        public DelegateCommand RefreshListClickCommand { get; }

        /// <summary>
        /// Gets the item selected command.
        /// </summary>
        /// <value>The item selected command.</value>
        public DelegateCommand<CreditCard> SelectedItemClickCommand { get; }

        /// <summary>
        /// Gets the add credit card click command.
        /// </summary>
        /// <value>The add credit card click command.</value>
        public DelegateCommand AddCreditCardClickCommand { get; }

        #endregion Properties

        #region Actions

        /// <summary>
        /// Refreshes the list action.
        /// </summary>
        private async void refreshListAction()
        {
            // This follows the same three outcomes as viewSetup, but uses the pull-to-refresh
            // status instead of Loading.
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            var response = await _creditCardRepository.GetCreditCardList(!ShowDeactivatedOrExpiredCards);

            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_failed.Localize(), response.UserMessage, LocalizationKey.Confirm.Localize());
                ChangeContentStatus(LoadingStatus.NoContent);
                CreditCardList = new ObservableCollection<CreditCard>();
                return;
            }

            if (response.HasFailed && response.HasCachedData) 
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_Warning.Localize(), response.UserMessage, LocalizationKey.Confirm.Localize());

            filterCardList(response.Data);
        }

        /// <summary>
        /// Selected credit card action.
        /// </summary>
        private async void selectedItemAction(CreditCard item)
        {
            // The "SelectedCreditCard" key is what CreditCardDetailViewModel looks for. When the
            // key holds a CreditCard, the detail page opens read-only and is titled with the
            // card's alias.
            var navigationParams = new NavigationParameters {{"SelectedCreditCard", item}};

            LoggingManager.Current.AddActionBreadcrumb("Credit Card Detail");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "CreditCardDetailPage", navigationParams, false, true);
        }

        /// <summary>
        /// Add credit card action.
        /// </summary>
        private async void addCreditCardAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("Credit Card Detail");
            // With no parameters, CreditCardDetailViewModel takes its else branch: editing is
            // enabled, a new card is set up and the title is "Add Credit Card".
            await NavigationHandler.NavigateToPageAsync(NavigationService, "CreditCardDetailPage", null, false, true);
        }

        /// <summary>
        /// Only the presence of the "RefreshCreditCardList" key is checked, not its value. Without
        /// the key, returning to this page leaves the current list untouched.
        /// </summary>
        private async Task setPickerValues()
        {
            if (NavigationParameters.ContainsKey("RefreshCreditCardList"))
                if (NavigationParameters.ContainsKey("RefreshCreditCardList"))
                    await viewSetup();
        }

        private void filterCardList(List<CreditCard> cards)
        {
            // With the toggle off, a card is kept only if it is both active and not expired. For
            // example, of an active valid card, an inactive card and an active expired card, only
            // the first remains.
            if (!ShowDeactivatedOrExpiredCards)
                cards = cards.Where(x => !x.IsExpired && x.IsActive).ToList();

            // When no cards remain, only the status changes to NoContent. CreditCardList keeps
            // whatever collection it held before.
            if (cards.Any())
            {
                CreditCardList = new ObservableCollection<CreditCard>(cards);
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }
        #endregion Actions

        #region NavigationAware

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The base handling runs before the reload check reads NavigationParameters.
            base.OnNavigatedTo(parameters);
            await setPickerValues();
        }

        #endregion
    }
}
