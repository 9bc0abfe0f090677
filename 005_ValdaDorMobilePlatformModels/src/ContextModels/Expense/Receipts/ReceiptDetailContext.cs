/*
 * Keeps the editable fields of a receipt as validatable values and decides which of them must be
 * valid. The constructor creates each ValidatableObject with its placeholder, command and rule.
 * SetReceiptDetails copies an existing ReceiptAttachment into these fields and looks up the
 * currency and form of payment in the lists it is given. Validate runs every per-field
 * ValidateXAction, and some of these skip their rule depending on the chosen category's Show flags
 * or on the currency being ZAR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Receipts
{
    public class ReceiptDetailContext:BaseModelContext
    {
        /// <summary>
        /// Created empty by the constructor; nothing in this class reads or writes it afterwards.
        /// </summary>
        public ReceiptAttachment Receipt;

        public ValidatableObject<ExpenseCategoryRules> ExpenseCategory;
        public ValidatableObject<string> Reason;
        public ValidatableObject<string> InvoiceNo;
        public ValidatableObject<string> SupplierName;
        public ValidatableObject<MasterExchangeRate> Currency;
        public ValidatableObject<decimal> LocalAmount;
        public ValidatableObject<decimal> ForeignAmount;
        public ValidatableObject<DateTime?> SlipDate;
        public ValidatableObject<FormOfPayment> FormOfPayment;
        
        /// <summary>
        /// The fields are nulled, then setupProperties builds them and registers their rules, so
        /// all nine exist, empty, once construction ends.
        /// </summary>
        public ReceiptDetailContext()
        {
            ExpenseCategory = null;
            Reason = null;
            InvoiceNo = null;
            SupplierName = null;
            Currency = null;
            LocalAmount = null;
            ForeignAmount = null;
            SlipDate = null;
            FormOfPayment = null;
            Receipt = new ReceiptAttachment();

            setupProperties();
        }

        /// <summary>
        /// Requires non-null item, exchangeRates and formsOfPayment, since each one is dereferenced
        /// or enumerated. A lookup that finds no match leaves Currency or FormOfPayment null.
        /// </summary>
        public void SetReceiptDetails(ReceiptAttachment item, List<MasterExchangeRate> exchangeRates, List<FormOfPayment> formsOfPayment)
        {
            ExpenseCategory.Value = item.Category;
            SupplierName.Value = item.SupplierName;
            Reason.Value = item.Reason;
            InvoiceNo.Value = item.InvoiceNo;
            // Both amounts start from the same item.Amount, and no exchange rate is applied here.
            LocalAmount.Value = item.Amount;
            ForeignAmount.Value = item.Amount;
            // Picks the first rate whose CurrencyCode equals the item's currency, compared
            // case-sensitively. When the item's currency is null or empty it falls back to "ZAR",
            // and rates with a null code are skipped.
            Currency.Value = exchangeRates
                .Where(x => x.CurrencyCode != null && x.CurrencyCode.Equals(string.IsNullOrEmpty(item.Currency) ? "ZAR" : item.Currency))
                .Select(x => x)
                .FirstOrDefault();
            SlipDate.Value = item.ReceiptDate;
            // This overwrites the value set from item.Reason above, so Reason ends up holding
            // ReasonForReceipt.
            Reason.Value = item.ReasonForReceipt;
            // Matches by Guid and ignores entries with an empty Guid. When item.FormOfPayment is
            // null, the comparison is against null and never matches, so the value becomes null.
            FormOfPayment.Value = formsOfPayment
                .Where(x => x.Guid != System.Guid.Empty && x.Guid.Equals(item.FormOfPayment?.Guid))
                .Select(x => x)
                .FirstOrDefault();
        }

        /// <summary>
        /// All nine results are stored first so that every check runs, then combined. The form is
        /// valid only when each one passes, and a check skipped as not required counts as passed.
        /// </summary>
        public override bool Validate()
        {
            var expenseCategoryCheck = ValidateExpenseCategoryAction();
            var supplierNameCheck = ValidateSupplierNameAction();
            var reasonCheck = ValidateReasonAction();
            var invoiceNoCheck = ValidateInvoiceNoAction();
            var currencyCheck = ValidateCurrencyAction();
            var localAmountCheck = ValidateLocalAmountAction();
            var foreignAmountCheck = ValidateForeignAmountAction();
            var slipDateCheck = ValidateSlipDateAction();
            var formOfPaymentCheck = ValidateFormOfPaymentAction();
            
            var isValid = expenseCategoryCheck && supplierNameCheck && reasonCheck && invoiceNoCheck && currencyCheck && localAmountCheck && foreignAmountCheck && slipDateCheck && formOfPaymentCheck;
            return isValid;
        }

        /// <summary>
        /// Each command calls the matching ValidateXAction, so a field checked from the UI gets the
        /// same category and currency exceptions as Validate.
        /// </summary>
        private void setupProperties()
        {
            ExpenseCategory = new ValidatableObject<ExpenseCategoryRules>
            {
                Placeholder = "Category",
                ValidationCommand = new DelegateCommand(() => ValidateExpenseCategoryAction()),
                Instructions = "Tap to update"
            };

            SupplierName = new ValidatableObject<string>
            {
                Placeholder = "Supplier",
                ValidationCommand = new DelegateCommand(() => ValidateSupplierNameAction())
            };

            Reason = new ValidatableObject<string>
            {
                Placeholder = "Reason",
                ValidationCommand = new DelegateCommand(() => ValidateReasonAction())
            };

            InvoiceNo = new ValidatableObject<string>
            {
                Placeholder = "Invoice Number",
                ValidationCommand = new DelegateCommand(() => ValidateInvoiceNoAction())
            };

            Currency = new ValidatableObject<MasterExchangeRate>
            {
                Placeholder = "Currency",
                ValidationCommand = new DelegateCommand(() => ValidateCurrencyAction()),
                Instructions = "Tap to update",
            };

            LocalAmount = new ValidatableObject<decimal>
            {
                Placeholder = "Total Incl. Tax",
                ValidationCommand = new DelegateCommand(() => ValidateLocalAmountAction())
            };

            ForeignAmount = new ValidatableObject<decimal>
            {
                Placeholder = "Foreign Amount",
                ValidationCommand = new DelegateCommand(() => ValidateForeignAmountAction())
            };

            SlipDate = new ValidatableObject<DateTime?>
            {
                Placeholder = "Receipt Date",
                ValidationCommand = new DelegateCommand(() => ValidateSlipDateAction()),
                Instructions = "Tap to Update",
            };

            FormOfPayment = new ValidatableObject<FormOfPayment>
            {
                Placeholder = "Form of Payment",
                ValidationCommand = new DelegateCommand(() => ValidateFormOfPaymentAction()),
                Instructions = "Tap to update",
            };

            // This must follow the object creation above, since AddValidations dereferences every
            // field.
            AddValidations();
        }

        /// <summary>
        /// There is one rule per field. The category and currency rules name the property they
        /// check, Code and CurrencyCode.
        /// </summary>
        public override void AddValidations()
        {
            //Expense Category Values
            ExpenseCategory.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a category", PropertyToCheckName = "Code" });

            //Supplier Name
            SupplierName.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter a supplier name" });

            //Reason Name
            Reason.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter a reason for Expense" });

            //Invoice Number Name
            InvoiceNo.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter an invoice number" });

            //Currency Values
            Currency.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a currency", PropertyToCheckName = "CurrencyCode" });

            //Local Amounts
            LocalAmount.Validations.Add(new DecimalAndNotZeroRule { ValidationMessage = "Enter slip total" });

            //Foreign Amounts
            ForeignAmount.Validations.Add(new DecimalAndNotZeroRule { ValidationMessage = "Enter slip total" });

            //Slip Date
            SlipDate.Validations.Add(new IsDateTimeRule { ValidationMessage = "Select a date" });

            //Form Of Payment
            FormOfPayment.Validations.Add(new IsPropertySetRule { ValidationMessage = "Enter a quantity" });
        }

        /* Individual Field Validation methods go here.
         * Allows war field validation in the UI.
        */
        
        public bool ValidateExpenseCategoryAction()
        {
            return ExpenseCategory.Validate();
        }

        /// <summary>
        /// A supplier is required unless a category is chosen and its ShowSupplier is false. With
        /// no category the null-conditional gives null, which is not equal to false, so the
        /// supplier rule still runs.
        /// </summary>
        public bool ValidateSupplierNameAction()
        {
            return ExpenseCategory.Value?.ShowSupplier == false || SupplierName.Validate();
        }

        /// <summary>
        /// Same pattern with ShowReason: Reason is checked unless the chosen category hides it.
        /// </summary>
        public bool ValidateReasonAction()
        {
            return ExpenseCategory.Value?.ShowReason == false || Reason.Validate();
        }

        /// <summary>
        /// Same pattern with ShowInvoiceNo for the invoice number.
        /// </summary>
        public bool ValidateInvoiceNoAction()
        {
            return ExpenseCategory.Value?.ShowInvoiceNo == false || InvoiceNo.Validate();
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
            // The foreign amount is not required when the currency code is exactly "ZAR". With no
            // currency, or with any other code, its rule runs.
            return Currency.Value?.CurrencyCode == "ZAR" || ForeignAmount.Validate();
        }

        public bool ValidateSlipDateAction()
        {
            return SlipDate.Validate();
        }

        public bool ValidateFormOfPaymentAction()
        {
            return FormOfPayment.Validate();
        }
    }
}
