/*
 * Drives the page for creating, editing or viewing one expense item in an expense cart, and keeps
 * all form state in an ExpenseClaimContext whose validatable fields the public properties expose.
 * When the view is created it reads the navigation parameters and loads permissions, forms of
 * payment and exchange rates. It then sets the editability flags and wires change handlers that
 * keep quantity, rate, currency and the local amount in step. Attachments and OCR results arrive
 * through base-class hooks and copy the extracted supplier, invoice, reason and amount into the
 * form. Picker commands open dialogs and write the chosen value back. Save validates the form,
 * balances the cost-center allocations, stores the item through the cart repository and returns to
 * the previous page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Syncfusion.SfCalendar.XForms;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Abstractions.Validation;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Currency;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip;
using ValdaDor.Mobile.Platform.Models.DataModels.Navigation;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims
{
    /// <summary>
    /// The generic argument makes the base class manage AttachmentOcr items, which carry the OCR
    /// fields read in OnAttachmentUpdated and the duplicate flag read in OnAttachmentRemoved.
    /// </summary>
    public class ExpenseClaimViewModel : ValdaDorFileManagerViewModelBase<AttachmentOcr>
    {
        /// <summary>
        /// Supplies expense permissions, forms of payment, item deletion and cost-center updates.
        /// </summary>
        private readonly IExpenseRepository _expenseRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Supplies exchange-rate lists for a currency and single rates to ZAR.
        /// </summary>
        private readonly ISearchMasterRepository _searchMasterRepository;
        /// <summary>
        /// Adds or updates the item together with its attachment list when the claim is saved.
        /// </summary>
        private readonly ICartRepository<AttachmentOcr> _cartRepository;
        /// <summary>
        /// Single owner of the form state. Every validatable property below reads and writes a
        /// field of this object by ref, so validation, mapping and saving all see the same values.
        /// </summary>
        private readonly ExpenseClaimContext _context;
        /// <summary>
        /// Comes only from the CartId navigation parameter and is used only when cost centers are
        /// saved; without that parameter it stays 0.
        /// </summary>
        private int _cartId;
        /// <summary>
        /// True when an AddItem parameter is present, and forced true when no item is passed. It
        /// makes save call AddCartItem instead of UpdateCartItem.
        /// </summary>
        private bool _isAddClaim;
        private bool _isNewClaim;
        /// <summary>
        /// Last positive amount read by OCR. Later category or rate changes can turn it into a
        /// local amount. It stays 0 until OCR supplies one, and 0 switches those recalculations
        /// off.
        /// </summary>
        private decimal _ocrAmount;

        public ExpenseClaimViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IFileManager fileManager,
            IExpenseRepository expenseRepository,
            IDialogService dialogService,
            ISearchMasterRepository searchMasterRepository,
            IAttachmentRepository attachmentRepository,
            ICartRepository<AttachmentOcr> cartRepository) : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            _expenseRepository = expenseRepository;
            _dialogService = dialogService;
            _searchMasterRepository = searchMasterRepository;
            _cartRepository = cartRepository;
            _context = new ExpenseClaimContext();

            // Runs before the view exists and sets a default title and the attachment type the
            // base class uses.
            setupDefaultContext();

            ShouldGeneratePdfThumbnail = true;
            AllowReceiptSelection = true;
            UploadForOcr = true;

            // Each command wraps one private action below. The additional-field date command is
            // also handed to date-type fields when a category is chosen, so those fields open the
            // same calendar dialog.
            SelectAdditionalFieldDateClickCommand = new DelegateCommand<AdditionalField>(selectAdditionalFieldDateAction);
            SelectSlipDateClickCommand = new DelegateCommand(selectSlipDateAction);
            SelectExpenseCategoryClickCommand = new DelegateCommand(selectExpenseCategoryAction);
            SelectFormOfPaymentClickCommand = new DelegateCommand(selectFormOfPaymentAction);
            SelectExchangeRateClickCommand = new DelegateCommand(selectExchangeRateAction);
            SelectLinkedTripClickCommand = new DelegateCommand(selectLinkedTripAction);
            SaveItemClickCommand = new DelegateCommand(saveClaimAction);
            DeleteItemClickCommand = new DelegateCommand(deleteItemAction);
            SelectCostCentersClickCommand = new DelegateCommand(editCostCentersAction);
            DeleteCostCentersClickCommand = new DelegateCommand<CostCenterAllocation>(deleteCostCentersAction);
            // The lambda awaits the Task-returning save so its own try/catch sees any error. A
            // null argument makes the action return at once, true suppresses its alerts and false
            // shows them.
            SaveCostCentersClickCommand = new DelegateCommand<bool?>(async (isItemSave) => await saveCostCentersAction(isItemSave));
            ClearLinkToTripValueClickCommand = new DelegateCommand(clearLinkToTripValueAction);
            OnCostCenterPercentageModifiedCommand = new DelegateCommand<CostCenterAllocation>(onCostCenterPercentageModifiedAction);
            OnCostCenterAmountModifiedCommand = new DelegateCommand<CostCenterAllocation>(onCostCenterAmountModifiedAction);
            SelectQuantityCurrencyClickCommand = new DelegateCommand(selectQuantityCurrencyAction);
        }

        /// <summary>
        /// All loading happens here rather than in the constructor, because it reads the navigation
        /// parameters and awaits repository calls.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle();
            AttachmentType = AttachmentType.ExpenseAttachments;
        }

        private async Task viewSetup()
        {
            // Shows the loading state until the final ShowContent; each early return switches to
            // NoContent instead.
            ChangeContentStatus(LoadingStatus.Loading);
            SetPageTitle();
            // Wires the change handlers early. They are wired again at the end, and because each
            // handler is assigned rather than added, the second call replaces the first instead of
            // stacking.
            setPropertyChangeNotifications();

            //Setup Cart
            NavigationParameters.TryGetValue("SelectedItem", out ExpenseCartItem selectedItem);
            // With no selected item, or an edited item with no foreign currency code, the screen
            // starts in ZAR.
            string currencyCode = selectedItem != null ? selectedItem.ForeignCurrencyCode ?? "ZAR" : "ZAR";

            if (NavigationParameters.TryGetValue("CartId", out int cartId))
            {
                _cartId = cartId;
            }

            if (NavigationParameters.TryGetValue("Cart", out ExpenseCart expenseCart))
            {
                _context.Cart = expenseCart;
            }

            // Only the presence of these keys matters, not their values.
            _isAddClaim = NavigationParameters.ContainsKey("AddItem");
            _isNewClaim = NavigationParameters.ContainsKey("NewClaim");
            if (NavigationParameters.TryGetValue("Permissions", out ClaimPermissions permissions))
            {
                Permissions = permissions;
            }

            // Permissions are awaited on their own, first. Their LateClaimAmountOfDaysAllowed
            // later bounds the slip date picker, and a failure stops setup with NoContent.
            Result<ExpensePermissions> expensePermissionsTask = await _expenseRepository.GetExpensePermissions(true);
            if (expensePermissionsTask.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertNoCostCenter), expensePermissionsTask.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            ExpensePermissions = expensePermissionsTask.Data;

            // Started without awaiting so it runs alongside the exchange-rate request below;
            // Task.WhenAll then waits for both together.
            Task<Result<List<FormOfPayment>>> formOfPaymentTask = _expenseRepository.GetFormOfPayment(true);

            if (currencyCode != null)
            {
                Task<Result<List<MasterExchangeRate>>> exchangeRateTask = _searchMasterRepository.GetExchangeRates(currencyCode, false);
                Task[] setupTasks = { formOfPaymentTask, exchangeRateTask };
                await Task.WhenAll(setupTasks);

                Result<List<FormOfPayment>> formOfPaymentTaskResult = await formOfPaymentTask;
                // A failed call is tolerated when it still returns cached data; only a failure
                // with no cache stops the screen.
                if (formOfPaymentTaskResult != null && formOfPaymentTaskResult.HasFailed && !formOfPaymentTaskResult.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertNoCostCenter), formOfPaymentTaskResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    return;
                }

                Result<List<MasterExchangeRate>> exchangeRateResult = await exchangeRateTask;
                if (exchangeRateResult != null && exchangeRateResult.HasFailed && !exchangeRateResult.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertNoCostCenter), exchangeRateResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    return;
                }

                if (selectedItem != null)
                {
                    // An existing item is editable only while its status is ItemOpen and it is not
                    // a card reconciliation, and a null status makes it read-only. Attachments and
                    // delete follow the same flag, and the category of an existing item can never
                    // be changed here.
                    IsClaimEditable = selectedItem.Status?.Type == CartItemStatusType.ItemOpen && selectedItem.IsCardRecon == false;
                    IsAttachmentsEditable = IsClaimEditable;
                    IsCategoryEditable = false;
                    IsDeleteVisible = IsClaimEditable;
                    SetPageTitle(IsClaimEditable ? "Edit Expense Item" : "View Expense Item");
                    SaveButtonText = "Update";
                    MultipleAttachmentsAllowed = true;
                    await SetAttachmentsList(selectedItem.Attachments, true);
                    CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(selectedItem.CostCenterAllocations);

                    _context.SetExpenseClaimDetails(selectedItem, IsClaimEditable, exchangeRateResult.Data, formOfPaymentTaskResult.Data);

                    // Save is offered when allocations exist and add when none do. The next block
                    // then overrides both: it turns them off for read-only items and turns save
                    // back on for editable ones.
                    if (CostCenterAllocations.Count > 0)
                    {
                        IsCostCenterSaveEnabled = true;
                        IsCostCenterAddEnabled = false;
                    }
                    else
                    {
                        IsCostCenterSaveEnabled = false;
                        IsCostCenterAddEnabled = true;
                    }

                    if (IsClaimEditable)
                    {
                        IsCostCenterSaveEnabled = true;
                        AllowAttachmentRemoval = true;
                        HasAttachments = true;
                    }
                    else
                    {
                        IsCostCenterSaveEnabled = false;
                        IsCostCenterAddEnabled = false;
                        AllowAttachmentRemoval = false;
                        IsAttachmentsEditable = false;

                        // In read-only mode the attachment area shows only when every entry is a
                        // real file. All over an empty list is true, so an item with no
                        // attachments also shows it.
                        HasAttachments = AttachmentsList.All(x => x.FileType != Platform.Models.Enums.AttachmentFileType.NotAttachment);
                    }

                    // Card-reconciled items get a message and every edit control switched off,
                    // overriding the flags set above. The attachment area then shows whenever any
                    // attachment exists.
                    if (selectedItem.IsCardRecon)
                    {
                        ShowCardReconMessage = true;
                        IsCostCenterSaveEnabled = false;
                        IsCostCenterAddEnabled = false;
                        AllowAttachmentRemoval = false;
                        IsDeleteVisible = false;
                        IsCategoryEditable = false;
                        IsAttachmentsEditable = false;
                        HasAttachments = AttachmentsList.Count != 0;
                    }
                }
                else
                {
                    // No selected item means a new item. It is always added, never updated, and
                    // starts fully editable.
                    SetPageTitle("New Expense Item");
                    SaveButtonText = "Save";
                    _isAddClaim = true;
                    IsCategoryEditable = true;

                    // Defaults are applied only when both lookups returned data; otherwise the
                    // context is left as constructed.
                    if (exchangeRateResult.Data != null && formOfPaymentTaskResult.Data != null)
                        _context.SetDefaultExpenseClaimDetails(exchangeRateResult.Data, formOfPaymentTaskResult.Data);

                    // Default allocations come from the caller when supplied; otherwise the
                    // context's existing collection is kept.
                    if (NavigationParameters.TryGetValue("DefaultCostCenters", out IEnumerable<CostCenterAllocation> defaultCostCenters))
                        CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(defaultCostCenters);
                    IsDeleteVisible = false;
                    IsClaimEditable = true;
                    IsAttachmentsEditable = true;
                    IsCategoryEditable = true;
                    MultipleAttachmentsAllowed = true;
                    AllowAttachmentRemoval = true;
                    IsCostCenterSaveEnabled = false;
                    IsCostCenterAddEnabled = true;
                    HasAttachments = true;
                }
            }

            // Applied after either branch, so a NewClaim parameter overrides the title, button
            // text and flags set above. Save then hands the cart back to the previous page instead
            // of calling the repository.
            if (_isNewClaim)
            {
                SetPageTitle("Create Expense Item");
                SaveButtonText = "Continue";
                IsClaimEditable = true;
                IsDeleteVisible = false;
                IsCategoryEditable = true;
                IsAttachmentsEditable = true;
                MultipleAttachmentsAllowed = true;
                AllowAttachmentRemoval = true;
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = true;
            }

            setPropertyChangeNotifications();
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// A null or empty title falls back to the default view title; the edit, view and new paths
        /// pass their own text.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "View Expense Claim";
            }
            else
                PageTitle = pageTitle;
        }

        private void setPropertyChangeNotifications()
        {
            // Runs whenever a category is picked. It copies the category's quantity settings,
            // recalculates the local amount in one of three cases, checks the maximum again and
            // rebuilds the additional fields. A null category leaves everything unchanged.
            _context.ExpenseCategory.OnValueChangeEvent = d =>
            {
                if (ExpenseCategory.Value != null)
                {
                    Quantity.Placeholder = string.IsNullOrEmpty(ExpenseCategory.Value.Quantity.Description) ? "Quantity" : ExpenseCategory.Value.Quantity.Description;
                    Rate.Value = ExpenseCategory.Value.Quantity.Rate;
                    // A category without its own quantity currency code falls back to ZAR.
                    QuantityCurrency.Value = string.IsNullOrEmpty(ExpenseCategory.Value.Quantity.CurrencyCode) ? "ZAR" : ExpenseCategory.Value.Quantity.CurrencyCode;
                    
                    // Any rate of zero or more counts as a quantity rate; only a negative rate
                    // turns the quantity logic off. A non-empty quantity description marks a
                    // per-unit category.
                    HasQuantityRate = ExpenseCategory.Value.Quantity.Rate >= 0;
                    HasQuantityValue = !string.IsNullOrEmpty(ExpenseCategory.Value.Quantity.Description);

                    // Per-unit category: quantity resets to 1, so the local amount starts at the
                    // rate. For example, a rate of 4.50 gives 4.50.
                    if (HasQuantityRate && HasQuantityValue)
                    {
                        Quantity.Value = 1;
                        LocalAmount.Value = Quantity.Value * Rate.Value;
                    }

                    // Rate but no quantity description: a stored OCR amount is divided by the
                    // rate, so OCR 100 with rate 4 gives 25. The non-zero rate check keeps the
                    // division from throwing.
                    if (HasQuantityRate && !HasQuantityValue && _ocrAmount != 0 && Rate.Value != 0)
                    {
                        LocalAmount.Value = _ocrAmount / Rate.Value;
                    }

                    // No rate and no description: the OCR amount is taken as the local amount
                    // unchanged.
                    if (!HasQuantityRate && !HasQuantityValue && _ocrAmount != 0)
                    {
                        LocalAmount.Value = _ocrAmount;
                    }

                    // A MaxValue of zero or less means there is no limit for the category. The
                    // amount already entered is checked again against this limit.
                    HasMaxValue = ExpenseCategory.Value.MaxValue > 0;
                    validateMaxValues(d);

                    SpecialInstruction.Value = ExpenseCategory.Value.Instruction;
                    // The attachment requirement follows the category and defaults to false when
                    // none is set.
                    AttachmentRequired = _context.ExpenseCategory.Value?.AttachmentRequired ?? false;

                    if (_context.ExpenseCategory.Value?.AdditionalFields.Count > 0)
                    {
                        List<AdditionalFieldValidatableObject> additionalFields = new List<AdditionalFieldValidatableObject>();

                        foreach (AdditionalField field in _context.ExpenseCategory.Value.AdditionalFields)
                        {
                            // Date fields get the shared date command, so tapping them opens the
                            // calendar dialog with the field as its parameter.
                            if (field.Type == InputFieldType.Date)
                                field.ClickCommand = SelectAdditionalFieldDateClickCommand;
                             
                            // Each field is wrapped with the current editability, so a read-only
                            // item yields read-only additional fields.
                            additionalFields.Add(_context.SetAdditionalField(field,IsClaimEditable));
                        }

                        AdditionalFields = new ObservableCollection<AdditionalFieldValidatableObject>(additionalFields);
                    }
                    else
                    {
                        // A category with no extra fields clears any left over from the previous
                        // category.
                        AdditionalFields = new ObservableCollection<AdditionalFieldValidatableObject>();
                    }
                }
            };

            // Recalculates the local amount after the currency or its rate changes. With the ZAR
            // code the item is not foreign, and the amount is recomputed only while it is 1 or
            // less. For any other code local = foreign × rate × quantity, e.g. 10 × 18.5 × 1 =
            // 185; a quantity of 0 therefore gives 0.
            Action currencyAction = () =>
            {

                if (Currency.Value == null)
                    return;

                if (Currency.Value.CurrencyCode == "ZAR")
                {
                    IsForeignCurrency = false;
                    if (LocalAmount.Value <= 1)
                    {
                        LocalAmount.Value = (ForeignAmount.Value / Currency.Value.Rate) * Quantity.Value;
                    }
                }
                else
                {
                    IsForeignCurrency = true;
                    LocalAmount.Value = ForeignAmount.Value * Currency.Value.Rate * Quantity.Value;
                }
            };

            // On a new currency the rate is fetched again against ZAR. currencyAction is also
            // attached to the rate object itself, so later changes on it recalculate too. The
            // fetch is not awaited, so currencyAction runs at once with the rate the object
            // already carries.
            _context.Currency.OnValueChangeEvent = d =>
            {
                if (_context.Currency.Value != null)
                {
                    if (Currency.Value != null) getUpdatedExchangeRate(Currency.Value.CurrencyCode);
                    _context.Currency.Value.OnValueChangeEvent = currencyAction;
                }

                currencyAction.Invoke();
            };

            // Foreign amount edits multiply by quantity only when it is positive, so a quantity of
            // 0 does not zero the result: 20 at rate 2 gives 40 with quantity 0, and 120 with
            // quantity 3. Nothing happens while no currency is chosen.
            _context.ForeignAmount.OnValueChangeEvent = d =>
            {
                if (Quantity.Value > 0)
                {
                    if (Currency.Value != null) LocalAmount.Value = ForeignAmount.Value * Currency.Value.Rate * Quantity.Value;
                }
                else
                {
                    if (Currency.Value != null) LocalAmount.Value = ForeignAmount.Value * Currency.Value.Rate;
                }
            };

            // Every local amount change checks the category maximum again; save refuses to proceed
            // while that check fails.
            _context.LocalAmount.OnValueChangeEvent = validateMaxValues;

            // Rate edits recompute quantity × rate for per-unit categories. Otherwise they divide
            // a stored OCR amount by the new rate, provided that rate is non-zero.
            _context.Rate.OnValueChangeEvent = d =>
            {
                if (HasQuantityValue)
                {
                    LocalAmount.Value = Quantity.Value * Rate.Value;
                }

                if (!HasQuantityValue && _ocrAmount != 0 && Rate.Value != 0)
                {
                    LocalAmount.Value = _ocrAmount / Rate.Value;
                }
            };

            // Quantity edits matter only when the category has a rate. The result is a local
            // amount, so the foreign flag is cleared.
            _context.Quantity.OnValueChangeEvent = d =>
            {
                if (HasQuantityRate)
                {
                    LocalAmount.Value = Rate.Value * Quantity.Value;
                    IsForeignCurrency = false;
                }
            };

            // When the chosen category does not require attachments the toggle has no effect.
            // Otherwise ticking it marks attachments valid and not required, and unticking
            // requires them again. With no category chosen the toggle also applies.
            _context.HasNoReceipt.OnValueChangeEvent = d =>
            {
                if (ExpenseCategory.Value != null && !ExpenseCategory.Value.AttachmentRequired) return;

                if (HasNoReceipt.Value)
                {
                    IsAttachmentsValid = true;
                    AttachmentRequired = false;
                }
                else
                {
                    AttachmentRequired = true;
                }
            };
        }

        /// <summary>
        /// Called by the base class with an attachment carrying OCR data. Only non-empty text and
        /// positive amounts overwrite the form, so a partial OCR result keeps what the user typed.
        /// The amount goes to the foreign field while a foreign currency is active, otherwise to
        /// the local field. The duplicate flag is only raised here; OnAttachmentRemoved clears it.
        /// </summary>
        protected override Task OnAttachmentUpdated(AttachmentOcr attachment)
        {
            if (attachment.IsDuplicate)
            {
                IsDuplicateReceipt.Value = true;
            }

            if (!string.IsNullOrEmpty(attachment.SupplierName)) SupplierName.Value = attachment.SupplierName;
            if (!string.IsNullOrEmpty(attachment.InvoiceNo)) InvoiceNumber.Value = attachment.InvoiceNo;
            if (!string.IsNullOrEmpty(attachment.Reason)) Reason.Value = attachment.Reason;
            if (attachment.Amount > 0)
            {
                _ocrAmount = attachment.Amount;
                if (IsForeignCurrency)
                    ForeignAmount.Value = attachment.Amount;
                else
                    LocalAmount.Value = attachment.Amount;
            }

            return Task.FromResult(0);
        }

        protected override Task OnAttachmentRemoved(AttachmentOcr attachment)
        {
            // Recomputed from the remaining attachments, so removing the last duplicate clears the
            // flag and removing a clean one keeps it.
            IsDuplicateReceipt.Value = AttachmentsList.Any(x => x.IsDuplicate);
            return Task.FromResult(0);
        }

        #region Properties

        /// <summary>
        /// Set only from the Permissions navigation parameter and may stay null; the payment picker
        /// then hides the corporate card.
        /// </summary>
        private ClaimPermissions _permissions;
        private ClaimPermissions Permissions
        {
            get => _permissions;
            set => SetProperty(ref _permissions, value);
        }

        /// <summary>
        /// Loaded in viewSetup. While null, the slip date minimum falls back to one year back.
        /// </summary>
        private ExpensePermissions _expensePermissions;
        private ExpensePermissions ExpensePermissions
        {
            get => _expensePermissions;
            set => SetProperty(ref _expensePermissions, value);
        }

        private bool _showCardReconMessage;
        public bool ShowCardReconMessage
        {
            get => _showCardReconMessage;
            set => SetProperty(ref _showCardReconMessage, value);
        }

        private bool _hasAttachments;
        public bool HasAttachments
        {
            get => _hasAttachments;
            set => SetProperty(ref _hasAttachments, value);
        }

        private string _saveButtonText;
        public string SaveButtonText
        {
            get => _saveButtonText;
            set => SetProperty(ref _saveButtonText, value);
        }

        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value);
        }

        private bool _isClaimEditable;
        public bool IsClaimEditable
        {
            get => _isClaimEditable;
            set => SetProperty(ref _isClaimEditable, value);
        }
        private bool _isAttachmentDragOver;

        /// <summary>
        /// True while a file is dragged over the attachment area; the page animates its layout on
        /// each change.
        /// </summary>
        public bool IsAttachmentDragOver
        {
            get => _isAttachmentDragOver;
            set => SetProperty(ref _isAttachmentDragOver, value);
        }

        /// <summary>
        /// Raised when cost centers change without being saved, and cleared after a successful
        /// cost-center save.
        /// </summary>
        private bool _showUnsavedWarning;

        public bool ShowUnsavedWarning
        {
            get => _showUnsavedWarning;
            set => SetProperty(ref _showUnsavedWarning, value);
        }

        private bool _isCostCenterSaveEnabled;

        public bool IsCostCenterSaveEnabled
        {
            get => _isCostCenterSaveEnabled;
            set => SetProperty(ref _isCostCenterSaveEnabled, value);
        }

        private bool _isCostCenterAddEnabled;
        public bool IsCostCenterAddEnabled
        {
            get => _isCostCenterAddEnabled;
            set => SetProperty(ref _isCostCenterAddEnabled, value);
        }

        /// <summary>
        /// Name of the first invalid field after a failed save, set by navigateToError. If none of
        /// its checks fail, the previous value stays.
        /// </summary>
        private string _firstErrorName;

        public string FirstErrorName
        {
            get => _firstErrorName;
            set => SetProperty(ref _firstErrorName, value);
        }

        private bool _isDeleteVisible;

        public bool IsDeleteVisible
        {
            get => _isDeleteVisible;
            set => SetProperty(ref _isDeleteVisible, value);
        }

        private bool _isCategoryEditable;

        public bool IsCategoryEditable
        {
            get => _isCategoryEditable;
            set => SetProperty(ref _isCategoryEditable, value);
        }

        private bool _hasMaxValue;

        public bool HasMaxValue
        {
            get => _hasMaxValue;
            set => SetProperty(ref _hasMaxValue, value);
        }

        /// <summary>
        /// Save is blocked while this is true; only validateMaxValues sets it.
        /// </summary>
        private bool _hasMaxValueError;

        public bool HasMaxValueError
        {
            get => _hasMaxValueError;
            set => SetProperty(ref _hasMaxValueError, value);
        }

        /// <summary>
        /// The setter replaces the context's field by ref. A replacement object does not carry the
        /// handler assigned in setPropertyChangeNotifications, and that handler will not run for it
        /// until the handlers are wired again. The same holds for the other context-backed
        /// properties below.
        /// </summary>
        public ValidatableObject<ExpenseCategoryRules> ExpenseCategory
        {
            get => _context.ExpenseCategory;
            set => SetProperty(ref _context.ExpenseCategory, value);
        }

        private bool _hasQuantityRate;

        public bool HasQuantityRate
        {
            get => _hasQuantityRate;
            set => SetProperty(ref _hasQuantityRate, value);
        }

        public ValidatableObject<string> SupplierName
        {
            get => _context.SupplierName;
            set => SetProperty(ref _context.SupplierName, value);
        }

        public ValidatableObject<string> Reason
        {
            get => _context.Reason;
            set => SetProperty(ref _context.Reason, value);
        }

        public ValidatableObject<string> InvoiceNumber
        {
            get => _context.InvoiceNo;
            set => SetProperty(ref _context.InvoiceNo, value);
        }

        public ValidatableObject<bool> HasNoReceipt
        {
            get => _context.HasNoReceipt;
            set => SetProperty(ref _context.HasNoReceipt, value);
        }

        public ValidatableObject<string> NoReceiptReason
        {
            get => _context.NoReceiptReason;
            set => SetProperty(ref _context.NoReceiptReason, value);
        }

        public ValidatableObject<bool> IsDuplicateReceipt
        {
            get => _context.IsDuplicateReceipt;
            set => SetProperty(ref _context.IsDuplicateReceipt, value);
        }

        public ValidatableObject<string> DuplicateReceiptReason
        {
            get => _context.DuplicateReceiptReason;
            set => SetProperty(ref _context.DuplicateReceiptReason, value);
        }

        public ValidatableObject<MasterExchangeRate> Currency
        {
            get => _context.Currency;
            set => SetProperty(ref _context.Currency, value);
        }

        public ValidatableObject<decimal> ForeignAmount
        {
            get => _context.ForeignAmount;
            set => SetProperty(ref _context.ForeignAmount, value);
        }

        public ValidatableObject<decimal> LocalAmount
        {
            get => _context.LocalAmount;
            set => SetProperty(ref _context.LocalAmount, value);
        }

        private bool _isForeignCurrency;

        public bool IsForeignCurrency
        {
            get => _isForeignCurrency;
            set => SetProperty(ref _isForeignCurrency, value);
        }

        public ValidatableObject<ExpenseLinkedTrip> LinkedTrip
        {
            get => _context.LinkedTrip;
            set => SetProperty(ref _context.LinkedTrip, value);
        }

        public ValidatableObject<DateTime?> SlipDate
        {
            get => _context.SlipDate;
            set => SetProperty(ref _context.SlipDate, value);
        }

        /// <summary>
        /// Replacing the collection is how the cost-center flows refresh the list, while the delete
        /// flow's even split writes into the items already in it.
        /// </summary>
        public ObservableCollection<CostCenterAllocation> CostCenterAllocations
        {
            get => _context.CostCenterAllocations;
            set => SetProperty(ref _context.CostCenterAllocations, value);
        }

        private bool _hasQuantityValue;

        public bool HasQuantityValue
        {
            get => _hasQuantityValue;
            set => SetProperty(ref _hasQuantityValue, value);
        }

        public ValidatableObject<decimal> Quantity
        {
            get => _context.Quantity;
            set => SetProperty(ref _context.Quantity, value);
        }

        public ValidatableObject<decimal> Rate
        {
            get => _context.Rate;
            set => SetProperty(ref _context.Rate, value);
        }

        public ValidatableObject<string> QuantityCurrency
        {
            get => _context.QuantityCurrency;
            set => SetProperty(ref _context.QuantityCurrency, value);
        }

        public ValidatableObject<FormOfPayment> FormOfPayment
        {
            get => _context.FormOfPayment;
            set => SetProperty(ref _context.FormOfPayment, value);
        }

        /// <summary>
        /// Read-only: the category handler updates its Value instead of replacing the object.
        /// </summary>
        public ValidatableObject<SpecialInstruction> SpecialInstruction => _context.SpecialInstruction;

        public ObservableCollection<AdditionalFieldValidatableObject> AdditionalFields
        {
            get => _context.AdditionalFields;
            set => SetProperty(ref _context.AdditionalFields, value);
        }

        //Date
        public DelegateCommand SelectSlipDateClickCommand { get; }


        //Additional Fields
        private DelegateCommand<AdditionalField> SelectAdditionalFieldDateClickCommand { get; }

        //Expense Category
        public DelegateCommand SelectExpenseCategoryClickCommand { get; }

        //Form Of Payment
        public DelegateCommand SelectFormOfPaymentClickCommand { get; }

        //Exchange Rate
        public DelegateCommand SelectExchangeRateClickCommand { get; }

        //Linked Trip
        public DelegateCommand SelectLinkedTripClickCommand { get; }


        //Save
        public DelegateCommand SaveItemClickCommand { get; }

        //Delete
        public DelegateCommand DeleteItemClickCommand { get; }

        //Cost Centers
        public DelegateCommand SelectCostCentersClickCommand { get; }
        public DelegateCommand<CostCenterAllocation> DeleteCostCentersClickCommand { get; }
        public DelegateCommand<bool?> SaveCostCentersClickCommand { get; }

        //Clear Linked to trip
        public DelegateCommand ClearLinkToTripValueClickCommand { get; }

        public DelegateCommand<CostCenterAllocation> OnCostCenterPercentageModifiedCommand { get; }

        public DelegateCommand<CostCenterAllocation> OnCostCenterAmountModifiedCommand { get; }

        //Quantity Currency
        public DelegateCommand SelectQuantityCurrencyClickCommand { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The calendar allows dates up to two years ahead. The earliest date is
        /// LateClaimAmountOfDaysAllowed days back when that is positive, so 90 gives today minus 90
        /// days. It is one year back otherwise, or when permissions are missing. The open-dialog
        /// check stops a second tap from stacking dialogs.
        /// </summary>
        private async void selectSlipDateAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            DialogParameters parameters = new DialogParameters
            {
                {"CalendarOptions", new CalendarPickerOptions()
                {
                    SelectedDate = SlipDate.Value,
                    MaximumDate = DateTime.Now.AddYears(2),
                    MinimumDate = ExpensePermissions?.LateClaimAmountOfDaysAllowed > 0 ? DateTime.Now.AddDays(-ExpensePermissions.LateClaimAmountOfDaysAllowed) : DateTime.Now.AddYears(-1),
                    SelectionMode = SelectionMode.SingleSelection
                }
            } };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", parameters);

            // Closing the dialog without a choice leaves the key out, so the date stays as it was.
            if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                SlipDate.Value = calendarResult.SelectedDate;
            }
        }

        /// <summary>
        /// Unlike the slip date, additional date fields always use the fixed one-year-back minimum.
        /// A null field returns before any dialog opens.
        /// </summary>
        private async void selectAdditionalFieldDateAction(AdditionalField field)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            if (field == null) return;

            DialogParameters parameters = new DialogParameters
            {
                {"CalendarOptions", new CalendarPickerOptions()
                {
                    SelectedDate = field.DateValue,
                    MaximumDate = DateTime.Now.AddYears(2),
                    MinimumDate = DateTime.Now.AddYears(-1),
                    SelectionMode = SelectionMode.SingleSelection
                }
            } };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                // A null selection is stored as DateTime's default value.
                field.DateValue = calendarResult.SelectedDate.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Offers general and trip categories but not advances or allowances, filtered by the
        /// cart's business unit. -1 is sent when the cart or its unit is missing. Setting the value
        /// fires the category handler above.
        /// </summary>
        private async void selectExpenseCategoryAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            DialogParameters parameters = new DialogParameters
            {
                {"PickerOptions", new ExpenseCategoryOptions{
                ItemType = ValuePickerItemType.ExpenseCategory,
                IsGeneralExpense = true,
                IsTripExpense = true,
                IsAdvance = false,
                IsAllowance = false,
                BusinessUnitId = _context?.Cart?.BusinessUnit?.Id ?? -1
            }
            }};

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // A picker value of any other type throws instead of being ignored.
                ExpenseCategory.Value = pickerResult.Value as ExpenseCategoryRules ?? throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Corporate cards appear only when the navigation permissions allow them, and forex forms
        /// only for a Forex sector on the context.
        /// </summary>
        private async void selectFormOfPaymentAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            DialogParameters parameters = new DialogParameters
            {
                {"PickerOptions", new FormOfPaymentOptions
                {
                    ItemType = ValuePickerItemType.FormOfPayment,
                    ShowCorporateCard = Permissions?.ShowCorporateCard ?? false,
                    ShowForex = _context.Sector?.Type == SectorType.Forex
                }
            }};

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("ValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                FormOfPayment.Value = pickerResult.Value as FormOfPayment ?? throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Picking a rate sets Currency, whose handler fetches the rate against ZAR again and
        /// recalculates the local amount.
        /// </summary>
        private async void selectExchangeRateAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            DialogParameters parameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase
                {
                    ItemType = ValuePickerItemType.MasterExchangeRate
                }
            }};

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("ValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                Currency.Value = pickerResult.Value as MasterExchangeRate ?? throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Writes the chosen trip. clearLinkToTripValueAction resets the link to an empty trip
        /// rather than null.
        /// </summary>
        private async void selectLinkedTripAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            DialogParameters parameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase
                {
                    ItemType = ValuePickerItemType.TripsToLink
                }
            }};

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("ValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                LinkedTrip.Value = pickerResult.Value as ExpenseLinkedTrip ?? throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Validates the context, then the attachments unless no receipt is claimed, then the
        /// category maximum. After that it balances the cost centers. It then either hands the cart
        /// back for a new claim, or adds or updates the item through the repository and saves the
        /// cost centers.
        /// </summary>
        private async void saveClaimAction()
        {
            bool isContextValid = _context.Validate();
            // With the no-receipt box ticked, attachments are not validated at all, because ||
            // stops early.
            bool isAttachmentValid = HasNoReceipt.Value || ValidateAttachments();

            if (!isContextValid || !isAttachmentValid || HasMaxValueError)
            {
                // Records in FirstErrorName the first failing field, in screen order, for the page
                // to use.
                navigateToError();
                return;
            }

            // Runs before the save so the allocations are split or balanced. A null result stops
            // the save here.
            if (await calculateCostCenters() == null) return;

            ChangeContentStatus(LoadingStatus.Loading);

            // A new claim is not stored here. The context is mapped to a cart together with the
            // current attachments and passed back to the page that opened this one.
            if (_isNewClaim)
            {
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Is New Claim");

                NavigationParameters param = new NavigationParameters();
                param.Add("Cart", _context.MapToCart(AttachmentsList));
                await NavigationService.GoBackAsync(param);
                return;
            }

            ResultPrimitive<int> response;
            // _isAddClaim alone decides between add and update; both send the whole context and
            // the attachment list.
            if (_isAddClaim)
            {
                LogAnalyticsEvent("Expense-Cart-AddNewItem");
                response = await _cartRepository.AddCartItem(_context, AttachmentsList);
            }
            else
            {
                LogAnalyticsEvent("Expense-Cart-UpdateItem");
                response = await _cartRepository.UpdateCartItem(_context, AttachmentsList);
            }

            // On failure the screen returns to content with the user's edits intact so the save
            // can be retried.
            if (response.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            //Cost Centers
            await saveCostCentersAction(true);
            // Cost centers are saved after the item with isItemSave true, which hides that save's
            // own alerts. Its outcome does not change the success message shown next.
            ChangeContentStatus(LoadingStatus.ShowContent);

            if(_isAddClaim)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SuccessfullyCreatedClaimItem), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            else
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SuccessfullyUpdateClaimItem), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            ChangeContentStatus(LoadingStatus.ShowContent);

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Saved Claim");
            // The previous page is told to refresh, using the cart id returned by the repository.
            // Without a cart the page stays open after the message.
            if (_context.Cart != null)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("CartId", response.Data);
                parameters.Add("CartReference", _context.Cart.Reference);
                parameters.Add("CartName", _context.Cart.Name);
                parameters.Add("RequiresRefresh", true);
                await NavigationService.GoBackAsync(parameters);
            }
        }

        /// <summary>
        /// Asks twice. No on the first prompt cancels the delete. The second prompt only chooses
        /// whether the receipt is re-added to receipts, so answering No there still deletes.
        /// </summary>
        private async void deleteItemAction()
        {
            bool deleteConfirmation =
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.ExpenseModuleDeleteClaimDescription),
                    LocalizationHelper.Localize(LocalizationKey.Yes),
                    LocalizationHelper.Localize(LocalizationKey.No));

            if (!deleteConfirmation) return;

            bool receiptReAdd =
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.ReAddToReceipts),
                    LocalizationHelper.Localize(LocalizationKey.Yes),
                    LocalizationHelper.Localize(LocalizationKey.No));

            ChangeContentStatus(LoadingStatus.Loading);
            // Without a cart nothing is deleted on the server and no navigation follows.
            if (_context.Cart != null)
            {
                ResultBase response =
                    await _expenseRepository.DeleteCartItem(_context.Cart.Id, _context.ItemNumber, receiptReAdd);
                if (response.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                        response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }
            }

            ChangeContentStatus(LoadingStatus.ShowContent);

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Deleted Claim");
            if (_context.Cart != null)
            {
                NavigationParameters parameters = new NavigationParameters();
                // Unlike save, the id sent back here is the cart's own Id.
                parameters.Add("CartId", _context.Cart.Id);
                parameters.Add("CartReference", _context.Cart.Reference);
                parameters.Add("CartName", _context.Cart.Name);
                parameters.Add("RequiresRefresh", true);
                await NavigationService.GoBackAsync(parameters);
            }
        }

        /// <summary>
        /// Read-only items return before the picker opens. The picker starts from the current
        /// allocations and may return several; an empty result leaves the list unchanged.
        /// </summary>
        private async void editCostCentersAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            //Guard clause, no access to edit
            if (!IsClaimEditable)
                return;

            DialogParameters parameters = new DialogParameters
            {
                {"PickerOptions", new CartCostCenterOptions
                {
                    ItemType = ValuePickerItemType.CartItemCostCenters,
                    IsMultiSelect = true,
                    CostCenters = CostCenterAllocations.ToList(),
                    BusinessUnitId = _context?.Cart?.BusinessUnit?.Id ?? -1
                }
            }};

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("ValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedMultiPickerResult") &&
                result.Parameters["SelectedMultiPickerResult"] is MultiPickerResult multiPickerResult)
            {
                if (multiPickerResult.Values.Count > 0)
                {
                    List<CostCenterAllocation> costCenters = multiPickerResult.Values.Cast<CostCenterAllocation>().ToList();
                    // Even split: walking from the last entry back, each takes the rounded share
                    // of what is left, so the parts always add up to exactly 100. For 3 entries,
                    // index 2 gets 33.33, index 1 gets 66.67 / 2 = 33.335, which rounds half to
                    // even to 33.34, and index 0 gets 33.33. Each amount is the local amount times
                    // its share.
                    decimal total = 100;
                    int divider = costCenters.Count;
                    while (divider > 0)
                    {
                        decimal amount = Math.Round(total / divider, 2);
                        CostCenterAllocation cc = costCenters[divider - 1];
                        cc.Percentage = amount;
                        cc.Amount = LocalAmount.Value * (amount / 100);
                        total -= amount;
                        divider--;
                    }
                    CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(costCenters);

                    // Only an existing item marks the list as unsaved and switches from add to
                    // save.
                    if (!_isNewClaim)
                    {
                        ShowUnsavedWarning = true;
                        IsCostCenterSaveEnabled = true;
                        IsCostCenterAddEnabled = false;
                    }
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }
            }
        }

        /// <summary>
        /// Asks before removing, then splits the remaining entries evenly again with the same loop
        /// as editCostCentersAction, discarding any manual percentages. A null argument removes
        /// nothing, but after confirmation the list is still split again.
        /// </summary>
        private async void deleteCostCentersAction(CostCenterAllocation costCenter)
        {
            //Guard clause, no access to edit
            if (!IsClaimEditable) return;

            bool shouldRemove = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), LocalizationHelper.Localize(LocalizationKey.DeleteThisCostCenter), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
            if (!shouldRemove) return;

            if (costCenter != null)
                CostCenterAllocations.Remove(costCenter);

            if (CostCenterAllocations.Count > 0)
            {
                decimal total = 100;
                int divider = CostCenterAllocations.Count;
                while (divider > 0)
                {
                    decimal amount = Math.Round(total / divider, 2);
                    CostCenterAllocation cc = CostCenterAllocations[divider - 1];
                    cc.Percentage = amount;
                    cc.Amount = LocalAmount.Value * (amount / 100);
                    total -= amount;
                    divider--;
                }

                ShowUnsavedWarning = true;
                IsCostCenterSaveEnabled = true;
                IsCostCenterAddEnabled = false;
            }
            else
            {
                // With no entries left, save is disabled and add enabled again, yet the change is
                // still flagged as unsaved.
                ShowUnsavedWarning = true;
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = true;
            }
        }

        /// <summary>
        /// A null argument returns at once. False is the standalone cost-center save with alerts;
        /// true is the quiet save that follows an item save. Allocations are balanced by
        /// calculateCostCenters and sent with _cartId and the item number. Any exception restores
        /// the unsaved state so the user can try again.
        /// </summary>
        private async Task saveCostCentersAction(bool? isItemSave = false)
        {
            try
            {
                if (isItemSave == null) return;

                ChangeContentStatus(LoadingStatus.Loading);

                List<CostCenterAllocation> costCenters = await calculateCostCenters();
                // A null result skips the repository call and falls through to clearing the
                // unsaved flags below.
                if (costCenters != null)
                {
                    ResultBase response =
                        await _expenseRepository.UpdateCostCenters(costCenters, _cartId, _context.ItemNumber);

                    if (response.HasFailed)
                    {
                        if (isItemSave == false)
                            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                        // The balanced list is shown even though saving failed, and save stays
                        // enabled for a retry.
                        CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(costCenters);
                        ShowUnsavedWarning = true;
                        IsCostCenterSaveEnabled = true;
                        ChangeContentStatus(LoadingStatus.ShowContent);
                        return;
                    }
                }

                ShowUnsavedWarning = false;
                IsCostCenterSaveEnabled = false;

                if (isItemSave == false)
                {
                    LogAnalyticsEvent("Cart-CostCenterItem-Save");
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                }

                if (costCenters != null) CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(costCenters);
                
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            catch (Exception e)
            {
                LogException(e, "Save cart cost centers");
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ShowUnsavedWarning = true;
                IsCostCenterSaveEnabled = true;
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }

        private void clearLinkToTripValueAction()
        {
            LinkedTrip.Value = new ExpenseLinkedTrip();
        }

        private void onCostCenterAmountModifiedAction(CostCenterAllocation costCenter)
        {
            updateCostCenterValue(true, costCenter);
        }

        /// <summary>
        /// Only the currency code of the chosen rate is kept for the quantity; the rate value
        /// itself is not used.
        /// </summary>
        private async void selectQuantityCurrencyAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            DialogParameters parameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase
                {
                    ItemType = ValuePickerItemType.MasterExchangeRate
                }
            }};

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            IDialogResult result = await _dialogService.ShowDialogAsync("ValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                MasterExchangeRate newMasterExchangeRate = pickerResult.Value as MasterExchangeRate ?? throw new ArgumentNullException();
                QuantityCurrency.Value = newMasterExchangeRate.CurrencyCode;
            }

        }

        private void onCostCenterPercentageModifiedAction(CostCenterAllocation costCenter)
        {
            updateCostCenterValue(false, costCenter);
        }
        #endregion Methods

        #region Helper

        /// <summary>
        /// Fetches the rate from the given currency to ZAR and writes it onto the current Currency
        /// object; a result without data leaves the old rate. Being async void, it runs without its
        /// caller waiting for it.
        /// </summary>
        private async void getUpdatedExchangeRate(string fromCurrency)
        {
            Result<ExchangeRate> result = await _searchMasterRepository.GetExchangeRate(fromCurrency, "ZAR", false);
            if (result.Data != null) Currency.Value.Rate = result.Data.ExchangeRateValue;
        }

        /// <summary>
        /// Update the cost center with the new value
        /// </summary>
        /// <param name="isPercentage">if true, update percentage from amount, else update amount from percentage</param>
        private void updateCostCenterValue(bool isPercentage, CostCenterAllocation costCenter)
        {
            // Amount to percentage: 50 of a local amount of 200 gives 25. This direction divides
            // by the local amount, so that amount must be non-zero, because decimal division by
            // zero throws. The other direction gives 25 percent of 200 = 50.
            if (isPercentage)
                costCenter.Percentage = costCenter.Amount / LocalAmount.Value * 100;
            else
                costCenter.Amount = LocalAmount.Value * (costCenter.Percentage / 100);
        }

        private void validateMaxValues(IValidity d)
        {
            // Comparing with a null category maximum yields false, so with no category there is no
            // error. For example, a maximum of 500 with a local amount of 650 sets the error.
            HasMaxValueError = HasMaxValue && LocalAmount.Value > ExpenseCategory.Value?.MaxValue;
        }

        /// <summary>
        /// Checks run in screen order and stop at the first failure, so only one name is set. The
        /// max-value check reuses the flag already computed, and attachments are checked last.
        /// </summary>
        private void navigateToError()
        {
            if (!_context.ValidateExpenseCategoryAction()) { FirstErrorName = "ExpenseCategory"; return; }
            if (!_context.ValidateSpecialInstructionAction()) { FirstErrorName = "SpecialInstruction"; return; }
            if (!_context.ValidateFormOfPaymentAction()) { FirstErrorName = "FormOfPayment"; return; }
            if (!_context.ValidateSupplierNameAction()) { FirstErrorName = "SupplierName"; return; }
            if (!_context.ValidateReasonAction()) { FirstErrorName = "Reason"; return;}
            if (!_context.ValidateInvoiceNoAction()) { FirstErrorName = "InvoiceNumber"; return; }
            if (!_context.ValidateQuantityAction()) { FirstErrorName = "Quantity"; return; }
            if (!_context.ValidateRateAction()) { FirstErrorName = "Rate"; return; }
            if (!_context.ValidateForeignAmountAction()) { FirstErrorName = "ForeignAmount"; return; }
            if (!_context.ValidateLocalAmountAction()) { FirstErrorName = "LocalAmount"; return; }
            if (HasMaxValueError) { FirstErrorName = "MaxValue"; return; }
            if (!_context.ValidateDuplicateReceiptReasonAction()) { FirstErrorName = "DuplicateReceiptReason"; return; }
            if (!_context.ValidateAdditionalFieldsAction()) { FirstErrorName = "AdditionalFields"; return; }
            if (!IsAttachmentsValid) FirstErrorName = "Attachments";
        }

        /// <summary>
        /// Balances the allocations and returns them. It returns null when there are none, after an
        /// alert, or when the user declines an even split. Both sums are compared exactly, so 99.99
        /// percent counts as invalid.
        /// </summary>
        private async Task<List<CostCenterAllocation>> calculateCostCenters()
        {
            List<CostCenterAllocation> costCenters = CostCenterAllocations.ToList();

            if (costCenters.Count == 0)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertNoCostCenter), LocalizationHelper.Localize(LocalizationKey.PleaseSelectCostCenters), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return null;
            }

            // Neither value can be null here; both are plain exact decimal comparisons.
            bool? amountValid = costCenters.Sum(x => x.Amount) == LocalAmount.Value;
            bool? percentageValid = costCenters.Sum(x => x.Percentage) == 100;

            // Neither sum matches: after confirmation the even-split loop resets the percentages,
            // and the amounts follow from them.
            if (!amountValid.Value && !percentageValid.Value)
            {
                // If both amount and percentage are not appropriately set, divide evenly
                bool shouldContinue = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), LocalizationHelper.Localize(LocalizationKey.ExpenseModuleSplitEvenlyCostCenterDescription),LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
                if (!shouldContinue) return null;

                decimal total = 100;
                int divider = costCenters.Count;
                while (divider > 0)
                {
                    decimal amount = Math.Round(total / divider, 2);
                    CostCenterAllocation cc = costCenters[divider - 1];
                    cc.Percentage = amount;
                    cc.Amount = LocalAmount.Value * (amount / 100);
                    cc.ItemNumber = _context.ItemNumber;
                    total -= amount;
                    divider--;
                }
            }
            else if (amountValid == true && percentageValid == false)
            {
                // If amount is valid and percentage is invalid, calculate perecentages from amounts
                costCenters.ForEach(x => updateCostCenterValue(true, x));
            }
            else if (amountValid == false)
            {
                // If amount is not valid, calculate amounts from percentages
                costCenters.ForEach(x => updateCostCenterValue(false, x));
                decimal sum = costCenters.Sum(x => x.Percentage);

                if (sum != 100)
                {
                    // Since everything should be tallied up, adjust percentage to account for
                    // rounding on percentage split
                    CostCenterAllocation allocation = costCenters.FirstOrDefault() ??
                                                      new CostCenterAllocation();
                    allocation.Percentage += (100 - sum);
                }
            }

            // When both sums already match, no branch runs and the list is returned unchanged,
            // apart from the item number stamped on every entry.
            foreach (CostCenterAllocation costCenter in costCenters)
                costCenter.ItemNumber = _context.ItemNumber;

            return costCenters;
        }

        /// <summary>
        /// Fills the form from a captured receipt. It loads forms of payment and the receipt
        /// currency's rates in parallel, stops with NoContent on a failure without cache, and
        /// replaces the cost centers with the cart's default split. It then hands everything to the
        /// context, marking the details editable only when adding or creating. A receipt without a
        /// currency returns before any form change.
        /// </summary>
        private async void setReceiptDetails(ReceiptAttachment receipt)
        {
            Task<Result<List<FormOfPayment>>> formOfPaymentTask = _expenseRepository.GetFormOfPayment(true);

            if (receipt.Currency == null) return;

            Task<Result<List<MasterExchangeRate>>> exchangeRateTask = _searchMasterRepository.GetExchangeRates(receipt.Currency, false);
            Task[] setupTasks = { formOfPaymentTask, exchangeRateTask };
            await Task.WhenAll(setupTasks);

            Result<List<FormOfPayment>> formOfPaymentResult = await formOfPaymentTask;
            if (formOfPaymentResult != null && formOfPaymentResult.HasFailed && !formOfPaymentResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertNoCostCenter), formOfPaymentResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            Result<List<MasterExchangeRate>> exchangeRateResult = await exchangeRateTask;
            if (exchangeRateResult != null && exchangeRateResult.HasFailed && !exchangeRateResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AlertNoCostCenter), exchangeRateResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Any allocations chosen before the receipt was applied are replaced by the cart's
            // default split.
            if (_context.Cart != null)
                CostCenterAllocations = new ObservableCollection<CostCenterAllocation>(_context.Cart.DefaultAllocationSplit);
            if(exchangeRateResult.Data != null && formOfPaymentResult.Data != null)
                _context.SetReceiptDetails(receipt, _isAddClaim || _isNewClaim, exchangeRateResult.Data, formOfPaymentResult.Data);
        }

        #endregion Helper
        
        #region Navigation

        /// <summary>
        /// Handles a receipt passed in by navigation. Property patterns are tried top to bottom and
        /// the first match wins, so an unselected receipt is ignored even if a flow flag is set,
        /// and the select flow is checked before the capture flow.
        /// </summary>
        private async Task processReceipt()
        {
            if (NavigationParameters.TryGetValue("ReceiptNavigation", out ReceiptNavigationDetails receiptNavigation))
            {
                switch (receiptNavigation)
                {
                    case {IsSelected: false}:
                        break;
                    case {IsSelectReceiptFlow: true}:
                        // Three choices. The first, labelled with the Cancel text, attaches the
                        // receipt without extracting data and copies its duplicate flag. The
                        // second attaches it and fills the form from the receipt. The real cancel
                        // button does nothing.
                        IActionSheetButton[] buttons =
                            { 
                                ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.Cancel), async() =>
                                {
                                    await SetAttachment(receiptNavigation.Receipt, true);

                                    if(receiptNavigation.Receipt is AttachmentOcr regularReceipt) IsDuplicateReceipt.Value = regularReceipt.IsDuplicate;
                                }),
                                ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.LabelOCRExtractData), async() =>
                                {
                                    await SetAttachment(receiptNavigation.Receipt, true);

                                    if (receiptNavigation.Receipt is ReceiptAttachment receiptAttachment)
                                    {
                                        // Not awaited: setReceiptDetails is async void, so the
                                        // button handler finishes before the form is filled.
                                        setReceiptDetails(receiptAttachment);
                                    }
                                }),
                                ActionSheetButton.CreateCancelButton(LocalizationHelper.Localize(LocalizationKey.Cancel)) 
                            };

                        await PageDialogService.DisplayActionSheetAsync(LocalizationHelper.Localize(LocalizationKey.AttachmentSelectOCRDataExtractionMessage), buttons);
                        break;
                    case {FromReceiptFlow: true}:
                        // Waits 500 ms, then attaches the receipt and fills the form as the
                        // extract choice does.
                        await Task.Delay(500);
                        await SetAttachment(receiptNavigation.Receipt, true);
                        
                        if (receiptNavigation.Receipt is ReceiptAttachment receiptCapture)
                            setReceiptDetails(receiptCapture);
                        break;
                }
            }
        }

        /// <summary>
        /// async void because it overrides a void navigation callback. The base runs first, then
        /// the receipt from the parameters is processed.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            
            await processReceipt();
        }

        #endregion
    }
}
