/*
 * Drives a four-step page for starting a new expense claim. The steps are claim name, business
 * unit, cost centers and at least one receipt item. On view creation it loads the logged-in user
 * and company profile, chooses a default business unit and cost center, builds the four step
 * objects and derives their statuses from the validation results in the shared NewClaimContext.
 * Picker dialogs and navigation to the expense claim page then fill the context and the
 * ExpenseCart. Each change re-runs the same validate-then-validateClaimSteps sequence. Creating
 * the claim fetches payment and exchange-rate data in parallel, saves the cart through the cart
 * repository and moves on to the claim detail page.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.NewClaim;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim
{
    /// <summary>
    /// View model whose bindable form values live in _context rather than in its own fields, so
    /// validation and saving both read the same objects the UI edits.
    /// </summary>
    public class NewExpenseClaimViewModel : ValdaDorViewModelBase
    {
        #region Fields

        private readonly ICartRepository<AttachmentOcr> _cartRepository;
        private readonly IAuthRepository _authRepository;
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly ISearchCompanyRepository _searchCompanyRepository;
        private readonly IExpenseRepository _expenseRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Holds the name, business unit, cost centers and locality that the properties expose. It
        /// is also passed whole to CreateNewCart when the claim is saved.
        /// </summary>
        private readonly NewClaimContext _context = new NewClaimContext();

        /// <summary>
        /// Null until viewSetup (with a loaded profile) or setClaimValues assigns it. The command
        /// actions check it before use, and whichever of those two assignments runs later decides
        /// which cart the page works on.
        /// </summary>
        private ExpenseCart _cart;
        /// <summary>
        /// Company of the logged-in user, copied from the company profile and sent to the business
        /// unit picker; it stays 0 if the profile has no data.
        /// </summary>
        private int _companyId;

        /// <summary>
        /// The four step objects are created only near the end of viewSetup, so until then
        /// validateClaimSteps returns without changing anything.
        /// </summary>
        private CartStep _stepOne;
        private CartStep _stepTwo;
        private CartStep _stepThree;
        private CartStep _stepFour;
        /// <summary>
        /// Becomes true only when validateClaimSteps finds all four checks passing.
        /// </summary>
        private bool _canCreateClaim;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the injected repositories and services, wires the four commands to their private
        /// actions and clears the title. Data loading waits for OnViewCreated.
        /// </summary>
        public NewExpenseClaimViewModel(
               INavigationService navigationService,
               IPageDialogService pageDialogService,
               ICartRepository<AttachmentOcr> cartRepository,
               IAuthRepository authRepository,
               IMyProfileRepository myProfileRepository,
               ISearchCompanyRepository searchCompanyRepository,
               IExpenseRepository expenseRepository,
               ISearchMasterRepository searchMasterRepository,
               IDialogService dialogService)
               : base(navigationService, pageDialogService)
        {
            _cartRepository = cartRepository;
            _authRepository = authRepository;
            _myProfileRepository = myProfileRepository;
            _searchCompanyRepository = searchCompanyRepository;
            _expenseRepository = expenseRepository;
            _searchMasterRepository = searchMasterRepository;
            _dialogService = dialogService;

            SelectBusinessUnitClickCommand = new DelegateCommand(selectBusinessUnitAction);
            SelectCostCentersClickCommand = new DelegateCommand(editCostCentersAction);
            EditClaimClickCommand = new DelegateCommand(editClaimAction);
            CreateClaimClickCommand = new DelegateCommand(createClaimAction);

            setupDefaultContext();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Runs the asynchronous page setup once the view exists, because the constructor cannot
        /// await.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #endregion

        #region Private Setup Methods

        private void setupDefaultContext()
        {
            SetPageTitle("");
        }

        /// <summary>
        /// Loads everything the form needs, in order: logged-in user, company profile, default
        /// business unit, default cost center, then cart, steps, initial statuses and percentage
        /// split. Each early return either leaves the page or shows the no-content state. In those
        /// cases the steps are never built and the name-validity hook is not attached.
        /// </summary>
        private async Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            SetPageTitle("New Expense Claim");

            // Without a logged-in user nothing else can be loaded, so a failure sends the user to
            // the login page instead of showing the form.
            var loginResponse = await _authRepository.GetLoggedInUser();

            if (loginResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                          LocalizationHelper.Localize(LocalizationKey.UnableToFetchLoginUserMessage),
                                                          LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Login");

                await NavigationHandler.NavigateToLogin(NavigationService);

                return;
            }

            // Only one setup task exists, so WhenAll simply waits for it before the already
            // completed Result is read.
            var companyProfileTask = _myProfileRepository.GetUserCompanyProfile(false);

            var setupTasks = new Task[] { companyProfileTask };

            await Task.WhenAll(setupTasks);

            var companyProfile = companyProfileTask.Result;

            if (companyProfile.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                          LocalizationHelper.Localize(LocalizationKey.UnableToFetchCompanyProfileMessage),
                                                          LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Fetch Company Profile");

                await NavigationService.GoBackAsync();

                return;
            }

            // With a successful response but no data, the business unit, cost center and cart are
            // all skipped and the steps are built against an empty context.
            if (companyProfile.Data != null)
            {
                _companyId = companyProfile.Data.CompanyId;

                BusinessUnit businessUnit = null;

                // A BUnitId of null or 0 skips the search, and the claim starts without a business
                // unit.
                if (companyProfile.Data.BUnitId > 0)
                {
                    var businessUnitResponse = await _searchCompanyRepository.SearchBusinessUnits(0, string.Empty);

                    // A failed response is tolerated when it still carries cached data; the check
                    // below then works from that cached list.
                    if (businessUnitResponse is { HasFailed: true } && !businessUnitResponse.HasCachedData)
                    {
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                                  businessUnitResponse.UserMessage,
                                                                  LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        ChangeContentStatus(LoadingStatus.NoContent);
                        return;
                    }

                    // Picks the profile's own business unit by id from the full result list; if no
                    // entry matches, businessUnit stays null.
                    if (businessUnitResponse.Data != null)
                        businessUnit = businessUnitResponse.Data.FirstOrDefault(x => x.Id == companyProfile.Data.BUnitId);

                    // Only a found unit that is not an expense unit triggers the fallback, which
                    // takes the first unit in the list flagged as expense. A null businessUnit
                    // makes this comparison null rather than false, so no fallback happens when
                    // the profile's unit was not found.
                    if (businessUnit?.CompanyOperationType.IsExpense == false)
                    {
                        if (businessUnitResponse.Data != null)
                            businessUnit = businessUnitResponse.Data.FirstOrDefault(x => x.CompanyOperationType.IsExpense);
                    }
                }

                CostCenter costCenter = null;

                // A CostCenterId of null or 0 skips the cost-center lookup, and costCenter stays
                // null.
                if (companyProfile.Data.CostCenterId > 0)
                {
                    // Searches by the profile's BUnitId (0 when null) and the profile's cost
                    // center name. It does not use the business unit chosen above.
                    var costCenterResponse =
                        await _searchCompanyRepository.SearchCartCostCenters(companyProfile.Data.BUnitId ?? 0,
                                                                             companyProfile.Data.CostCenterName);

                    if (costCenterResponse is { HasFailed: true } && !costCenterResponse.HasCachedData)
                    {
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                                  costCenterResponse.UserMessage,
                                                                  LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        ChangeContentStatus(LoadingStatus.NoContent);
                        return;
                    }

                    // Leaves early and shows the no-content state. The step objects and
                    // the cart are not created on this path.
                    if (costCenterResponse.Data == null)
                    {
                        ChangeContentStatus(LoadingStatus.NoContent);
                        return;
                    }

                    // With matches, the profile's cost center is chosen by id and may still be
                    // null if none has that id. An empty list falls through to a second search
                    // with an empty name, whose first entry becomes the default.
                    if (costCenterResponse.Data?.Count > 0)
                        costCenter = costCenterResponse.Data?.FirstOrDefault(x =>
                                                      x.Id == companyProfile.Data.CostCenterId);
                    else
                    {
                        var defaultCostCenterResponse =
                            await _searchCompanyRepository.SearchCartCostCenters(companyProfile.Data.BUnitId ?? 0, string.Empty);

                        var defaultCostCenter = defaultCostCenterResponse.Data?.FirstOrDefault();

                        costCenter = defaultCostCenter;
                    }
                }

                // The cart is created only on this path. If the profile had no data, _cart keeps
                // any value set earlier by setClaimValues.
                _cart = new ExpenseCart();

                // Seeds the context from the user and the chosen defaults. The step descriptions
                // and validation below read back the values it sets.
                _context.SetNewClaimDetails(loginResponse.CurrentLoggedInUser, businessUnit, costCenter);
            }

            // StepOne starts Open and the others Locked. These statuses are placeholders that
            // validateClaimSteps overwrites a few lines later.
            StepOne = new CartStep
            {
                Title = "Claim Name",
                Description = "",
                Status = CartStepStatusType.Open,
                CompleteIcon = "\uf058",
                StepNumber = 1,
                ErrorIcon = "\uf057",
                LockIcon = "\uf023",
                IsLocked = true
            };

            // The hint text is shown only when the context has no business unit yet, and step
            // three does the same for an empty or null cost-center list.
            StepTwo = new CartStep
            {
                Title = "Business Unit",
                Description = BusinessUnit.Value != null ? "" : "Select a Business Unit for this claim",
                Status = CartStepStatusType.Locked,
                CompleteIcon = "\uf058",
                StepNumber = 2,
                ErrorIcon = "\uf057",
                LockIcon = "\uf30d",
                IsLocked = true
            };

            StepThree = new CartStep
            {
                Title = "Cost Centers",
                Description = CostCenters.Value?.Count >= 1 ? "" : "Select the Cost Centers for this claim",
                Status = CartStepStatusType.Locked,
                CompleteIcon = "\uf058",
                StepNumber = 3,
                ErrorIcon = "\uf057",
                LockIcon = "\uf30d",
                IsLocked = true
            };

            StepFour = new CartStep
            {
                Title = "Claims",
                Description = "Add a receipt or invoice to this claim",
                Status = CartStepStatusType.Locked,
                CompleteIcon = "\uf058",
                StepNumber = 4,
                ErrorIcon = "\uf057",
                LockIcon = "\uf30d",
                IsLocked = true
            };

            // The three context checks and the item check feed validateClaimSteps, which unlocks
            // the steps in order up to the first one that fails.
            var claimName = _context.ValidateNameAction();

            var businessUnitVal = _context.ValidateBusinessUnitAction();

            var costCentersVal = _context.ValidateCostCentersAction();

            // The fourth step counts as done once the cart holds at least one item; a null cart
            // counts as not done.
            var claim = _cart?.Items.FirstOrDefault() != null;

            validateClaimSteps(claimName, businessUnitVal, costCentersVal, claim);

            // Splits 100 percent across the cost centers from last to first. Each one gets the
            // remaining total divided by how many are left, rounded to two places. For three
            // centers: index 2 gets 33.33 (remaining 66.67), index 1 gets round(33.335) = 33.34
            // with the default to-even rounding (remaining 33.33), and index 0 gets 33.33, summing
            // to exactly 100.
            var hundredPercent = new decimal(100);

            if (CostCenters.Value != null)
            {
                var divider = CostCenters.Value.Count;

                // The last pass divides by 1, so the first center absorbs whatever rounding left
                // over. An empty collection skips the loop.
                while (divider > 0)
                {
                    var amount = Math.Round(hundredPercent / divider, 2);
                    var cc = CostCenters.Value[divider - 1];
                    cc.Percentage = amount;
                    hundredPercent -= amount;
                    divider--;
                }
            }

            // Hooked only after the steps exist, so name validity changes can immediately re-run
            // validateClaimSteps.
            setPropertyChangeNotifications();

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Makes every change in the claim name's validity call claimNameValidatedAction, keeping
        /// the step statuses in sync as the user types.
        /// </summary>
        private void setPropertyChangeNotifications()
        {
            _context.Name.OnIsValidChangeEvent = claimNameValidatedAction;
        }

        #endregion

        /// <summary>
        /// Normalises a null or empty title to an empty string; any other value is used as given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }

        #region Properties

        /// <summary>
        /// These properties pass the context's fields by ref to SetProperty. Assigning a new
        /// ValidatableObject therefore replaces the one inside _context that validation and saving
        /// use. Setting .Value on the existing object does not go through these setters.
        /// </summary>
        public ValidatableObject<string> Name
        {
            get => _context.Name;
            set => SetProperty(ref _context.Name, value);
        }

        public ValidatableObject<BusinessUnit> BusinessUnit
        {
            get => _context.BusinessUnit;
            set => SetProperty(ref _context.BusinessUnit, value);
        }

        /// <summary>
        /// Holds the allocations whose Percentage values are filled in by the split loops in
        /// viewSetup and editCostCentersAction.
        /// </summary>
        public ValidatableObject<ObservableCollection<CostCenterAllocation>> CostCenters
        {
            get => _context.CostCenters;
            set => SetProperty(ref _context.CostCenters, value);
        }

        public ValidatableObject<Models.Enums.Locality?> Locality
        {
            get => _context.Locality;
            set => SetProperty(ref _context.Locality, value);
        }

        public CartStep StepOne
        {
            get => _stepOne;
            private set => SetProperty(ref _stepOne, value);
        }

        public CartStep StepTwo
        {
            get => _stepTwo;
            private set => SetProperty(ref _stepTwo, value);
        }

        public CartStep StepThree
        {
            get => _stepThree;
            private set => SetProperty(ref _stepThree, value);
        }

        public CartStep StepFour
        {
            get => _stepFour;
            private set => SetProperty(ref _stepFour, value);
        }

        /// <summary>
        /// Bound to enable creation and set only by validateClaimSteps.
        /// </summary>
        public bool CanCreateClaim
        {
            get => _canCreateClaim;
            set => SetProperty(ref _canCreateClaim, value);
        }

        #endregion

        #region Commands

        public DelegateCommand SelectBusinessUnitClickCommand { get; }
        public DelegateCommand SelectCostCentersClickCommand { get; }
        public DelegateCommand EditClaimClickCommand { get; }
        public DelegateCommand CreateClaimClickCommand { get; }

        #endregion

        #region Private Command Actions

        /// <summary>
        /// Copies the current name, business unit and cost-center split into the cart, then opens
        /// the expense claim page with it so a receipt item can be added or edited. It does nothing
        /// without a cart. It stops after the name is copied when no cost-center list exists.
        /// </summary>
        private async void editClaimAction()
        {
            if (_cart == null) return;

            _cart.Name = Name.Value;

            // The cart's default split is taken from this collection, so a null list stops
            // navigation before the other values are copied.
            if (CostCenters.Value == null) return;

            _cart.DefaultAllocationSplit = CostCenters.Value;
            _cart.BusinessUnit = BusinessUnit.Value;

            var navigationParams = new NavigationParameters
            {
                { "NewClaim",            true },
                { "Cart",                _cart },
                { "DefaultCostCenters",  CostCenters.Value }
            };

            // When the cart already has an item, the first one is passed as SelectedItem so the
            // next page opens that item rather than a new one.
            if (_cart.Items.FirstOrDefault() != null) navigationParams.Add("SelectedItem", _cart.Items.FirstOrDefault());

            LoggingManager.Current.AddActionBreadcrumb("Expense Claim");

            await NavigationHandler.NavigateToPageAsync(NavigationService, "ExpenseClaimPage", navigationParams);
        }

        /// <summary>
        /// Opens the grouped value picker for business units of _companyId and applies the choice.
        /// Closing the dialog without a SelectedPickerResult leaves everything unchanged.
        /// </summary>
        private async void selectBusinessUnitAction()
        {
            // Returns early if a dialog is already showing, so repeated taps cannot stack pickers.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new BusinessUnitOptions
                    {
                        ItemType = ValuePickerItemType.BusinessUnits,
                        CompanyId = _companyId
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // A result whose value is not a BusinessUnit still sets an empty BusinessUnit
                // instead of null.
                BusinessUnit.Value = pickerResult.Value as BusinessUnit ?? new BusinessUnit();
                // Cost centers are looked up per business unit in editCostCentersAction, so the
                // old selection is emptied when the unit changes. That emptied list makes the
                // cost-center check fail and reopens step three.
                CostCenters.Value?.Clear();

                var claimName = _context.ValidateNameAction();

                var businessUnit = _context.ValidateBusinessUnitAction();

                var costCentersVal = _context.ValidateCostCentersAction();

                var claim = _cart?.Items.FirstOrDefault() != null;

                // Clears the business-unit hint before the steps are recomputed.
                StepTwo.Description = string.Empty;

                validateClaimSteps(claimName, businessUnit, costCentersVal, claim);
            }
        }

        /// <summary>
        /// Opens a multi-select cost-center picker for the selected business unit and applies a
        /// fresh equal split. It does nothing until a business unit is chosen, and it ignores an
        /// empty selection or a dismissed dialog.
        /// </summary>
        private async void editCostCentersAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            if (BusinessUnit.Value == null) return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new CartCostCenterOptions
                    {
                        ItemType = ValuePickerItemType.CartCostCenters,
                        IsMultiSelect = true,
                        BusinessUnitId = BusinessUnit.Value.Id
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedMultiPickerResult") &&
                result.Parameters["SelectedMultiPickerResult"] is MultiPickerResult multiResult)
            {
                // An empty multi-selection keeps the previous cost centers and their percentages.
                if (multiResult.Values.Count > 0)
                {
                    var costCenters = multiResult.Values.Cast<CostCenterAllocation>().ToList();

                    var total = new decimal(100);

                    // Same last-to-first split as in viewSetup. Two centers get 50.00 each, and
                    // three get 33.33, 33.34 and 33.33 by index.
                    var divider = costCenters.Count;

                    while (divider > 0)
                    {
                        var amount = Math.Round(total / divider, 2);
                        var cc = costCenters[divider - 1];
                        cc.Percentage = amount;
                        total -= amount;
                        divider--;
                    }

                    // A new collection replaces the old one, so earlier references to the previous
                    // list no longer follow this property.
                    CostCenters.Value = new ObservableCollection<CostCenterAllocation>(costCenters);

                    if (_cart != null)
                    {
                        // Each cart item gets its own collection, but the collections hold the
                        // same allocation objects as CostCenters.Value.
                        foreach (var item in _cart.Items)
                        {
                            item.CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(costCenters);
                        }

                        // Revalidation and clearing the step-three hint happen only when a cart
                        // exists. Without one, only the property and content status change.
                        var claimName = _context.ValidateNameAction();

                        var businessUnit = _context.ValidateBusinessUnitAction();

                        var costCentersVal = _context.ValidateCostCentersAction();

                        var claim = _cart.Items.FirstOrDefault() != null;

                        StepThree.Description = string.Empty;

                        validateClaimSteps(claimName, businessUnit, costCentersVal, claim);
                    }

                    // Shows the content again after a non-empty selection, whether or not a cart
                    // exists.
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }
            }
        }

        /// <summary>
        /// Saves the claim. It validates the whole context, loads form-of-payment data and exchange
        /// rates for the first item's currency in parallel, builds an ExpenseClaimContext around
        /// the cart, then creates the cart with a copy of the item's attachments. On success it
        /// opens the claim overview.
        /// </summary>
        private async void createClaimAction()
        {
            // Failed validation returns before the loading state is set, so the form stays usable.
            var isValid = _context.Validate();

            if (!isValid) return;

            ChangeContentStatus(LoadingStatus.Loading);

            if (_cart != null)
            {
                var item = _cart.Items.FirstOrDefault();

                // There is nothing to save without a receipt item. This return leaves the page
                // in the Loading state.
                if (item == null) return;

                // Both lookups start before either is awaited so they run concurrently. The later
                // awaits return results that are already complete.
                var formOfPaymentTask = _expenseRepository.GetFormOfPayment(true);

                var exchangeRateTask = _searchMasterRepository.GetExchangeRates(item.CurrencyCode, false);

                var setupTasks = new Task[] { formOfPaymentTask, exchangeRateTask };

                await Task.WhenAll(setupTasks);

                var formOfPaymentResponse = await formOfPaymentTask;

                // As elsewhere, a failure that still has cached data is allowed to continue. Only
                // a failure without cache aborts and restores the content view.
                if (formOfPaymentResponse is { HasFailed: true } && !formOfPaymentResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                              formOfPaymentResponse.UserMessage,
                                                              LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                var exchangeRateResponse = await exchangeRateTask;

                if (exchangeRateResponse is { HasFailed: true } && !exchangeRateResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                              exchangeRateResponse.UserMessage,
                                                              LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                var claimContext = new ExpenseClaimContext();

                // Claim details are filled only when both lookups returned data. Otherwise the
                // claim context goes forward with just the cart.
                if (exchangeRateResponse.Data != null && formOfPaymentResponse.Data != null)
                    claimContext.SetExpenseClaimDetails(_cart.Items.FirstOrDefault(), true, exchangeRateResponse.Data, formOfPaymentResponse.Data);

                // Stores the current split on the cart as its default allocation so the saved cart
                // carries the form's selection.
                if (CostCenters.Value != null) _cart.DefaultAllocationSplit = CostCenters.Value;

                claimContext.Cart = _cart;

                // Passes the first item's attachments as a new collection rather than the item's
                // own collection.
                var response = await _cartRepository.CreateNewCart(_context, claimContext, new ObservableCollection<AttachmentOcr>(item.Attachments));

                if (response.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                                                              response.UserMessage,
                                                              LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    ChangeContentStatus(LoadingStatus.ShowContent);

                    return;
                }

                LogAnalyticsEvent("Expense-Cart-CreateNewCart");

                ChangeContentStatus(LoadingStatus.ShowContent);

                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.SaveMessage),
                    LocalizationHelper.Localize(LocalizationKey.ValidationClaimSaveMessage),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);

                LoggingManager.Current.AddActionBreadcrumb("Claim Detail Overview");

                // response.Data from CreateNewCart is sent as the CartId, with RequiresRefresh set
                // so the overview reloads.
                await NavigationHandler.NavigateToPageAsync(NavigationService, "ClaimDetailOverviewPage", 2,
                    new NavigationParameters()
                    {
                        { "CartId", response.Data },
                        { "CartReference", "" },
                        { "RequiresRefresh", true }
                    });
            }
        }

        /// <summary>
        /// Takes a cart passed under the "Cart" key, the same key editClaimAction sends forward, or
        /// starts an empty cart when none is given. Then it re-derives the step statuses.
        /// </summary>
        private void setClaimValues()
        {
            // TryGetValue leaves cart null when the key is missing or holds another type, and the
            // null-coalescing line then supplies a new cart.
            NavigationParameters.TryGetValue("Cart", out ExpenseCart cart);

            _cart = cart ?? new ExpenseCart();

            var item = _cart.Items.FirstOrDefault();

            // The first item's allocations replace the form's cost centers, so a split edited on
            // the item shows here again.
            if (item != null) CostCenters.Value = item.CostCenterAllocations;

            var claimName = _context.ValidateNameAction();

            var businessUnit = _context.ValidateBusinessUnitAction();

            var costCentersVal = _context.ValidateCostCentersAction();

            var claim = _cart?.Items.FirstOrDefault() != null;

            validateClaimSteps(claimName, businessUnit, costCentersVal, claim);
        }

        #endregion

        #region Private Validation Methods

        /// <summary>
        /// Walks the four checks in order and stops at the first failure. That step becomes Error
        /// (name) or Open (the rest), the ones after it stay Locked and earlier ones become
        /// Complete. For example, name valid with no business unit makes step one Complete, step
        /// two Open and steps three and four Locked. Only all four true sets CanCreateClaim.
        /// </summary>
        private void validateClaimSteps(bool claimName, bool businessUnit, bool costCenters, bool claim)
        {
            // Any missing step object means setup has not finished, so statuses and CanCreateClaim
            // are left untouched.
            if (StepOne == null || StepTwo == null || StepThree == null || StepFour == null)
                return;

            // An invalid name marks step one as Error rather than Open, which is the only case
            // here that uses the Error status.
            if (!claimName)
            {
                StepOne.Status = CartStepStatusType.Error;
                StepTwo.Status = CartStepStatusType.Locked;
                StepThree.Status = CartStepStatusType.Locked;
                StepFour.Status = CartStepStatusType.Locked;
                CanCreateClaim = false;
            }
            else if (!businessUnit)
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Open;
                StepThree.Status = CartStepStatusType.Locked;
                StepFour.Status = CartStepStatusType.Locked;
                CanCreateClaim = false;
            }
            else if (!costCenters)
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Complete;
                StepThree.Status = CartStepStatusType.Open;
                StepFour.Status = CartStepStatusType.Locked;
                CanCreateClaim = false;
            }
            else if (!claim)
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Complete;
                StepThree.Status = CartStepStatusType.Complete;
                StepFour.Status = CartStepStatusType.Open;
                CanCreateClaim = false;
            }
            else
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Complete;
                StepThree.Status = CartStepStatusType.Complete;
                StepFour.Status = CartStepStatusType.Complete;
                CanCreateClaim = true;
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Runs the base handling first so NavigationParameters holds this navigation's values
        /// before setClaimValues reads the "Cart" entry.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            setClaimValues();
        }

        /// <summary>
        /// Called whenever the name's validity changes. It recomputes the other three checks and
        /// passes isValid straight through as the name flag, so the steps follow the name without
        /// re-running name validation.
        /// </summary>
        private void claimNameValidatedAction(bool isValid)
        {
            if (!isValid)
            {
                var businessUnit = _context.ValidateBusinessUnitAction();

                var costCenters = _context.ValidateCostCentersAction();

                var claim = _cart?.Items.FirstOrDefault() != null;

                validateClaimSteps(false, businessUnit, costCenters, claim);
            }
            else
            {
                var businessUnit = _context.ValidateBusinessUnitAction();

                var costCenters = _context.ValidateCostCentersAction();

                var claim = _cart?.Items.FirstOrDefault() != null;

                validateClaimSteps(true, businessUnit, costCenters, claim);
            }
        }

        #endregion
    }
}
