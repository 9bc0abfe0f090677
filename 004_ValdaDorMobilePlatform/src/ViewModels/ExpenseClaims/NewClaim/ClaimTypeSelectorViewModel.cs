/*
 * Builds the "Create a New Claim" screen, which offers five claim types as TypeStep cards and
 * routes a tapped card onward. When the view is created, viewSetup loads expense permissions from
 * the repository and builds the cards. It then sets each card's status from the permission flags,
 * after checkVisibleOptions may have switched some flags on from remote feature toggles. Content
 * status moves from Loading to ShowContent, or to NoContent when permissions cannot be loaded at
 * all. A tapped card passes its TypeValue string to SelectTypeStepClickCommand, and
 * selectTypeStepAction switches on those same literals, so the two sets must stay in step.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim
{
    /// <summary>
    /// Uses the base class for PageDialogService, NavigationService, ChangeContentStatus and
    /// PageTitle.
    /// </summary>
    public class ClaimTypeSelectorViewModel : ValdaDorViewModelBase
    {
        private readonly IExpenseRepository _expenseRepository;
        /// <summary>
        /// Backing fields for the five bindable cards and the permissions, each written only
        /// through its private property setter.
        /// </summary>
        private TypeStep _expenseClaimsStep;
        private TypeStep _allowanceClaimStep;
        private TypeStep _advanceClaimStep;
        private TypeStep _forexClaimStep;
        private TypeStep _creditCardReconClaimStep;
        private ExpensePermissions _permissions;

        public ClaimTypeSelectorViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IExpenseRepository expenseRepository) : base(navigationService, pageDialogService)
        {
            _expenseRepository = expenseRepository;

            // The command parameter is a card's TypeValue string, matched against the case labels
            // in selectTypeStepAction.
            SelectTypeStepClickCommand = new DelegateCommand<string>(selectTypeStepAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private async Task viewSetup()
        {
            // Loading is shown until one of the two exits below sets NoContent or ShowContent.
            ChangeContentStatus(LoadingStatus.Loading);

            SetPageTitle("Create a New Claim");

            Result<ExpensePermissions> permissionsResponse = await _expenseRepository.GetExpensePermissions(true);

            // Only a failure with no cached data stops the screen; a failed call that has cached
            // data carries on and builds the cards from permissionsResponse.Data.
            if (permissionsResponse.HasFailed && !permissionsResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    permissionsResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Every card starts Open and the permission checks below overwrite these statuses; the
            // TypeValue strings are the keys selectTypeStepAction switches on.
            ExpenseClaimsStep = new TypeStep()
            {
                Title = "General Expense Claim",
                Description = "Reimbursable expenses incurred by employee using cash or own card relating to meals, fuel, data and cell phones etc.",
                Status = TypeStepStatusType.Open,
                StepIcon = "\ue528",
                TypeValue = "Expense"
            };

            AllowanceClaimStep = new TypeStep()
            {
                Title = "Allowance",
                Description = "Funds allocated to an employee and often based on the SARS prescripts. An employee is not required to provide proof of expenses incurred.",
                Status = TypeStepStatusType.Open,
                StepIcon = "\uf4c0",
                TypeValue = "Allowance"
            };

            AdvanceClaimStep = new TypeStep()
            {
                Title = "Daily Advance",
                Description = "Fixed per day/per night amount advanced to an employee in local or foreign currency and will require a reconciliation between funds received and expenses incurred",
                Status = TypeStepStatusType.Open,
                StepIcon = "\uf873",
                TypeValue = "Advance"
            };

            ForexClaimStep = new TypeStep()
            {
                Title = "Forex Advance",
                Description = "Variable amount advanced to an employee in local or foreign currency and will require a reconciliation between funds received and expenses incurred.",
                Status = TypeStepStatusType.Open,
                StepIcon = "\ue5d8",
                TypeValue = "Forex"
            };

            CreditCardReconClaimStep = new TypeStep()
            {
                Title = "Credit Card Reconciliation",
                Description = "Corporate and/or Garage Cards are used to settle expenses. An employee is required to reconcile statement entries.",
                Status = TypeStepStatusType.Open,
                StepIcon = "\uf09d",
                TypeValue = "CcRecon"
            };

            // May be null, and the null-conditional checks below treat null as neither true nor
            // false.
            Permissions = permissionsResponse.Data;

            // Only an explicit false disables the four cards. With null Permissions, null == false
            // is false, so the else branch runs: checkVisibleOptions returns at once, General
            // Expense is Open, the other three are Locked, and the credit-card card stays Open.
            if (Permissions?.IsExpenseClaimsEnabled == false)
            {
                ExpenseClaimsStep.Status = TypeStepStatusType.Unavailable;
                AdvanceClaimStep.Status = TypeStepStatusType.Unavailable;
                AllowanceClaimStep.Status = TypeStepStatusType.Unavailable;
                ForexClaimStep.Status = TypeStepStatusType.Unavailable;
            }
            else
            {
                // Toggles can set flags to true on the shared Permissions object; of those flags
                // only IsCreditCardReconEnabled is read again, at the check below.
                checkVisibleOptions();

                // In this branch the four statuses are fixed whatever the flags say: General
                // Expense Open; Daily Advance, Allowance and Forex Locked.
                ExpenseClaimsStep.Status = TypeStepStatusType.Open;
                AdvanceClaimStep.Status = TypeStepStatusType.Locked;
                AllowanceClaimStep.Status = TypeStepStatusType.Locked;
                ForexClaimStep.Status = TypeStepStatusType.Locked;
            }

            // Checked apart from the branch above, so this card follows its own flag. If the else
            // branch ran and the credit-card toggle is Available, checkVisibleOptions has already
            // made the flag true and the card stays Open.
            if (Permissions?.IsCreditCardReconEnabled == false)
                CreditCardReconClaimStep.Status = TypeStepStatusType.Unavailable;

            // Reached on every path past the early return, including when Permissions is null.
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                // Null and empty titles both become string.Empty, so PageTitle is never set to
                // null here.
                PageTitle = string.Empty;
            }
            else
                PageTitle = pageTitle;
        }

        /// <summary>
        /// Can only turn permission flags on, never off: a toggle whose Data is null, or whose
        /// VariationType is not Available, leaves the flag as loaded. It changes the object held in
        /// Permissions in place, not through the property setter.
        /// </summary>
        private void checkVisibleOptions()
        {
            if (Permissions == null)
                return;

            // Each of the five toggles is looked up by its literal key on
            // RemoteConfigManager.Current, one per flag.
            var generalClaimToggle = RemoteConfigManager.Current.GetFeatureToggleConfig("new-general-expense-claim-toggle").Data;

            if (generalClaimToggle != null && generalClaimToggle.VariationType == VariationType.Available)
            {
                Permissions.IsGeneralExpenseClaimEnabled = true;
            }

            var allowanceClaimToggle = RemoteConfigManager.Current.GetFeatureToggleConfig("new-allowance-claim-toggle").Data;

            if (allowanceClaimToggle != null && allowanceClaimToggle.VariationType == VariationType.Available)
            {
                Permissions.IsAllowanceClaimEnabled = true;
            }

            var advanceClaimToggle = RemoteConfigManager.Current.GetFeatureToggleConfig("new-daily-advance-claim").Data;

            if (advanceClaimToggle != null && advanceClaimToggle.VariationType == VariationType.Available)
            {
                Permissions.IsAdvanceClaimEnabled = true;
            }

            var forexClaimToggle = RemoteConfigManager.Current.GetFeatureToggleConfig("new-forex-advance-claim").Data;

            if (forexClaimToggle != null && forexClaimToggle.VariationType == VariationType.Available)
            {
                Permissions.IsForexClaimEnabled = true;
            }

            var creditCardReconToggle = RemoteConfigManager.Current.GetFeatureToggleConfig("new-credit-card-reconciliation-claim-toggle").Data;

            if (creditCardReconToggle != null && creditCardReconToggle.VariationType == VariationType.Available)
            {
                Permissions.IsCreditCardReconEnabled = true;
            }
        }

        /// <summary>
        /// Bindable card; viewSetup replaces it once per setup, and later status changes are made
        /// on that same instance.
        /// </summary>
        public TypeStep ExpenseClaimsStep
        {
            get => _expenseClaimsStep;
            private set => SetProperty(ref _expenseClaimsStep, value);
        }

        public TypeStep AllowanceClaimStep
        {
            get => _allowanceClaimStep;
            private set => SetProperty(ref _allowanceClaimStep, value);
        }

        public TypeStep AdvanceClaimStep
        {
            get => _advanceClaimStep;
            private set => SetProperty(ref _advanceClaimStep, value);
        }

        public TypeStep ForexClaimStep
        {
            get => _forexClaimStep;
            private set => SetProperty(ref _forexClaimStep, value);
        }

        public TypeStep CreditCardReconClaimStep
        {
            get => _creditCardReconClaimStep;
            private set => SetProperty(ref _creditCardReconClaimStep, value);
        }

        /// <summary>
        /// Holds the repository's permissions, possibly altered by checkVisibleOptions, or null
        /// when no data came back.
        /// </summary>
        public ExpensePermissions Permissions
        {
            get => _permissions;
            private set => SetProperty(ref _permissions, value);
        }

        /// <summary>
        /// Created once in the constructor; its getter has no setter, so the same command instance
        /// is bound for the page's lifetime.
        /// </summary>
        public DelegateCommand<string> SelectTypeStepClickCommand { get; }

        #region  action methods

        /// <summary>
        /// Only "Expense" acts: it records a breadcrumb, then navigates to NewExpenseClaimPage. The
        /// other four card values, and any string that matches no case, end without any action.
        /// </summary>
        private async void selectTypeStepAction(string stepType)
        {
            switch (stepType)
            {
                case "Expense":
                    LoggingManager.Current.AddActionBreadcrumb("New Expense Claim");
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "NewExpenseClaimPage");
                    break;
                case "Advance":
                    break;
                case "Allowance":
                    break;
                case "Forex":
                    break;
                case "CcRecon":
                    break;
            }
        }

        #endregion
    }
}
