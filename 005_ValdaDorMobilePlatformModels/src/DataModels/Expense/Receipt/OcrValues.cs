/*
 * Holds the supplier name, amount, invoice number and duplicate flag as bindable properties; each
 * setter goes through Prism's SetProperty, so PropertyChanged fires only when the new value
 * differs from the stored one.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt
{
	public class OcrValues : BindableBase
	{
		private string _supplierName = "";
		public string SupplierName
		{
			get { return _supplierName; }
			set { SetProperty(ref _supplierName, value); }
		}

		private decimal _amount;
		public decimal Amount
		{
			get { return _amount; }
			set { SetProperty(ref _amount, value); }
		}

		private string _invoiceNo = "";
		public string InvoiceNo
		{
			get { return _invoiceNo; }
			set { SetProperty(ref _invoiceNo, value); }
		}

		private bool _isDuplicate;
		public bool IsDuplicate
		{
			get { return _isDuplicate; }
			set { SetProperty(ref _isDuplicate, value); }
		}
	}
}
