using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Category
{
    /// <summary>
    /// Rules/limits of an expense category.
    /// </summary>
    public class ExpenseCategoryRules : ExpenseCategory
    {
        /// <summary>
        /// Show supplier field
        /// </summary>
        public bool ShowSupplier { get; set; }

        /// <summary>
        /// Show reason for expense field
        /// </summary>
        public bool ShowReason { get; set; }

        /// <summary>
        /// Show invoice number
        /// </summary>
        public bool ShowInvoiceNo { get; set; }

        /// <summary>
        /// Attachment is mandatory
        /// </summary>
        public bool AttachmentRequired { get; set; }

        /// <summary>
        /// Special instructions for a category that require user acceptance
        /// </summary
        public SpecialInstruction Instruction { get; set; }

        /// <summary>
        /// List of additional fields
        /// </summary
        public List<AdditionalField> AdditionalFields { get; set; }

        /// <summary>
        /// Unit/description of measure
        /// </summary
        public Quantity Quantity { get; set; }

        /// <summary>
        /// Maximum value allowed for the expense
        /// </summary
        public decimal MaxValue { get; set; }

        /// <summary>
        /// Expense over this value will require audit
        /// </summary
        public decimal AuditValue { get; set; }

        /// <summary>
        /// All expenses with this type require audit
        /// </summary
        public bool AlwaysAudit { get; set; }

        /// <summary>
        /// Expense is person and should be remove from any TaxApayer calculations
        /// </summary
        public bool IsPersonalExpense { get; set; }

        /// <summary>
        /// No Receipt checkbox should be visible
        /// </summary
        public bool IsNoReceiptEnabled { get; set; }
    }
}
