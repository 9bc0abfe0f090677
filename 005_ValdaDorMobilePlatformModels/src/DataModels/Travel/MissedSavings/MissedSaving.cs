/*
 * Describes one cheaper flight option the traveller could have chosen: the fare and flight it
 * refers to, the amount and percentage saved, the currency, and the vendor code, flight number and
 * logo. Every setter goes through Prism's SetProperty, which stores the value and raises
 * PropertyChanged only when the new value differs, so bound views refresh on real changes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings
{
	public class MissedSaving : BindableBase
	{
		/// <summary>
		/// String fields start empty, so bindings and string operations see "" rather than null
		/// before any data arrives.
		/// </summary>
		private string _description = "";
		public string Description
		{
			get => _description;
			set => SetProperty(ref _description, value);
		}

		private int _fareId;
		public int FareId
		{
			get => _fareId;
			set => SetProperty(ref _fareId, value);
		}

		private int _flightId;
		public int FlightId
		{
			get => _flightId;
			set => SetProperty(ref _flightId, value);
		}

		private string _key = "";
		public string Key
		{
			get => _key;
			set => SetProperty(ref _key, value);
		}

		private decimal _saving;
		public decimal Saving
		{
			get => _saving;
			set => SetProperty(ref _saving, value);
		}

		private decimal _percentage;
		public decimal Percentage
		{
			get => _percentage;
			set => SetProperty(ref _percentage, value);
		}

		private string _currencyCode = "";
		public string CurrencyCode
		{
			get => _currencyCode;
			set => SetProperty(ref _currencyCode, value);
		}

		private int _timeDifference;
		public int TimeDifference
		{
			get => _timeDifference;
			set => SetProperty(ref _timeDifference, value);
		}

		private string _vendorCode = "";
		public string VendorCode
		{
			get => _vendorCode;
			set => SetProperty(ref _vendorCode, value);
		}

		private string _flightNumber = "";
		public string FlightNumber
		{
			get => _flightNumber;
			set => SetProperty(ref _flightNumber, value);
		}

		private string _logo = "";
		public string Logo
		{
			get => _logo;
			set => SetProperty(ref _logo, value);
		}
	}
}
