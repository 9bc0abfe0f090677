/*
 * Bindable summary row with a type, name, quantity and total. The parameterless constructor writes
 * the fields directly, with type All and zero values; the other constructor routes values through
 * the property setters.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary
{
	public class SummaryItem : BindableBase
	{
		private string _name;
		private int _quantity;
		private decimal _total;
		private SummaryItemType _type;

		public SummaryItem()
		{
			this._type = SummaryItemType.All;
			this._name = "";
			this._quantity = 0;
			this._total = 0.00m;
		}

		/// <summary>
		/// No argument is checked, so a null name or a negative quantity is stored as given.
		/// </summary>
		public SummaryItem(SummaryItemType type, string name, int quantity, decimal total)
		{
			this.Type = type;
			this._name = name;
			this.Name = name;
			this.Quantity = quantity;
			this.Total = total;
		}

		public int Quantity
		{
			get => _quantity;
			set => SetProperty(ref _quantity, value);
		}

		public decimal Total
		{
			get => _total;
			set => SetProperty(ref _total, value);
		}

		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		public SummaryItemType Type
		{
			get => _type;
			set => SetProperty(ref _type, value);
		}
	}
}
