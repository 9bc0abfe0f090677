/*
 * Holds the editable state of one expense claim line as validatable field wrappers and converts it
 * to and from cart data. One of three loaders fills the fields: SetExpenseClaimDetails from an
 * existing cart item, SetDefaultExpenseClaimDetails for a blank claim, or SetReceiptDetails from a
 * scanned receipt. Each wrapper gets its rules in AddValidations and its own validation command,
 * and Validate runs every field check, skipping some depending on the chosen category, currency
 * and receipt flags. MapToCart then builds a fresh ExpenseCart around the stored Cart, holding a
 * single item built from the current field values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Abstractions.Validation;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Permissions;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims
{
    public class ExpenseClaimContext : BaseModelContext
    {
        /// <summary>
        /// Every wrapper field is first set to null and only then created by setupProperties, so
        /// setupProperties must stay last or the wrappers it builds would be overwritten. Sector,
        /// Status and SegmentGuid are not touched by setupProperties, so their values here are the
        /// ones a new instance keeps.
        /// </summary>
        public ExpenseClaimContext()
        {
            AdditionalFields = null;
            Cart = null;
            CostCenterAllocations = null;
            Currency = null;
            ExpenseCategory = null;
            ForeignAmount = null;
            FormOfPayment = null;
            HasNoReceipt = null;
            InvoiceNo = null;
            ItemNumber = 0;
            LinkedTrip = null;
            LocalAmount = null;
            NoReceiptReason = null;
            IsDuplicateReceipt = null;
            DuplicateReceiptReason = null;
            Quantity = null;
            QuantityCurrency = null;
            Rate = null;
            Reason = null;
            Sector = new Sector();
            // A fresh instance gets a random segment id, but both the default and the receipt
            // loaders later replace it with Guid.Empty.
            SegmentGuid = Guid.NewGuid();
            SlipDate = null;
            SpecialInstruction = null;
            Status = new Status<CartItemStatusType>();
            SupplierName = null;
            setupProperties();
        }

        public ObservableCollection<AdditionalFieldValidatableObject> AdditionalFields;

        /// <summary>
        /// Never assigned by the code shown here; MapToCart returns null while this is null, and
        /// mapExpenseCartItem reads its dates through a null check.
        /// </summary>
        public ExpenseCart Cart;

        /// <summary>
        /// The same collection instance is handed to both the cart's DefaultAllocationSplit and the
        /// item's CostCenterAllocations in MapToCart, so a change made through one of them shows in
        /// the others.
        /// </summary>
        public ObservableCollection<CostCenterAllocation> CostCenterAllocations;

        public ValidatableObject<MasterExchangeRate> Currency;

        public ValidatableObject<ExpenseCategoryRules> ExpenseCategory;

        /// <summary>
        /// Holds the slip total only when the selected currency is not ZAR; SetReceiptDetails and
        /// ValidateForeignAmountAction both split on that code.
        /// </summary>
        public ValidatableObject<decimal> ForeignAmount;

        public ValidatableObject<FormOfPayment> FormOfPayment;

        /// <summary>
        /// Carries no rules or command of its own; it only switches NoReceiptReason validation on
        /// or off.
        /// </summary>
        public ValidatableObject<bool> HasNoReceipt;

        public ValidatableObject<string> InvoiceNo;

        /// <summary>
        /// Copied from the cart item when editing, and set to 0 for default and receipt-based
        /// claims.
        /// </summary>
        public short ItemNumber;

        public ValidatableObject<ExpenseLinkedTrip> LinkedTrip;

        public ValidatableObject<decimal> LocalAmount;
        public ValidatableObject<string> NoReceiptReason;
        /// <summary>
        /// When true, DuplicateReceiptReason must be filled in before the claim validates.
        /// </summary>
        public ValidatableObject<bool> IsDuplicateReceipt;
        public ValidatableObject<string> DuplicateReceiptReason;
        /// <summary>
        /// SetReceiptDetails stores -1 here, and mapExpenseCartItem only computes a unit rate when
        /// the quantity is positive, so receipt-based items get no unit rate until a quantity is
        /// entered.
        /// </summary>
        public ValidatableObject<decimal> Quantity;
        public ValidatableObject<string> QuantityCurrency;
        public ValidatableObject<decimal> Rate;
        public ValidatableObject<string> Reason;
        /// <summary>
        /// Plain value with no validation; the default and receipt loaders replace it with a new
        /// expense-claims sector.
        /// </summary>
        public Sector Sector;

        public Guid SegmentGuid;

        public ValidatableObject<DateTime?> SlipDate;

        public ValidatableObject<SpecialInstruction> SpecialInstruction;

        /// <summary>
        /// Plain value with no validation; MapToCart rebuilds its type by parsing its name back
        /// into CartItemStatusType.
        /// </summary>
        public Status<CartItemStatusType> Status;

        public ValidatableObject<string> SupplierName;

        /// <summary>
        /// Fills every field from a saved cart item, while the exchange-rate and payment lists
        /// supply the selectable instances so the pickers hold objects from those lists.
        /// isClaimEditable is passed on to each rebuilt additional field.
        /// </summary>
        public void SetExpenseClaimDetails(
            ExpenseCartItem item,
            bool isClaimEditable,
            List<MasterExchangeRate> exchangeRates,
            List<FormOfPayment> formsOfPayment)
        {
            ItemNumber = item.ItemNumber;
            SegmentGuid = item.SegmentGuid;
            Sector = item.Sector;
            Status = item.Status;
            ExpenseCategory.Value = item.Category;
            SpecialInstruction.Value = item.Category.Instruction;
            SupplierName.Value = item.SupplierName;
            Reason.Value = item.Reason;
            InvoiceNo.Value = item.InvoiceNo;
            // The no-receipt flag is derived, not stored: any non-empty NoReceiptReason on the
            // item turns it on.
            HasNoReceipt.Value = !string.IsNullOrEmpty(item.NoReceiptReason);
            // Flagged as a duplicate if any non-null attachment is marked duplicate or the item
            // already carries a duplicate reason. For example, clean attachments with a saved
            // reason still give true.
            IsDuplicateReceipt.Value = item.Attachments.Any(x => x != null && x.IsDuplicate) ||
                                       !string.IsNullOrEmpty(item.DuplicateReceiptReason);
            DuplicateReceiptReason.Value = item.DuplicateReceiptReason;
            NoReceiptReason.Value = item.NoReceiptReason;
            // Matches the item's currency code against the supplied rates, falling back to ZAR
            // when the item has none. A null list or no match leaves Currency null.
            Currency.Value = exchangeRates?
                .Where(x => x.CurrencyCode != null && x.CurrencyCode.Equals(item.ForeignCurrencyCode ?? "ZAR"))
                .Select(x => x).FirstOrDefault();
            // The item's applied rate is written onto the matched MasterExchangeRate object
            // itself, so the entry in the caller's exchangeRates list carries this rate from now
            // on.
            if (Currency.Value != null) Currency.Value.Rate = item.AppliedExchangeRate;
            // With no trip on the item, LinkedTrip keeps whatever value it already had rather than
            // being cleared.
            if (item.LinkedTrip != null)
                LinkedTrip.Value = new ExpenseLinkedTrip
                {
                    TripReference = item.LinkedTrip.TripReference,
                    DateFrom = item.LinkedTrip.DateFrom,
                    DateTo = item.LinkedTrip.DateTo,
                    Name = item.LinkedTrip.Name
                };

            SlipDate.Value = item.SlipDate;
            Quantity.Value = item.Quantity;
            Rate.Value = item.Category.Quantity.Rate;
            QuantityCurrency.Value = item.Category.Quantity.CurrencyCode;
            ForeignAmount.Value = item.ForeignCurrencyAmount;
            LocalAmount.Value = item.LocalAmount;
            // Payment options with an empty Guid are excluded, so an item whose payment Guid is
            // empty never matches and FormOfPayment becomes null.
            FormOfPayment.Value = formsOfPayment?
                .Where(x => x.Guid != Guid.Empty && x.Guid.Equals(item.FormOfPayment.Guid))
                .Select(x => x).FirstOrDefault();
            // The list is cleared first, so calling this again replaces the additional fields
            // rather than appending to them.
            AdditionalFields.Clear();
            foreach (var field in item.Category.AdditionalFields)
                AdditionalFields.Add(SetAdditionalField(field, isClaimEditable));
        }

        /// <summary>
        /// Resets the form to a blank open claim. Both lists must be non-null, because they are
        /// queried without a null check.
        /// </summary>
        public void SetDefaultExpenseClaimDetails(
            List<MasterExchangeRate> exchangeRates,
            List<FormOfPayment> formsOfPayment)
        {
            ItemNumber = 0;
            SegmentGuid = Guid.Empty;
            // Same sector and open status as SetReceiptDetails builds, with the colour read from
            // the app resource dictionary as a hex string.
            Sector = new Sector
            {
                Id = 7,
                Type = SectorType.ExpenseClaims,
                Name = SectorType.ExpenseClaims.ToDescription()
            };
            Status = new Status<CartItemStatusType>
            {
                Type = CartItemStatusType.ItemOpen,
                Colour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary").ToHex(),
                Description =
                    "Open"
            };
            // An empty category means the category rule fails until the user picks one, while
            // conditional checks that read its Show flags still apply.
            ExpenseCategory.Value = new ExpenseCategoryRules();
            SpecialInstruction.Value = ExpenseCategory.Value?.Instruction;
            SupplierName.Value = "";
            Reason.Value = "";
            InvoiceNo.Value = "";
            HasNoReceipt.Value = false;
            IsDuplicateReceipt.Value = false;
            NoReceiptReason.Value = "";
            // Preselects the ZAR rate if present, which also makes ValidateForeignAmountAction
            // skip the foreign amount.
            Currency.Value = exchangeRates.Where(x => x.CurrencyCode == "ZAR")
                .Select(x => x).FirstOrDefault();
            LinkedTrip.Value = new ExpenseLinkedTrip();
            // The receipt date defaults to the current local time.
            SlipDate.Value = DateTime.Now;
            Quantity.Value = 1;
            Rate.Value = 1;
            QuantityCurrency.Value = "";
            ForeignAmount.Value = 0;
            LocalAmount.Value = 0;
            CostCenterAllocations = new ObservableCollection<CostCenterAllocation>();
            // Defaults to the first non-empty payment option whose type is "OWN", or null if there
            // is none.
            FormOfPayment.Value = formsOfPayment
                .Where(x => x.Guid != Guid.Empty && x.Type.Equals("OWN"))
                .Select(x => x).FirstOrDefault();
        }

        /// <summary>
        /// Prefills a claim from a receipt attachment. The category is only taken from the receipt
        /// when isNewClaim is true; otherwise the category already on the form is kept and only its
        /// instruction is reread.
        /// </summary>
        public void SetReceiptDetails(
            ReceiptAttachment item,
            bool isNewClaim,
            List<MasterExchangeRate> exchangeRates,
            List<FormOfPayment> formsOfPayment)
        {
            ItemNumber = 0;
            SegmentGuid = Guid.Empty;
            Sector = new Sector
            {
                Id = 7,
                Type = SectorType.ExpenseClaims,
                Name = SectorType.ExpenseClaims.ToDescription()
            };
            Status = new Status<CartItemStatusType>
            {
                Type = CartItemStatusType.ItemOpen,
                Colour = ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary").ToHex(),
                Description = "Open"
            };
            // For an existing claim, the receipt's category is ignored so it does not replace the
            // category already chosen.
            if (isNewClaim)
            {
                ExpenseCategory.Value = item.Category;
            }

            SpecialInstruction.Value = ExpenseCategory.Value?.Instruction;
            SupplierName.Value = item.SupplierName;
            Reason.Value = item.ReasonForReceipt;
            InvoiceNo.Value = item.InvoiceNo;
            HasNoReceipt.Value = false;
            NoReceiptReason.Value = "";
            // Only the OCR result can flag a receipt as a duplicate here; a receipt with no OCR
            // values is treated as not duplicate.
            IsDuplicateReceipt.Value = item.OcrValues?.IsDuplicate ?? false;
            // An empty receipt currency falls back to ZAR. If no rate matches, Currency is null,
            // the check below is false, and the amount goes to ForeignAmount.
            Currency.Value = exchangeRates.Where(x =>
                    x.CurrencyCode == (string.IsNullOrEmpty(item.Currency) ? "ZAR" : item.Currency))
                .Select(x => x).FirstOrDefault();
            LinkedTrip.Value = new ExpenseLinkedTrip();
            SlipDate.Value = item.ReceiptDate;
            // Quantity and Rate use -1 rather than a real value, which keeps mapExpenseCartItem
            // from computing a unit rate for this item.
            Quantity.Value = -1;
            Rate.Value = -1;
            QuantityCurrency.Value = "";
            // The amount goes into exactly one of the two totals, chosen by currency. For example,
            // a 50.00 receipt in USD gives ForeignAmount 50.00 and LocalAmount 0, while a ZAR
            // receipt gives the reverse.
            if (Currency.Value?.CurrencyCode == "ZAR")
            {
                ForeignAmount.Value = 0;
                LocalAmount.Value = item.Amount;
            }
            else
            {
                LocalAmount.Value = 0;
                ForeignAmount.Value = item.Amount;
            }
            // A payment method already set on the receipt wins; otherwise the first non-empty
            // "OWN" option is used, as in the default loader.
            FormOfPayment.Value = item.FormOfPayment ?? formsOfPayment
                .Where(x => x.Guid != Guid.Empty && x.Type.Equals("OWN")).Select(x => x)
                .FirstOrDefault();

            if (item.OcrValues != null)
            {
                // OCR values override the receipt's typed values only when they are present: a
                // positive amount, or a non-empty supplier or invoice number. The OCR amount
                // goes to the same field as the typed amount above, by currency.
                if (item.OcrValues.Amount > 0)
                {
                    // Same currency split as the typed amount above, so a positive OCR amount
                    // replaces the typed one in whichever total is active.
                    if (Currency.Value?.CurrencyCode == "ZAR")
                        LocalAmount.Value = item.OcrValues.Amount;
                    else
                        ForeignAmount.Value = item.OcrValues.Amount;
                }

                if (!string.IsNullOrEmpty(item.OcrValues.SupplierName))
                {
                    SupplierName.Value = item.OcrValues.SupplierName;
                }

                if (!string.IsNullOrEmpty(item.OcrValues.InvoiceNo))
                {
                    InvoiceNo.Value = item.OcrValues.InvoiceNo;
                }
            }
        }

        /// <summary>
        /// Wraps one category field for the form and sets the field's own IsEditable flag in place,
        /// so the caller's AdditionalField object is changed too.
        /// </summary>
        public AdditionalFieldValidatableObject SetAdditionalField(AdditionalField field, bool isClaimEditable)
        {
            field.IsEditable = isClaimEditable;
            // Date fields are checked on DateValue and get a tap hint, while all other types are
            // checked on Value, so the rule must match the property the field type fills.
            if (field.Type == InputFieldType.Date)
            {
                var dateField = new AdditionalFieldValidatableObject
                {
                    Placeholder = field.Placeholder,
                    Value = field,
                    Instructions = "Tap to update"
                };
                dateField.Validations.Add(new IsPropertySetRule { ValidationMessage = "Enter a value", PropertyToCheckName = "DateValue" });
                // The command captures this specific wrapper, so each field validates only itself
                // when triggered.
                dateField.ValidationCommand = new DelegateCommand(() => ValidateAdditionalFieldAction(dateField));
                return dateField;
            }

            var textField = new AdditionalFieldValidatableObject
            {
                Placeholder = field.Placeholder, Value = field
            };
            textField.Validations.Add(new IsPropertySetRule { ValidationMessage = "Enter a value", PropertyToCheckName = "Value" });
            textField.ValidationCommand = new DelegateCommand(() => ValidateAdditionalFieldAction(textField));
            return textField;
        }

        /// <summary>
        /// Every check is run into a local variable before the results are combined, so a failing
        /// field does not stop the later fields from running their own validation. Rate and
        /// QuantityCurrency have commands but are not part of this result.
        /// </summary>
        public override bool Validate()
        {
            var expenseCategoryIsValid = ValidateExpenseCategoryAction();
            var instructionsIsValid = ValidateSpecialInstructionAction();
            var supplierNameIsValid = ValidateSupplierNameAction();
            var reasonIsValid = ValidateReasonAction();
            var invoiceNoIsValid = ValidateInvoiceNoAction();
            var noReceiptReasonIsValid = ValidateNoReceiptReasonAction();
            var duplicateReceiptReasonIsValid = ValidateDuplicateReceiptReasonAction();
            var currencyIsValid = ValidateCurrencyAction();
            var localAmountIsValid = ValidateLocalAmountAction();
            var foreignAmountIsValid = ValidateForeignAmountAction();
            var linkedTripIsValid = ValidateLinkedTripReferenceAction();
            var slipDateIsValid = ValidateSlipDateAction();
            var quantityIsValid = ValidateQuantityAction();
            var formOfPaymentAction = ValidateFormOfPaymentAction();
            var additionalFieldsAreValid = ValidateAdditionalFieldsAction();
            var isValid = expenseCategoryIsValid && instructionsIsValid && supplierNameIsValid && reasonIsValid
                          && invoiceNoIsValid && noReceiptReasonIsValid && duplicateReceiptReasonIsValid 
                          && currencyIsValid 
                          && localAmountIsValid && foreignAmountIsValid
                          && linkedTripIsValid && slipDateIsValid && quantityIsValid && formOfPaymentAction &&
                          additionalFieldsAreValid;
            return isValid;
        }

        /// <summary>
        /// Creates each wrapper with its placeholder, optional tap hint and a command pointing at
        /// the matching Validate action. AddValidations is called last because it adds rules to
        /// these wrappers and would fail on the nulls set by the constructor.
        /// </summary>
        private void setupProperties()
        {
            ExpenseCategory = new ValidatableObject<ExpenseCategoryRules>
            {
                Placeholder = "Category",
                ValidationCommand = new DelegateCommand(() => ValidateExpenseCategoryAction()),
                Instructions = "Tap to update"
            };
            SpecialInstruction = new ValidatableObject<SpecialInstruction>
            {
                ValidationCommand = new DelegateCommand(() => ValidateSpecialInstructionAction()),
                Instructions = "Tap to update"
            };
            SupplierName = new ValidatableObject<string>
                {Placeholder = "Supplier", ValidationCommand = new DelegateCommand(() => ValidateSupplierNameAction())};
            Reason = new ValidatableObject<string>
                {Placeholder = "Reason", ValidationCommand = new DelegateCommand(() => ValidateReasonAction())};
            InvoiceNo = new ValidatableObject<string>
                {Placeholder = "Invoice Number", ValidationCommand = new DelegateCommand(() => ValidateInvoiceNoAction())};
            // The two boolean flags get no validation command, since they only switch other
            // fields' checks on or off.
            HasNoReceipt = new ValidatableObject<bool> {Placeholder = "No Receipt Received"};
            NoReceiptReason = new ValidatableObject<string>
                {Placeholder = "Reason", ValidationCommand = new DelegateCommand(() => ValidateNoReceiptReasonAction())};
            IsDuplicateReceipt = new ValidatableObject<bool> {Placeholder = "Potential Duplicate Receipt Detected"};

            DuplicateReceiptReason = new ValidatableObject<string>
            {
                Placeholder = "Duplicate Receipt Reason", 
                ValidationCommand = new DelegateCommand(() => ValidateDuplicateReceiptReasonAction())
            };
            Currency = new ValidatableObject<MasterExchangeRate>
            {
                Placeholder = "Currency", 
                ValidationCommand = new DelegateCommand(() => ValidateCurrencyAction()), 
                Instructions = "Tap to update"
            };
            LocalAmount = new ValidatableObject<decimal>
                {Placeholder = "Total Incl. Tax", ValidationCommand = new DelegateCommand(() => ValidateLocalAmountAction())};
            ForeignAmount = new ValidatableObject<decimal>
                {Placeholder = "Foreign Amount", ValidationCommand = new DelegateCommand(() => ValidateForeignAmountAction())};
            LinkedTrip = new ValidatableObject<ExpenseLinkedTrip>
                {Placeholder = "Linked Trip", ValidationCommand = new DelegateCommand(() => ValidateLinkedTripReferenceAction())};
            SlipDate = new ValidatableObject<DateTime?>
                {Placeholder = "Receipt Date", ValidationCommand = new DelegateCommand(() => ValidateSlipDateAction()), Instructions = "Tap to Update"};
            Quantity = new ValidatableObject<decimal>
                {Placeholder = "Quantity", ValidationCommand = new DelegateCommand(() => ValidateQuantityAction())};
            Rate = new ValidatableObject<decimal> {Placeholder = "Rate", ValidationCommand = new DelegateCommand(() => ValidateRateAction())};
            QuantityCurrency = new ValidatableObject<string>
                {Placeholder = "Currency", ValidationCommand = new DelegateCommand(() => ValidateQuantityCurrencyAction())};
            FormOfPayment = new ValidatableObject<FormOfPayment>
            {
                Placeholder = "Form of Payment",
                ValidationCommand = new DelegateCommand(() => ValidateFormOfPaymentAction()), 
                Instructions = "Tap to update"
            };
            // These collections replace the nulls set in the constructor;
            // SetDefaultExpenseClaimDetails swaps in a fresh allocation collection, while
            // SetExpenseClaimDetails only clears and refills AdditionalFields.
            CostCenterAllocations = new ObservableCollection<CostCenterAllocation>();
            AdditionalFields = new ObservableCollection<AdditionalFieldValidatableObject>();
            AddValidations();
        }

        /// <summary>
        /// Attaches one rule to each wrapper that is validated. PropertyToCheckName names the
        /// property of the wrapped value that the rule inspects, for example Code on the category
        /// and CurrencyCode on the exchange rate. Rate, QuantityCurrency and the two boolean flags
        /// get no rules.
        /// </summary>
        public override void AddValidations()
        {
            ExpenseCategory.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a category", PropertyToCheckName = "Code"});
            SpecialInstruction.Validations.Add(new IsCheckedPropertyRule
                {ValidationMessage = "Please accept the instructions", PropertyToCheckName = "Accepted"});
            SupplierName.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter a supplier name"});
            Reason.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter a reason for Expense"});
            InvoiceNo.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter an invoice number"});
            NoReceiptReason.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter a reason"});
            DuplicateReceiptReason.Validations.Add(new IsNotNullOrEmptyRule
            {ValidationMessage = "Enter a reason for duplicate receipt"});

            Currency.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a currency", PropertyToCheckName = "CurrencyCode"});
            LocalAmount.Validations.Add(new DecimalAndNotZeroRule
                {ValidationMessage = "Enter slip total"});
            ForeignAmount.Validations.Add(new DecimalAndNotZeroRule
                {ValidationMessage = "Enter slip total"});
            // The trip rule is registered, but ValidateLinkedTripReferenceAction only checks that
            // a trip object exists and never calls LinkedTrip.Validate.
            LinkedTrip.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Link a trip to your claim", PropertyToCheckName = "Reference"});
            SlipDate.Validations.Add(new IsDateTimeRule
                {ValidationMessage = "Select a date"});
            Quantity.Validations.Add(new DecimalAndNotZeroRule
                {ValidationMessage = "Enter a value"});
            FormOfPayment.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Enter a quantity"});
        }

        public bool ValidateExpenseCategoryAction()
        {
            return ExpenseCategory.Validate();
        }

        /// <summary>
        /// The conditional actions below skip a field only when the category explicitly turns it
        /// off. With no category, the ?. comparison gives null, null == false is false, and the
        /// field rule still runs.
        /// </summary>
        public bool ValidateSpecialInstructionAction()
        {
            return ExpenseCategory.Value?.Instruction.ShowCheckbox == false ||
                   SpecialInstruction.Validate();
        }

        public bool ValidateSupplierNameAction()
        {
            // For example, a category with ShowSupplier false passes without looking at
            // SupplierName, while a null category still requires a supplier.
            return ExpenseCategory.Value?.ShowSupplier == false || SupplierName.Validate();
        }

        public bool ValidateReasonAction()
        {
            return ExpenseCategory.Value?.ShowReason == false || Reason.Validate();
        }

        public bool ValidateInvoiceNoAction()
        {
            return ExpenseCategory.Value?.ShowInvoiceNo == false || InvoiceNo.Validate();
        }

        public bool ValidateNoReceiptReasonAction()
        {
            // The reason is required only while the no-receipt flag is set.
            return !HasNoReceipt.Value || NoReceiptReason.Validate();
        }

        public bool ValidateDuplicateReceiptReasonAction()
        {
            return !IsDuplicateReceipt.Value || DuplicateReceiptReason.Validate();
        }

        public bool ValidateCurrencyAction()
        {
            return Currency.Validate();
        }

        public bool ValidateLocalAmountAction()
        {
            return LocalAmount.Validate();
        }

        public bool ValidateForeignAmountAction()
        {
            // A ZAR claim does not need a foreign amount. Any other currency, or no currency at
            // all, requires a non-zero foreign total.
            return Currency.Value?.CurrencyCode == "ZAR" || ForeignAmount.Validate();
        }

        public bool ValidateLinkedTripReferenceAction()
        {
            // Passes whenever any trip object is present. The loaders assign an empty
            // ExpenseLinkedTrip, so this passes even with no reference filled in.
            return LinkedTrip.Value != null;
        }

        public bool ValidateSlipDateAction()
        {
            return SlipDate.Validate();
        }

        public bool ValidateQuantityAction()
        {
            // A category quantity rate of -1 means the claim is not quantity-based, so the
            // quantity is not checked.
            return ExpenseCategory.Value?.Quantity.Rate == -1 || Quantity.Validate();
        }

        public bool ValidateRateAction()
        {
            return Rate.Validate();
        }

        public bool ValidateQuantityCurrencyAction()
        {
            return QuantityCurrency.Validate();
        }

        public bool ValidateFormOfPaymentAction()
        {
            return FormOfPayment.Validate();
        }

        public bool ValidateAdditionalFieldAction(ValidatableObject<AdditionalField> field)
        {
            return field.Validate();
        }

        /// <summary>
        /// Null entries count as invalid, and fields not marked IsRequired pass without running
        /// their rule. The loop does not stop at the first failure, so every required field shows
        /// its own error.
        /// </summary>
        public bool ValidateAdditionalFieldsAction()
        {
            var isValid = true;
            foreach (var field in AdditionalFields)
            {
                var fieldIsValid = field != null && (!field.Value.IsRequired || field.Validate());
                if (!fieldIsValid)
                    isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Returns null when no cart is loaded. Otherwise it builds a new cart that copies the
        /// loaded cart's scalar values and rebuilds its user, status, business unit and
        /// permissions, with only the current form as its single item.
        /// </summary>
        public ExpenseCart MapToCart(ObservableCollection<AttachmentOcr> attachments)
        {
            // Cart.Permissions is read without a null check, so a loaded cart must carry
            // permissions.
            if (Cart != null)
                return new ExpenseCart
                {
                    Id = Cart.Id,
                    Guid = Cart.Guid,
                    Currency = Cart.Currency,
                    Locality = Cart.Locality,
                    Name = Cart.Name,
                    Reference = Cart.Reference,
                    User = new UserExtraDetail
                    {
                        Id = Cart.User?.Id ?? 0,
                        Guid = Cart.User?.Guid ?? Guid.NewGuid(),
                        Name = Cart.User?.Name ?? "",
                        EmailAddress = Cart.User?.EmailAddress ?? "",
                        EmployeeNumber = Cart.User?.EmployeeNumber ?? "",
                        JobTitle = Cart.User?.JobTitle ?? "",
                        MobileNumber = Cart.User?.MobileNumber ?? ""
                    },
                    Status = new Status<CartStatusType>
                    {
                        Type = (CartStatusType)Enum.Parse(typeof(CartStatusType), Cart.Status?.Type.ToString()),
                        Description = Cart.Status?.Description ?? "",
                        Colour = Cart.Status?.Colour ?? ""
                    },
                    BusinessUnit = new BusinessUnit
                    {
                        Id = Cart.BusinessUnit?.Id ?? 0,
                        Guid = Cart.BusinessUnit?.Guid ?? Guid.NewGuid(),
                        Name = Cart.BusinessUnit?.Name ?? ""
                    },
                    DateCreated = Cart.DateCreated,
                    LastModified = Cart.LastModified,
                    SubmittedBy = Cart.SubmittedBy,
                    DefaultAllocationSplit = CostCenterAllocations,
                    Items = new ObservableCollection<ExpenseCartItem>
                    {
                        mapExpenseCartItem(attachments)
                    },
                    Permissions = new ClaimPermissions
                    {
                        HasCloseAccess = Cart.Permissions.HasCloseAccess,
                        HasExpenseReport = Cart.Permissions.HasExpenseReport,
                        HasFinanceAccess = Cart.Permissions.HasFinanceAccess,
                        HasOpenAccess = Cart.Permissions.HasOpenAccess,
                        HasReportsAccess = Cart.Permissions.HasReportsAccess,
                        ShowAddAdvance = Cart.Permissions.ShowAddAdvance,
                        ShowCorporateCard = Cart.Permissions.ShowCorporateCard,
                        ShowSubsistenceAllowance = Cart.Permissions.ShowSubsistenceAllowance,
                        HasAuditLogAccess = Cart.Permissions.HasAuditLogAccess,
                        HasFinanceUpdateAccess = Cart.Permissions.HasFinanceUpdateAccess,
                        HasFundsReturnedAccess = Cart.Permissions.HasFundsReturnedAccess,
                        HasReceiptReportAccess = Cart.Permissions.HasReceiptReportAccess,
                        IsAutoPaymentsEnabled = Cart.Permissions.IsAutoPaymentsEnabled,
                        IsBatchPaymentsEnabled = Cart.Permissions.IsBatchPaymentsEnabled,
                        IsManualPaymentsEnabled = Cart.Permissions.IsManualPaymentsEnabled,
                        HasFundsReturnedUpdateAccess = Cart.Permissions.HasFundsReturnedUpdateAccess,
                    }
                };
            return null;
        }

        /// <summary>
        /// Builds the single cart item from the current wrapper values. Missing strings become
        /// empty, a missing slip date becomes the current time, and a missing exchange rate becomes
        /// 1.
        /// </summary>
        private ExpenseCartItem mapExpenseCartItem(ObservableCollection<AttachmentOcr> attachments)
        {
            var ecItem = new ExpenseCartItem
            {
                CostCenterAllocations = CostCenterAllocations,
                Attachments = mapAttachments(attachments)
            };
            // An unset category is replaced by an empty ExpenseCategoryRules, so
            // mapExpenseCategory always receives an object.
            ecItem.Category = mapExpenseCategory(ExpenseCategory.Value ?? new ExpenseCategoryRules());
            ecItem.Quantity = Quantity.Value;
            ecItem.Reason = Reason.Value ?? "";
            ecItem.Sector = new Sector
            {
                Id = Sector?.Id ?? 0,
                Type = Sector?.Type ?? SectorType.Unknown,
                Name = Sector?.Name ?? ""
            };
            ecItem.Status = new Status<CartItemStatusType>
            {
                Type = (CartItemStatusType)Enum.Parse(typeof(CartItemStatusType), Status?.Type.ToString()),
                Description = Status?.Description ?? "",
                Colour = Status?.Colour ?? ""
            };
            // With no currency selected, CurrencyCode becomes empty while ForeignCurrencyCode
            // falls back to ZAR.
            ecItem.CurrencyCode = Currency.Value?.CurrencyCode ?? "";
            ecItem.DateCreated = Cart?.DateCreated;
            ecItem.InvoiceNo = InvoiceNo.Value ?? "";
            ecItem.ItemNumber = ItemNumber;
            ecItem.LastModified = Cart?.LastModified;
            ecItem.LocalAmount = LocalAmount.Value;
            ecItem.SegmentGuid = SegmentGuid;
            ecItem.SlipDate = SlipDate.Value ?? DateTime.Now;
            ecItem.SupplierName = SupplierName.Value ?? "";
            ecItem.AppliedExchangeRate = Currency.Value?.Rate ?? 1;
            ecItem.ForeignCurrencyAmount = ForeignAmount.Value;
            ecItem.ForeignCurrencyCode = Currency.Value?.CurrencyCode ?? "ZAR";
            // A missing payment method still produces a FormOfPayment object, with empty text,
            // inactive, and a new random Guid.
            ecItem.FormOfPayment = new FormOfPayment
            {
                Description = FormOfPayment.Value?.Description ?? "",
                Guid = FormOfPayment.Value?.Guid ?? Guid.NewGuid(),
                Type = FormOfPayment.Value?.Type ?? "",
                Active = FormOfPayment.Value?.Active ?? false
            };
            // The trip is copied field by field, so later changes to the form's trip object do not
            // reach the mapped item.
            ecItem.LinkedTrip = LinkedTrip.Value == null ? null : new ExpenseLinkedTrip
            {
                TripReference = LinkedTrip.Value.TripReference,
                DateFrom = LinkedTrip.Value.DateFrom,
                DateTo = LinkedTrip.Value.DateTo,
                Name = LinkedTrip.Value.Name
            };
            ecItem.NoReceiptReason = NoReceiptReason.Value ?? "";
            ecItem.DuplicateReceiptReason = DuplicateReceiptReason.Value ?? "";
            // The unit rate is computed only when all three values are positive, which also avoids
            // dividing by zero. For example, 120 foreign with rate 18.5 and quantity 2 gives 120 ×
            // 18.5 / 2 = 1110. A ZAR claim (foreign 0) or a receipt claim (quantity -1) skips it.
            if (ForeignAmount.Value > 0 && Currency.Value?.Rate > 0 && Quantity.Value > 0)
                ecItem.ForeignUnitRateIncl =
                    ForeignAmount.Value * Currency.Value.Rate / Quantity.Value;
            return ecItem;
        }

        /// <summary>
        /// Builds a new AttachmentOcr from each non-null attachment, passing its status, reason,
        /// duplicate flag and display status to the constructor. Null entries are dropped, and a
        /// null collection is not allowed because it is enumerated directly.
        /// </summary>
        private List<AttachmentOcr> mapAttachments(ObservableCollection<AttachmentOcr> attachments)
        {
            var mappedAttachments = new List<AttachmentOcr>();
            foreach (var attachment in attachments)
            {
                if (attachment == null)
                {
                    continue;
                }
                var mappedAttachment = new AttachmentOcr(attachment, attachment.Status, attachment.Reason, attachment.IsDuplicate, attachment.DisplayStatus);
                mappedAttachments.Add(mappedAttachment);
            }

            return mappedAttachments;
        }

        /// <summary>
        /// Returns a new ExpenseCategoryRules with new Instruction, Quantity and AdditionalField
        /// objects, so the mapped item does not share these nested objects with the form's
        /// category. Instruction, Quantity and AdditionalFields are read without null checks, so
        /// the incoming rules must have all three.
        /// </summary>
        private ExpenseCategoryRules mapExpenseCategory(ExpenseCategoryRules categoryRules)
        {
            return new ExpenseCategoryRules
            {
                Code = categoryRules.Code,
                Description = categoryRules.Description,
                Group = categoryRules.Group,
                Id = categoryRules.Id,
                Instruction = new SpecialInstruction
                {
                    Accepted = categoryRules.Instruction.Accepted,
                    Description = categoryRules.Instruction.Description,
                    ShowCheckbox = categoryRules.Instruction.ShowCheckbox
                },
                Quantity = new Quantity
                {
                    Description = categoryRules.Quantity.Description,
                    Rate = categoryRules.Quantity.Rate,
                    CurrencyCode = categoryRules.Quantity.CurrencyCode
                },
                AdditionalFields = categoryRules.AdditionalFields
                    .Select(a => new AdditionalField
                    {
                        Id = a.Id,
                        Placeholder = a.Placeholder,
                        Type = (InputFieldType)Enum.Parse(typeof(InputFieldType), a.Type.ToString()),
                        Value = a.Value,
                        Code = a.Code,
                        DateValue = a.DateValue,
                        FieldOrder = a.FieldOrder,
                        IsRequired = a.IsRequired,
                        ShowField = a.ShowField
                    }).ToList(),
                AlwaysAudit = categoryRules.AlwaysAudit,
                AttachmentRequired = categoryRules.AttachmentRequired,
                AuditValue = categoryRules.AuditValue,
                MaxValue = categoryRules.MaxValue,
                ShowReason = categoryRules.ShowReason,
                ShowSupplier = categoryRules.ShowSupplier,
                ShowInvoiceNo = categoryRules.ShowInvoiceNo,
                DisplayValue = categoryRules.DisplayValue,
            };
        }
    }
}
