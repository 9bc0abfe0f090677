/*
 * Expense category extended with the rules a claim line in that category is held to: which extra
 * inputs show, whether attachments or receipts are needed, audit and maximum amounts, a special
 * instruction, a quantity rate and additional fields. The class only stores these values and
 * applies none of them.
 */
using System.Collections.Generic;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Category
{
    public class ExpenseCategoryRules : ExpenseCategory
    {
        private bool _alwaysAudit;
        private bool _attachmentRequired;
        /// <summary>
        /// AuditValue starts at -1 while MaxValue starts at 0, so code comparing amounts against
        /// them sees different defaults.
        /// </summary>
        private decimal _auditValue = -1;
        /// <summary>
        /// The field list, instruction and quantity are created up front so they are never null
        /// until replaced.
        /// </summary>
        private List<AdditionalField> _additionalFields = new List<AdditionalField>();
        private SpecialInstruction _instruction = new SpecialInstruction();
        private Quantity _quantity = new Quantity();
        private bool _isNoReceiptEnabled;
        private decimal _maxValue;
        private bool _showInvoiceNo;
        private bool _showReason;
        private bool _showSupplier;
        private bool _isPersonalExpense;

        public bool ShowSupplier
        {
            get => _showSupplier;
            set => SetProperty(ref _showSupplier, value);
        }

        public bool ShowReason
        {
            get => _showReason;
            set => SetProperty(ref _showReason, value);
        }

        public bool ShowInvoiceNo
        {
            get => _showInvoiceNo;
            set => SetProperty(ref _showInvoiceNo, value);
        }

        public bool AttachmentRequired
        {
            get => _attachmentRequired;
            set => SetProperty(ref _attachmentRequired, value);
        }

        public SpecialInstruction Instruction
        {
            get => _instruction;
            set => SetProperty(ref _instruction, value);
        }

        /// <summary>
        /// A plain List: changes to its contents raise no notification, only assigning a different
        /// list does.
        /// </summary>
        public List<AdditionalField> AdditionalFields
        {
            get => _additionalFields;
            set => SetProperty(ref _additionalFields, value);
        }

        public Quantity Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        public decimal MaxValue
        {
            get => _maxValue;
            set => SetProperty(ref _maxValue, value);
        }

        public decimal AuditValue
        {
            get => _auditValue;
            set => SetProperty(ref _auditValue, value);
        }

        /// <summary>
        /// AlwaysAudit and AuditValue are independent here; nothing ties one to the other.
        /// </summary>
        public bool AlwaysAudit
        {
            get => _alwaysAudit;
            set => SetProperty(ref _alwaysAudit, value);
        }

        public bool IsPersonalExpense
        {
            get => _isPersonalExpense;
            set => SetProperty(ref _isPersonalExpense, value);
        }

        public bool IsNoReceiptEnabled
        {
            get => _isNoReceiptEnabled;
            set => SetProperty(ref _isNoReceiptEnabled, value);
        }
    }
}
