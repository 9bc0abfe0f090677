/*
 * An expense line that carries OCR attachments. It adds foreign and local amounts, an exchange
 * rate, a category, a supplier, receipt reasons, an invoice number, a linked trip, a slip date, a
 * card reconciliation flag and a form of payment. The amounts and the rate are stored side by
 * side, and none is computed from the others.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Trip;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType
{
	/// <summary>
	/// Fixing the attachment type to AttachmentOcr means the inherited Attachments list holds
	/// AttachmentOcr items.
	/// </summary>
	public class ExpenseCartItem : CartItem<AttachmentOcr>
	{
		/// <summary>
		/// Unlike the other strings here, this one has no initializer and starts as null rather
		/// than empty.
		/// </summary>
		private string _foreignCurrencyCode;
		public string ForeignCurrencyCode
		{
			get => _foreignCurrencyCode;
			set => SetProperty(ref _foreignCurrencyCode, value);
		}

		private decimal _foreignCurrencyAmount;
		public decimal ForeignCurrencyAmount
		{
			get => _foreignCurrencyAmount;
			set => SetProperty(ref _foreignCurrencyAmount, value);
		}

		/// <summary>
		/// This rate is nullable, so "no rate" is null rather than zero.
		/// </summary>
		private decimal? _foreignUnitRateIncl;
		public decimal? ForeignUnitRateIncl
		{
			get => _foreignUnitRateIncl;
			set => SetProperty(ref _foreignUnitRateIncl, value);
		}
		
		/// <summary>
		/// No code links LocalAmount to ForeignCurrencyAmount times AppliedExchangeRate. For
		/// example, setting the foreign amount to 100 and the rate to 0.5 leaves LocalAmount
		/// unchanged, so whoever sets one must set the others.
		/// </summary>
		private decimal _appliedExchangeRate;
		public decimal AppliedExchangeRate
		{
			get => _appliedExchangeRate;
			set => SetProperty(ref _appliedExchangeRate, value);
		}

		private decimal _localAmount;
		public decimal LocalAmount
		{
			get => _localAmount;
			set => SetProperty(ref _localAmount, value);
		}

		private string _currencyCode = string.Empty;
		public string CurrencyCode
		{
			get => _currencyCode;
			set => SetProperty(ref _currencyCode, value);
		}

		private ExpenseCategoryRules _category = new ExpenseCategoryRules();
		public ExpenseCategoryRules Category
		{
			get => _category;
			set => SetProperty(ref _category, value);
		}
		
		private string _supplierName = string.Empty;
		public string SupplierName
		{
			get => _supplierName;
			set => SetProperty(ref _supplierName, value);
		}
		
		private string _noReceiptReason = string.Empty;
		public string NoReceiptReason
		{
			get => _noReceiptReason;
			set => SetProperty(ref _noReceiptReason, value);
		}

		private string _reason = string.Empty;
		public string Reason
		{
			get => _reason;
			set => SetProperty(ref _reason, value);
		}

		private string _invoiceNo = string.Empty;
		public string InvoiceNo
		{
			get => _invoiceNo;
			set => SetProperty(ref _invoiceNo, value);
		}

		/// <summary>
		/// There is no initializer, so LinkedTrip is null until assigned.
		/// </summary>
		private ExpenseLinkedTrip _linkedTrip;
		public ExpenseLinkedTrip LinkedTrip
		{
			get => _linkedTrip;
			set => SetProperty(ref _linkedTrip, value);
		}

		/// <summary>
		/// This is not nullable, so an unset slip date reads as DateTime.MinValue rather than null.
		/// </summary>
		private System.DateTime _slipDate;
		public System.DateTime SlipDate
		{
			get => _slipDate;
			set => SetProperty(ref _slipDate, value);
		}
		
		/// <summary>
		/// This is a plain flag; nothing in the class changes it.
		/// </summary>
		private bool _isCardRecon;
		public bool IsCardRecon
		{
			get => _isCardRecon;
			set => SetProperty(ref _isCardRecon, value);
		}

		private string _duplicateReceiptReason = string.Empty;
		public string DuplicateReceiptReason
		{
			get => _duplicateReceiptReason;
			set => SetProperty(ref _duplicateReceiptReason, value);
		}

		/// <summary>
		/// The form of payment starts as a new instance, so it is not null by default.
		/// </summary>
		private FormOfPayment _formOfPayment = new FormOfPayment();
		public FormOfPayment FormOfPayment
		{
			get => _formOfPayment;
			set => SetProperty(ref _formOfPayment, value);
		}
	}
}
