/*
 * Edits one receipt: it loads the receipt from the navigation parameters, fetches the claim
 * summary, expense permissions, form-of-payment options and exchange rates, and fills a
 * ReceiptDetailContext whose validatable fields the public properties expose to the view. Change
 * handlers keep the local amount in step with currency and foreign amount, and flag amounts above
 * the chosen category's maximum. Picker commands open dialogs and write the chosen value into the
 * context. Save validates, copies the context into the receipt, syncs it through the expense
 * repository and navigates back, or, for save-and-add, goes on to the expense menu page. Delete
 * removes the receipt either from offline storage or from the server, and the save and delete
 * paths both read the _context.Receipt that viewSetup stores.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Receipts;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.DataModels.Navigation;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;
using ValdaDor.Mobile.Platform.Abstractions.Validation;
using CalendarPickerOptions = ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker.CalendarPickerOptions;
using PickerOptions = ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;


namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts
{
    /// <summary>
    /// Uses the base file-manager view model for the receipt's single attachment, with attachment
    /// editing and removal switched off in the constructor.
    /// </summary>
    public class ReceiptDetailViewModel : ValdaDorFileManagerViewModelBase<ReceiptAttachment>
    {

        #region [ Fields ] 
        private readonly IExpenseRepository _expenseRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Holds every form field and the receipt being edited; the public field properties read
        /// and write its fields by ref rather than keeping copies here.
        /// </summary>
        private readonly ReceiptDetailContext _context;
        /// <summary>
        /// Fetched in viewSetup and read by the slip date picker to set the earliest allowed date.
        /// </summary>
        private ExpensePermissions _expensePermissions;
        private string _saveButtonText;

        /// <summary>
        /// Set by navigateToError to a property name, or "MaxValue", so the page can focus the
        /// first invalid field.
        /// </summary>
        private string _firstErrorName;
        private Point _cameraLocation;
        /// <summary>
        /// Created empty in the constructor so the map binding has a collection before
        /// setMapDetails runs; it stays empty when the receipt has no coordinates.
        /// </summary>
        private ObservableCollection<ExtendedMapMarker> _currentPin;

        private bool _hasLocationDetails;
        private bool _hasMaxValue;
        private bool _hasMaxValueError;
        /// <summary>
        /// True when the claim summary has an open expense allowance with a positive quantity, as
        /// worked out in viewSetup.
        /// </summary>
        private bool _canAddToClaim;

        /// <summary>
        /// Chooses whether OCR amounts go into ForeignAmount (true) or LocalAmount (false); only
        /// the currency handler sets it.
        /// </summary>
        private bool _isForeignCurrency;
        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Sets the base attachment flags to one optional, fixed attachment with a PDF thumbnail,
        /// and builds the commands; no data is loaded until OnViewCreated.
        /// </summary>
        public ReceiptDetailViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IFileManager fileManager, IAttachmentRepository attachmentRepository, IExpenseRepository expenseRepository, ISearchMasterRepository searchMasterRepository, IDialogService dialogService) : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            _expenseRepository = expenseRepository;
            _searchMasterRepository = searchMasterRepository;
            _dialogService = dialogService;
            _context = new ReceiptDetailContext();
            // Calls the overridden SetPageTitle with an empty string, so the title starts as "Edit
            // Receipt".
            setupDefaultContext();
            MultipleAttachmentsAllowed = false;
            AttachmentRequired = false;
            ShouldGeneratePdfThumbnail = true;

            AllowAttachmentRemoval = false;
            IsAttachmentsEditable = false;
            _currentPin = new ObservableCollection<ExtendedMapMarker>();

            SelectSlipDateClickCommand = new DelegateCommand(selectSlipDateAction);
            SelectExpenseCategoryClickCommand = new DelegateCommand(selectExpenseCategoryAction);
            SelectFormOfPaymentClickCommand = new DelegateCommand(selectFormOfPaymentAction);
            SelectExchangeRateClickCommand = new DelegateCommand(selectExchangeRateAction);
            // Wraps the Task-returning save in an async lambda; the bool result of
            // saveReceiptAction is discarded on this path.
            SaveReceiptClickCommand = new DelegateCommand(async () => await saveReceiptAction());
            SaveReceiptAndAddToClaimClickCommand = new DelegateCommand(saveReceiptAndAddToClaimAction);
            DeleteReceiptClickCommand = new DelegateCommand(deleteItemAction);
        }


        /// <summary>
        /// Runs viewSetup once the view exists, since that is where the receipt is read from
        /// NavigationParameters.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle("");
        }

        /// <summary>
        /// Screen stays in Loading until the end or an early return; failures of permissions, form
        /// of payment or exchange rates end in NoContent after an alert.
        /// </summary>
        private async Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);
            SetPageTitle();
            // Attached before SetReceiptDetails fills the context, so the handlers are already in
            // place when the receipt's values arrive.
            setPropertyChangeNotifications();

            if (NavigationParameters.TryGetValue<ReceiptAttachment>("Receipt", out var receipt))
            {
                _context.Receipt = receipt;
            }

            var expenseSummary = await _expenseRepository.GetExpenseClaimSummary(true);
            // If Data is null the null-conditional Count gives null, null > 0 is false, and
            // CanAddToClaim becomes false; any one matching item is enough to enable it.
            if (expenseSummary.IsSuccess && expenseSummary.Data?.Summary.Count(x =>x.Type==SummaryItemType.OpenExpenseAllowance && x.Quantity >0) > 0)
                CanAddToClaim = true;
            else
                CanAddToClaim = false;

            var expensePermissionsResult = await _expenseRepository.GetExpensePermissions(true);

            // Without permissions the screen stops here, so the form, map and attachment are never
            // filled.
            if(expensePermissionsResult.HasFailed || expensePermissionsResult.Data == null)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), expensePermissionsResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            ExpensePermissions = expensePermissionsResult.Data;

            var formOfPaymentTask = _expenseRepository.GetFormOfPayment(true);
            // Runs only when the receipt has a currency code; otherwise SetReceiptDetails is not
            // called and the fields keep their context defaults.
            if (receipt.Currency != null)
            {
                var exchangeRateTask = _searchMasterRepository.GetExchangeRates(receipt.Currency, false);

                // Both requests run at the same time; the awaits that follow read results of tasks
                // that have already finished.
                await Task.WhenAll(formOfPaymentTask, exchangeRateTask);

                var formOfPayment = await formOfPaymentTask;

                // A failed call that still has cached data goes on with that data; only a failure
                // with no cache aborts.
                if (formOfPayment.HasFailed && !formOfPayment.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), formOfPayment.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    return;
                }


                var exchangeRate = await exchangeRateTask;

                if (exchangeRate.HasFailed && !exchangeRate.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), exchangeRate.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    return;
                }

                // The context is filled only when both lists are present; a null list skips the
                // download and leaves the fields at their defaults.
                if (exchangeRate.Data != null && formOfPayment.Data != null)
                {
                    _context.SetReceiptDetails(receipt, exchangeRate.Data, formOfPayment.Data);
                    var attachmentResult = await AttachmentRepository.DownloadAndSaveAttachmentLocally(receipt.Guid, receipt.Id, receipt.Type, true);
                    if (attachmentResult.HasFailed)
                    {
                        // A failed download with no local copy shows the form at once and returns,
                        // skipping the attachment, map pin, OCR values and save button text.
                        if (string.IsNullOrEmpty(receipt.LocalPath))
                        {
                            ChangeContentStatus(LoadingStatus.ShowContent);
                            return;
                        }

                        // On failure the receipt's own stored details are applied to itself, so
                        // the existing local copy is used.
                        receipt.SetAttachmentDetails(receipt);
                    }
                    else if (attachmentResult.Data != null)
                        receipt.SetAttachmentDetails(attachmentResult.Data);
                }
            };

            await SetAttachment(receipt, true);
            setMapDetails(receipt.Latitude, receipt.Longitude);

            // OCR values run last so they can overwrite amounts and text fields already loaded
            // from the receipt.
            if (receipt.OcrValues != null)
                setOcrValues(receipt.OcrValues);

            SaveButtonText = "Save";
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Any empty or null title falls back to "Edit Receipt"; a non-empty one is used as given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Edit Receipt";
                return;
            }

            PageTitle = pageTitle;
        }

        private void setPropertyChangeNotifications()
        {
            // HasMaxValue is left unchanged when the category is cleared to null. The amount
            // already entered is checked again against the new category's limit.
            _context.ExpenseCategory.OnValueChangeEvent = d =>
            {
                if (ExpenseCategory.Value != null)
                    HasMaxValue = ExpenseCategory.Value.MaxValue > 0;
                validateMaxValues(d);
            };

            // Recomputes LocalAmount from ForeignAmount and the selected rate. For "ZAR" it
            // divides: 100 at rate 1 gives 100. For other codes it multiplies: 100 at rate 18.5
            // gives 1850. A null currency makes the code comparison false, sets IsForeignCurrency
            // to true and leaves LocalAmount unchanged.
            var currencyAction = new Action(() =>
            {
                if (Currency.Value?.CurrencyCode == "ZAR")
                {
                    IsForeignCurrency = false;
                    LocalAmount.Value = ForeignAmount.Value / Currency.Value.Rate;
                }
                else
                {
                    IsForeignCurrency = true;

                    if (Currency.Value != null)
                        LocalAmount.Value = ForeignAmount.Value * Currency.Value.Rate;
                }
            });

            // Also hooks currencyAction onto the newly selected rate object itself, so later
            // changes inside that object recompute the local amount too.
            _context.Currency.OnValueChangeEvent = d =>
            {
                if (_context.Currency.Value != null)
                    _context.Currency.Value.OnValueChangeEvent = currencyAction;

                currencyAction();
            };

            // Multiplies by the rate whatever the currency code is: 50 at rate 2 gives 100.
            // Nothing happens while no currency is selected.
            _context.ForeignAmount.OnValueChangeEvent = d =>
            {
                if (Currency.Value != null)
                    LocalAmount.Value = ForeignAmount.Value * Currency.Value.Rate;
            };

            // LocalAmount is also written by the two handlers above, so the limit check sees
            // amounts that come from currency or foreign-amount changes.
            _context.LocalAmount.OnValueChangeEvent = validateMaxValues;
        }

        #endregion

        #region [ Properties ]
        /// <summary>
        /// Private, but set through SetProperty so it raises a change notification like the public
        /// properties.
        /// </summary>
        private ExpensePermissions ExpensePermissions
        {
            get => _expensePermissions;
            set => SetProperty(ref _expensePermissions, value);

        }
        public string SaveButtonText
        {
            get => _saveButtonText;
            set => SetProperty(ref _saveButtonText, value);
        }
        public string FirstErrorName
        {
            get => _firstErrorName;
            set => SetProperty(ref _firstErrorName, value);
        }

        private bool _isFormValid = true;

        /// <summary>
        /// False after a save attempt that failed validation; the page then moves focus to
        /// FirstErrorName.
        /// </summary>
        public bool IsFormValid
        {
            get => _isFormValid;
            set => SetProperty(ref _isFormValid, value);
        }
        public Point CameraLocation
        {
            get => _cameraLocation;
            set => SetProperty(ref _cameraLocation, value);
        }
        public ObservableCollection<ExtendedMapMarker> CurrentPin
        {
            get => _currentPin;
            set => SetProperty(ref _currentPin, value);
        }

        public bool HasLocationDetails
        {
            get => _hasLocationDetails;
            set => SetProperty(ref _hasLocationDetails, value);
        }

        public bool HasMaxValue
        {
            get => _hasMaxValue;
            set => SetProperty(ref _hasMaxValue, value);
        }

        public bool HasMaxValueError
        {
            get => _hasMaxValueError;
            set => SetProperty(ref _hasMaxValueError, value);
        }

        public bool CanAddToClaim
        {
            get => _canAddToClaim;
            set => SetProperty(ref _canAddToClaim, value);
        }

        /// <summary>
        /// Each field property swaps the context's field by ref. A new object set here carries none
        /// of the handlers from setPropertyChangeNotifications, which is why the command actions
        /// assign .Value instead.
        /// </summary>
        public ValidatableObject<ExpenseCategoryRules> ExpenseCategory
        {
            get => _context.ExpenseCategory;
            set => SetProperty(ref _context.ExpenseCategory, value);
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

        public bool IsForeignCurrency
        {
            get => _isForeignCurrency;
            set => SetProperty(ref _isForeignCurrency, value);
        }

        public ValidatableObject<DateTime?> SlipDate
        {
            get => _context.SlipDate;
            set => SetProperty(ref _context.SlipDate, value);
        }

        public ValidatableObject<FormOfPayment> FormOfPayment
        {
            get => _context.FormOfPayment;
            set => SetProperty(ref _context.FormOfPayment, value);
        }



        public DelegateCommand SelectSlipDateClickCommand { get; }

        public DelegateCommand SelectExpenseCategoryClickCommand { get; }

        public DelegateCommand SelectFormOfPaymentClickCommand { get; }

        public DelegateCommand SelectExchangeRateClickCommand { get; }

        public DelegateCommand SaveReceiptClickCommand { get; }

        public DelegateCommand SaveReceiptAndAddToClaimClickCommand { get; }

        public DelegateCommand DeleteReceiptClickCommand { get; }

        #endregion
        #region [ Command Actions ]

        /// <summary>
        /// Runs saveReceiptAction in save-and-add mode, which leaves the screen in Loading; each
        /// branch below restores ShowContent.
        /// </summary>
        private async void saveReceiptAndAddToClaimAction()
        {
            var savedSuccessfully = await saveReceiptAction(true);

            if (!savedSuccessfully)
                return;

            // Fetches the summary again after the save so the open-allowance check uses current
            // data.
            var summaryResult = await _expenseRepository.GetExpenseClaimSummary(true);
            if (summaryResult.HasFailed && !summaryResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), summaryResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // Only the first OpenExpenseAllowance item is checked. If items have quantities 0 and
            // 3, viewSetup enables the button but this finds 0 and shows the no-open-claims alert.
            var summaryItem = summaryResult.Data?.Summary.FirstOrDefault(x => x.Type == SummaryItemType.OpenExpenseAllowance);
            if (summaryItem != null && summaryItem.Quantity > 0)
            {
                LogAnalyticsEvent("Expense-Receipt-Save");
                LoggingManager.Current.AddActionBreadcrumb("Expense Menu List");
                // Passes the saved receipt as already selected, together with the summary item, to
                // the expense menu list.
                await NavigationHandler.NavigateToPageAsync(NavigationService, "ExpenseMenuListPage", new NavigationParameters
                {
                    {
                        "ReceiptNavigation", new ReceiptNavigationDetails
                        {
                            FromReceiptFlow = true,
                            IsSelectReceiptFlow = false,
                            Receipt = _context.Receipt,
                            IsSelected = true,
                            SelectReceiptTask = null
                        }
                    },
                    {
                        "SummaryItem", summaryItem
                    }
                }, false, true);
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), "No open claims available, please create a claim first.", LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }

        /// <summary>
        /// Returns at once when the helper reports an open dialog, so a second tap does not open
        /// another picker.
        /// </summary>
        private async void selectSlipDateAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters()
            {
                {
                    "CalendarOptions",new CalendarPickerOptions()
                    {
                        SelectedDate = SlipDate.Value,
                        MaximumDate = DateTime.Now.AddYears(2),
                        MinimumDate = (ExpensePermissions?.LateClaimAmountOfDaysAllowed > 0)
                            ? DateTime.Now.AddDays(-ExpensePermissions.LateClaimAmountOfDaysAllowed)
                            : DateTime.Now.AddYears(-1),
                        SelectionMode = Syncfusion.SfCalendar.XForms.SelectionMode.SingleSelection
                    }
                },
            };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");

            var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);
            // A dialog that closes without a CalendarPickerResult, for example when cancelled,
            // leaves SlipDate unchanged.
            if (result.Parameters.ContainsKey("SelectedCalendarResult") && result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                SlipDate.Value = calendarResult.SelectedDate;
            }
        }

        private async void selectExpenseCategoryAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters()
            {
                {
                    "PickerOptions",new PickerOptions.ExpenseCategoryOptions()
                    {
                        ItemType = ValuePickerItemType.ExpenseCategory,
                        IsAdvance = false,
                        IsAllowance = false,
                        IsGeneralExpense = true,
                        IsTripExpense = true,
                        BusinessUnitId = -1
                    }
                },
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // A result that is not an ExpenseCategoryRules becomes a new empty instance rather
                // than null, so the category change handler still sees a non-null value.
                ExpenseCategory.Value = (pickerResult.Value as ExpenseCategoryRules) ?? new ExpenseCategoryRules();
            }
        }

        private async void selectFormOfPaymentAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters()
            {
                {
                    "PickerOptions",new PickerOptions.FormOfPaymentOptions()
                    {
                        ItemType = ValuePickerItemType.FormOfPayment,
                        ShowCorporateCard = true,
                        ShowForex = true
                    }
                },
            };

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");

            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // Non-FormOfPayment results are replaced by a new empty FormOfPayment, so the
                // field is never set to null here.
                FormOfPayment.Value = (pickerResult.Value as FormOfPayment) ?? new FormOfPayment();
            }
        }

        private async void selectExchangeRateAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters()
            {
                {
                    "PickerOptions",new PickerOptions.PickerOptionBase()
                    {
                        ItemType = ValuePickerItemType.MasterExchangeRate
                    }
                },
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // Assigning Value fires the Currency handler, which hooks the new rate object and
                // recomputes the local amount.
                Currency.Value = (pickerResult.Value as MasterExchangeRate) ?? new MasterExchangeRate();
            }
        }

        /// <summary>
        /// Returns true when the receipt was saved and the caller may continue. With isSaveAndAdd a
        /// save that returns true leaves the screen in Loading and does not navigate back, leaving
        /// both to the caller.
        /// </summary>
        private async Task<bool> saveReceiptAction(bool isSaveAndAdd = false)
        {
            // The max-value flag is checked beside the context's own validation, so an amount over
            // the category limit blocks saving even when every field is valid.
            var isValid = _context.Validate();
            if (!isValid || HasMaxValueError)
            {
                navigateToError();
                IsFormValid = false;
                return false;
            }

            IsFormValid = true;

            ChangeContentStatus(LoadingStatus.Loading);

            if (_context.Receipt == null)
                return true;

            _context.Receipt.ReasonForReceipt = _context.Reason.Value;
            // A missing slip date is saved as today's date, without a time part.
            _context.Receipt.ReceiptDate = _context.SlipDate.Value ?? DateTime.Now.Date;
            _context.Receipt.Category = _context.ExpenseCategory.Value;
            _context.Receipt.Currency = _context.Currency.Value?.CurrencyCode;
            _context.Receipt.FormOfPayment = _context.FormOfPayment.Value;

            // Null text fields are saved as empty strings.
            _context.Receipt.SupplierName = _context.SupplierName.Value ?? string.Empty;
            _context.Receipt.InvoiceNo = _context.InvoiceNo.Value ?? string.Empty;
            // The saved amount depends on the currency: "ZAR" stores LocalAmount, any other code
            // stores ForeignAmount. For USD 100 at rate 18, Amount is 100 and Currency is "USD".
            _context.Receipt.Amount = _context.Currency.Value?.CurrencyCode == "ZAR"
                ? _context.LocalAmount.Value
                : _context.ForeignAmount.Value;

            _context.Receipt.LastModified = DateTime.Now;

            var response = await _expenseRepository.SyncReceipts(new List<ReceiptAttachment> { _context.Receipt });

            // An offline failure counts as a save, because the sync result carries
            // FailureType.Offline. Any other failure shows the message and returns false.
            if (response.HasFailed && response.FailureType != FailureType.Offline)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AreYouSure), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return false;
            }

            if (isSaveAndAdd)
            {
                // Save-and-add does not accept an offline result and returns false, so the caller
                // never navigates with that receipt.
                if (response.FailureType == FailureType.Offline)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AreYouSure), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return false;
                }

                return true;
            }

            ChangeContentStatus(LoadingStatus.ShowContent);

            if (response.FailureType == FailureType.Offline)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SuccessfullyUpdateReceiptOffline), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            else
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SuccessfullyUpdateReceipt), LocalizationHelper.Localize(LocalizationKey.System_Ok));

            LogAnalyticsEvent("Expense-Receipt-Save");

            ChangeContentStatus(LoadingStatus.ShowContent);

            // Tells the previous page which receipt changed, whether it was saved offline, and
            // that it should reload.
            await NavigationService.GoBackAsync(new NavigationParameters {
                { "ReceiptId", _context.Receipt.ReceiptId },
                { "IsModifiedOffline", response.FailureType == FailureType.Offline },
                { "RequiresRefresh",true }
            });

            return true;
        }

        /// <summary>
        /// Nothing is deleted unless the user confirms in the Yes/No alert.
        /// </summary>
        private async void deleteItemAction()
        {
            bool response = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AreYouSure), LocalizationHelper.Localize(LocalizationKey.DeleteSingleReceiptConfirmation), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));

            if (response)
            {
                // An empty Guid or a non-positive Id is treated as a receipt that exists only
                // offline; it is removed by OfflineSyncGuid and no server call is made.
                if (_context.Receipt?.Guid == Guid.Empty || _context.Receipt?.Id <= 0)
                {

                    await _expenseRepository.RemoveOfflineReceipt(_context.Receipt.OfflineSyncGuid);

                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.ReceiptDeleted), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    await NavigationService.GoBackAsync(new NavigationParameters { { "RequiresRefresh", true } });
                    return;

                }

                ChangeContentStatus(LoadingStatus.Loading);

                if (_context.Receipt != null)
                {
                    var result = await _expenseRepository.DeleteReceiptById(_context.Receipt);

                    // On a server failure the receipt stays on screen; on success the page goes
                    // back and asks the previous page to refresh.
                    if (result.HasFailed)
                    {
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), result.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                        ChangeContentStatus(LoadingStatus.ShowContent);
                        return;
                    }
                }

                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.ReceiptDeleted), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                await NavigationService.GoBackAsync(new NavigationParameters { { "RequiresRefresh", true } });
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        /// <summary>
        /// Takes an IValidity so it can be used directly as LocalAmount's change handler. The flag
        /// is set only when the category has a limit and the amount is strictly above it: a limit
        /// of 500 flags 620 but not 500. A null category makes the comparison false.
        /// </summary>
        private void validateMaxValues(IValidity d) => HasMaxValueError = HasMaxValue && LocalAmount.Value > ExpenseCategory.Value?.MaxValue;


        #endregion
        #region [ Helpers ]

        /// <summary>
        /// Checks run in the order the fields appear on the form, and the first failure wins. If
        /// none fails and there is no max-value error, FirstErrorName keeps its previous value.
        /// </summary>
        private void navigateToError()
        {
            if (!_context.ValidateExpenseCategoryAction())
            {
                FirstErrorName = nameof(ExpenseCategory);
                return;
            }

            if (!_context.ValidateFormOfPaymentAction())
            {
                FirstErrorName = nameof(FormOfPayment);
                return;
            }

            if (!_context.ValidateSupplierNameAction())
            {
                FirstErrorName = nameof(SupplierName);
                return;
            }

            if (!_context.ValidateReasonAction())
            {
                FirstErrorName = nameof(Reason);
                return;
            }

            if (!_context.ValidateInvoiceNoAction())
            {
                FirstErrorName = nameof(InvoiceNumber);
                return;
            }

            if (!_context.ValidateForeignAmountAction())
            {
                FirstErrorName = nameof(ForeignAmount);
                return;
            }

            if (!_context.ValidateLocalAmountAction())
            {
                FirstErrorName = nameof(LocalAmount);
                return;
            }

            if (HasMaxValueError)
                FirstErrorName = $"MaxValue";
        }

        /// <summary>
        /// Missing latitude or longitude hides the map and leaves CameraLocation and CurrentPin as
        /// they were.
        /// </summary>
        private void setMapDetails(double? latitude, double? longitude)
        {
            if (latitude == null || longitude == null)
            {
                HasLocationDetails = false;
                return;
            }

            HasLocationDetails = true;
            // Latitude goes into the Point's X and longitude into its Y.
            CameraLocation = new Point(latitude.Value, longitude.Value);
            CurrentPin = new ObservableCollection<ExtendedMapMarker>
            {
                new ExtendedMapMarker
                {
                    Label = "Receipt Location",
                    Longitude =
                        longitude.Value.ToString(CultureInfo.InvariantCulture),
                    Latitude =
                        latitude.Value.ToString(CultureInfo.InvariantCulture),
                    Icon = "\uF3C5"
                }
            };
        }

        /// <summary>
        /// OCR data only fills fields with usable values: amounts must be positive and text must be
        /// non-empty, and a field is written only when its value differs.
        /// </summary>
        private void setOcrValues(OcrValues ocrValues)
        {
            // The amount goes to the field the user types into for the current currency: 125.40
            // read from a local-currency receipt goes to LocalAmount.
            if (IsForeignCurrency)
            {
                if (ocrValues.Amount > 0 && ocrValues.Amount != ForeignAmount.Value)
                {
                    ForeignAmount.Value = ocrValues.Amount;
                }
            }
            else
            {
                if (ocrValues.Amount > 0 && ocrValues.Amount != LocalAmount.Value)
                {
                    LocalAmount.Value = ocrValues.Amount;
                }
            }

            if (!string.IsNullOrEmpty(ocrValues.SupplierName) && !ocrValues.SupplierName.Equals(SupplierName.Value))
            {
                SupplierName.Value = ocrValues.SupplierName;
            }

            if (!string.IsNullOrEmpty(ocrValues.InvoiceNo) && !ocrValues.InvoiceNo.Equals(InvoiceNumber.Value))
            {
                InvoiceNumber.Value = ocrValues.InvoiceNo;
            }
        }
        #endregion
    }
}
