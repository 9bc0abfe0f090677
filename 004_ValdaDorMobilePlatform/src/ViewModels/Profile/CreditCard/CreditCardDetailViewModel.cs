using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard
{
    using CreditCard = ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard;

    /// <summary>
    /// View model for one saved card: when a card arrives in the "SelectedCreditCard" navigation
    /// parameter it is shown read-only with an activate or deactivate button, otherwise it starts a
    /// new card for entry.
    /// </summary>
    public class CreditCardDetailViewModel:ValdaDorViewModelBase
    {
        #region Fields

        /// <summary>
        /// The credit card repository
        /// </summary>
        private readonly ICreditCardRepository _creditCardRepository;

        /// <summary>
        /// The context
        /// </summary>
        private readonly UserCreditCardContext _context;

        /// <summary>
        /// The is editing enabled
        /// </summary>
        private bool _isEditingEnabled;
        
        /// <summary>
        /// The is status button visible
        /// </summary>
        private bool _isStatusButtonVisible;

        /// <summary>
        /// The status button text
        /// </summary>
        private string _statusButtonText;

        #endregion Fields

        #region Constructors

        public CreditCardDetailViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ICreditCardRepository creditCardRepository)
            : base(navigationService, pageDialogService)
        {
            _creditCardRepository = creditCardRepository;
            _context = new UserCreditCardContext();

            SaveCreditCardClickCommand = new DelegateCommand(saveCreditCardAction);
            ChangeCreditCardStatusClickCommand = new DelegateCommand(changeCreditCardStatusAction);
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
        private void setupDefaultContext(CreditCard creditCard)
        {
            _context.SetCreditCard(creditCard);
        }

        /// <summary>
        /// Views the setup.
        /// </summary>
        private Task viewSetup()
        {
            // The type check matters as well as the key: a present key holding something other
            // than a CreditCard falls through to the add-new branch.
            if (NavigationParameters.ContainsKey("SelectedCreditCard") && NavigationParameters["SelectedCreditCard"] is CreditCard selectedCreditCard)
            {
                // Existing cards are not editable here; only their active status can change
                // through the status button.
                IsEditingEnabled = false;
                SetPageTitle(selectedCreditCard.Alias);
                ChangeContentStatus(LoadingStatus.Loading);
                // The context must be filled before the next two lines, because IsCardActive and
                // IsExpired read from it.
                setupDefaultContext(selectedCreditCard);
                // IsCardActive.Value is read without a null check, so the context must hold an
                // active flag once SetCreditCard has run.
                StatusButtonText = IsCardActive.Value ? "De-Activate Card" : "Activate Card";
                // Expired cards get no status button, so the only route to a status change is for
                // cards that have not expired.
                IsStatusButtonVisible = !IsExpired;
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                IsEditingEnabled = true;
                // A new card has no stored status to toggle, so the button stays hidden.
                IsStatusButtonVisible = false;
                SetPageTitle("Add Credit Card");
                _context.SetNewCreditCard();
                ChangeContentStatus(LoadingStatus.ShowContent);
            }

            // The method does no awaiting; it returns a completed task so OnViewCreated can await
            // it like the other setup paths.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Sets the title of the page.
        /// </summary>
        /// <param name="pageTitle">The page title.</param>
        public override void SetPageTitle(string pageTitle = "")
        {
            // Null or empty falls back to the default title, so a card with a blank alias still
            // gets a heading.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Credit Card Detail";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        /// <value>The card number.</value>
        public ValidatableObject<string> Number
        {
            get => _context.Number;
            // The context field is passed by ref, so the value is stored in the context that
            // Validate and AddNewCard read, and the change notification fires from here.
            set => SetProperty(ref _context.Number, value);
        }

        /// <summary>
        /// Gets or sets the expiry date.
        /// </summary>
        /// <value>The expiry date.</value>
        public ValidatableObject<string> FullExpiryDate
        {
            get => _context.FullExpiryDate;
            set => SetProperty(ref _context.FullExpiryDate, value);
        }

        /// <summary>
        /// Gets or sets the name of the holder.
        /// </summary>
        /// <value>The name of the holder.</value>
        public ValidatableObject<string> HolderName
        {
            get => _context.HolderName;
            set => SetProperty(ref _context.HolderName, value);
        }

        /// <summary>
        /// Gets or sets the alias.
        /// </summary>
        /// <value>The alias.</value>
        public ValidatableObject<string> Alias
        {
            get => _context.Alias;
            set => SetProperty(ref _context.Alias, value);
        }

        /// <summary>
        /// Gets or sets the type of the card.
        /// </summary>
        /// <value>The type of the card.</value>
        public ValidatableObject<CardType> Type
        {
            get => _context.Type;
            set => SetProperty(ref _context.Type, value);
        }

        /// <summary>
        /// Gets whether the card is active.
        /// </summary>
        /// <value>Whether the card is active.</value>
        private ValidatableObject<bool> IsCardActive => _context.IsActive;

        /// <summary>
        /// Gets whether the card is the default card.
        /// </summary>
        /// <value>Whether the card is the default card.</value>
        public ValidatableObject<bool> IsDefault => _context.IsDefault;

        /// <summary>
        /// Gets whether the card is linked to the company.
        /// </summary>
        /// <value>Whether the card is linked to the company.</value>
        public ValidatableObject<bool> LinkToCompany => _context.LinkToCompany;

        /// <summary>
        /// Gets a value indicating whether the card is expired.
        /// </summary>
        /// <value><c>true</c> if the card is expired; otherwise, <c>false</c>.</value>
        private bool IsExpired => _context.IsExpired;

        /// <summary>
        /// Gets or sets a value indicating whether editing is enabled.
        /// </summary>
        /// <value><c>true</c> if editing is enabled; otherwise, <c>false</c>.</value>
        public bool IsEditingEnabled
        {
            get => _isEditingEnabled;
            set => SetProperty(ref _isEditingEnabled, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the status button is visible.
        /// </summary>
        /// <value><c>true</c> if the status button is visible; otherwise, <c>false</c>.</value>
        public bool IsStatusButtonVisible
        {
            get => _isStatusButtonVisible;
            set => SetProperty(ref _isStatusButtonVisible, value);
        }

        /// <summary>
        /// Gets or sets the status button text.
        /// </summary>
        /// <value>The status button text.</value>
        public string StatusButtonText
        {
            get => _statusButtonText;
            set => SetProperty(ref _statusButtonText, value);
        }

        /// <summary>
        /// Gets the save credit card click command.
        /// </summary>
        /// <value>The save credit card click command.</value>
        public DelegateCommand SaveCreditCardClickCommand { get; }

        /// <summary>
        /// Gets the change credit card status click command.
        /// </summary>
        /// <value>The change credit card status click command.</value>
        public DelegateCommand ChangeCreditCardStatusClickCommand { get; }
        
        #endregion Properties

        #region Actions

        /// <summary>
        /// Saves the credit card action.
        /// </summary>
        private async void saveCreditCardAction()
        {
            // Nothing is sent while validation fails; the entered values stay on screen.
            if (!_context.Validate()) return;

            ChangeContentStatus(LoadingStatus.Loading);
            // The whole context is sent to AddNewCard, so this action always adds a card and is
            // only reached from the new-card form.
            var saveResponse = await _creditCardRepository.AddNewCard(_context);
            // On failure the page returns to showing content and stays open, so the user can
            // correct the values and save again.
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_failed.Localize(), saveResponse.UserMessage, LocalizationKey.Confirm.Localize());
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }
            LogAnalyticsEvent("Profile-CreditCard-Save");

            await PageDialogService.DisplayAlertAsync(LocalizationKey.Success.Localize(), LocalizationKey.SavedSuccessfully.Localize(), LocalizationKey.Confirm.Localize());
            ChangeContentStatus(LoadingStatus.ShowContent);
            // Content status is restored before navigating back, so the page is not left in the
            // loading state.
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Credit Card");

            // "RefreshCreditCardList" is the key the list page checks when it is shown again;
            // without it the list would not reload.
            var navigationParams = new NavigationParameters {{"RefreshCreditCardList", true}};
            await NavigationService.GoBackAsync(navigationParams);
        }

        /// <summary>
        /// Changes the credit card status action.
        /// </summary>
        private async void changeCreditCardStatusAction()
        {
            // This guard repeats the button's visibility rule, so an expired card is never sent a
            // status change even if the command runs.
            if (IsExpired)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_Warning.Localize(),
                    LocalizationKey.CantDeactivateExpiredCardMessage.Localize(), LocalizationKey.Cancel.Localize(),
                    LocalizationKey.Confirm.Localize());
                return;
            }
            
            // Both branches only differ in the confirmation message; returning on Cancel leaves
            // the card unchanged and no request is made.
            if (IsCardActive.Value)
            {
                var mustDeactivate = await PageDialogService.DisplayAlertAsync(LocalizationKey.System_Warning.Localize(), LocalizationKey.DeactivateCreditCard.Localize(), LocalizationKey.Confirm.Localize(), LocalizationKey.Cancel.Localize());
                if(!mustDeactivate) return;
            }
            else
            {
                var shouldReActivate = await PageDialogService.DisplayAlertAsync(LocalizationKey.System_Warning.Localize(), LocalizationKey.ReActivateCreditCard.Localize(), LocalizationKey.Confirm.Localize(), LocalizationKey.Cancel.Localize());
                if(!shouldReActivate) return;
            }

            ChangeContentStatus(LoadingStatus.Loading);
            // The new status is the inverse of the current one, read after confirmation, so a
            // confirmed active card is set inactive and the other way round.
            var saveResponse = await _creditCardRepository.SetCardStatus(_context.Id, !IsCardActive.Value);
            // On failure the page goes back to content and stays open; on success it navigates
            // back without resetting the loading state.
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationKey.System_failed.Localize(), saveResponse.UserMessage, LocalizationKey.Confirm.Localize());
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }
            LogAnalyticsEvent("Profile-CreditCard-ActivateToggle");

            await PageDialogService.DisplayAlertAsync(LocalizationKey.Success.Localize(), LocalizationKey.SavedSuccessfully.Localize(), LocalizationKey.Confirm.Localize());

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Changed Credit Card Status");
            // Same refresh key as after saving, so the list reloads and shows the changed status.
            var navigationParams = new NavigationParameters {{"RefreshCreditCardList", true}};
            await NavigationService.GoBackAsync(navigationParams);
        }
        #endregion Actions
    }
}
