/*
 * Extends Total with a discount percentage and the saved amount, both notifying through the
 * inherited SetProperty.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class DiscountedTotal : Total
	{
		private decimal _percent;
		public decimal Percent
		{
			get => _percent;
			set => SetProperty(ref _percent, value);
		}

		private decimal _saving;
		public decimal Saving
		{
			get => _saving;
			set => SetProperty(ref _saving, value);
		}
	}
}
